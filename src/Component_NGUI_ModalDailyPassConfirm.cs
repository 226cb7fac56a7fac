using UnityEngine;

/// <summary>
/// Confirms buying the daily pass subscription before the store is asked: shows the pass's name,
/// price, days and gems, and buys it on confirm.
/// </summary>
public class Component_NGUI_ModalDailyPassConfirm : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UILabel m_costLabel;
    public UILabel m_daysLabel;
    public UILabel m_gemsLabel;

    PremiumCurrencyPackDefinition m_packDefinition;

    public void ShowForSubscription(PremiumCurrencyPackDefinition def)
    {
        m_packDefinition = def;
        m_nameLabel.text = def.LocalizedProductName;
        m_costLabel.text = def.LocalizedCost;
        m_daysLabel.text = def.SubscriptionDays.ToString();
        m_gemsLabel.text = def.NumberOfGems.ToString();
        gameObject.SetActive(true);
    }

    public void Event_Confirm()
    {
        gameObject.SetActive(false);
        Billing.Instance.TryMakePurchase(m_packDefinition);
    }

    public void Event_Cancel()
    {
        gameObject.SetActive(false);
    }
}
