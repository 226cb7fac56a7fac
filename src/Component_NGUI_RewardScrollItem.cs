using UnityEngine;
using I2.Loc;

public class Component_NGUI_RewardScrollItem : MonoBehaviour
{
	public UIButton m_button; 											// Set in Inspector
	public Component_NGUI_DrawnObjectIcon m_drawnRewardItemIcon; 		// Set in Inspector
	public UILabel m_itemName; 											// Set in Inspector
	public UILabel m_itemLevel; 										// Set in Inspector
	public UILabel m_itemDesc; 											// Set in Inspector
	public UILabel m_rarity; 											// Set in Inspector
	public GameObject m_redX; 											// Set in Inspector
	public GameObject m_greenCheck; 									// Set in Inspector
	public UILabel m_eliteOnly;                                         // Set in Inspector
	public UILabel m_exaltedOnly;                                       // Set in Inspector
	public GameObject m_eliteStars;                                     // Set in Inspector
	public GameObject m_exaltedStars;                                   // Set in Inspector
	
	/// <summary>
	/// Rows are shown once per prefab instance; the flags below are only ever turned on, so a
	/// reused row would keep a check, a cross or stars from before.
	/// </summary>
	public void SetInfo(MatchObjectDefinition def, RewardTierID tier, bool enabled)
	{
		m_button.isEnabled = enabled;
		
		if (enabled)
		{
			m_greenCheck.SetActive(true);
		}			
		else
		{
			m_redX.SetActive(true);
		}

		DrawnObject.CreateIcon_ForNGUI(def.Prefab, m_drawnRewardItemIcon, true);
		m_itemName.text = def.Name;
		m_itemName.color = enabled ? def.Rarity.TextColor : Color.grey;
		if (!enabled)
		{
			// A disabled row drops the text effect, and an enabled row takes the rarity shadow
			// color.
			m_itemName.effectStyle = UILabel.Effect.None;
		}
		else
		{
			m_itemName.effectColor = def.Rarity.TextShadowColor;
		}

		// Items without a visible level get an empty level label.
		m_itemLevel.text = def.HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + def.VisibleLevel : string.Empty;
		if (!enabled)
		{
			m_itemLevel.color = Color.grey;
		}

		m_itemDesc.text = def.DescriptionShort_Base; // Don't show upgraded description becaues Rainbow de-dupes still checks against the base description.
		if (!enabled)
		{
			m_itemDesc.color = Color.grey;
		}

		def.Rarity.FormatRarityLabel(m_rarity, def.Rarity.Name);

		// Set any elite or exalted stars
		if (tier == RewardTierID.Elite)
		{
			m_eliteStars.SetActive(true);
		}
		else if (tier == RewardTierID.Exalted)
		{
			m_exaltedStars.SetActive(true);
		}

		// Show the elite or exalted only label if it's relevant
		if (tier == RewardTierID.Elite && !enabled)
		{
			m_eliteOnly.gameObject.SetActive(true);
		}
		else if (tier == RewardTierID.Exalted && !enabled)
		{
			m_exaltedOnly.gameObject.SetActive(true);
		}

	}
}
