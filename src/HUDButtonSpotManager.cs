using UnityEngine;

/// <summary>
/// The spots down the side of the level's HUD where the optional buttons (the discovery button,
/// the rewarded-ad button) show. A button shows only while it wants to, and the buttons showing
/// fill the spots from the top in that order.
/// </summary>
public class HUDButtonSpotManager : Singleton<HUDButtonSpotManager>
{
    // GUI pixels from one spot to the next.
    private const float k_spotSpacing = 120f;

    public void UpdateButtonVisibility()
    {
        int spot = 0;

        HUD_Button_Discovery discoveryButton = HUD_Button_Discovery.Instance;
        if (discoveryButton != null)
        {
            spot = PlaceButton(discoveryButton.gameObject, discoveryButton.WantsToShow(), spot);
        }

        HUD_Button_Ad adButton = Singleton<HUD_Button_Ad>.Instance;
        PlaceButton(adButton.gameObject, adButton.WantsToShow, spot);
    }

    public void HideAll()
    {
        if (HUD_Button_Discovery.DiscoveryButtonObj != null) { HUD_Button_Discovery.DiscoveryButtonObj.SetActive(false); }
        if (HUD_Button_Ad.AdButtonObj != null) { HUD_Button_Ad.AdButtonObj.SetActive(false); }
    }

    /// <summary>
    /// Returns the next free spot.
    /// </summary>
    private int PlaceButton(GameObject button, bool show, int spot)
    {
        button.SetActive(show);
        if (!show) { return spot; }

        button.transform.localPosition = new Vector3(0f, -k_spotSpacing * spot, 0f);
        return spot + 1;
    }
}
