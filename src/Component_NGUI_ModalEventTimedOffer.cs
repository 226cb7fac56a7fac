using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The live event's timed offer: event currency and gems for one store purchase. The store reports
/// a bought offer to GGEventManager.OnPurchaseEventOffer.
/// </summary>
public class Component_NGUI_ModalEventTimedOffer : MonoBehaviour
{
    public UILabel m_resourceAmountLabel;
    public UILabel m_gemAmountLabel;
    public UILabel m_discountLabel;
    public UILabel m_costLabel;
    public UISprite m_resourceIcon;

    public void Show(GGTimedEventOffer offer, string resourceId, string localizedCost)
    {
        m_resourceAmountLabel.text = offer.resourceAmount.ToString();
        m_gemAmountLabel.text = offer.gemAmount.ToString();
        m_discountLabel.text = offer.discount + "%";
        m_costLabel.text = localizedCost;
        m_resourceIcon.spriteName = resourceId;
        gameObject.SetActive(true);
    }

    public void Event_Buy()
    {
        gameObject.SetActive(false);
        Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetTimedEventOffer());
    }

    public void Event_Close()
    {
        gameObject.SetActive(false);
    }
}
