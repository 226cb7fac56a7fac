/*
 * Renders the progress widget floating over the quest ship: the requested-item icon or a done
 * checkmark, a collected/requested label with a fill bar, and a give button showing how many items
 * it would hand over.
 */
using UnityEngine;

public class Component_NGUI_DailyQuest_Progress : MonoBehaviour
{
	public GameObject giveNowButton;
	public UILabel progressLabel;
	public UISprite progressSprite;
	public Component_NGUI_DrawnObjectIcon itemIcon;
	public GameObject doneCheckmark;
	public UILabel pipCount;
	public int initialProgressFillWidth;
	
	private DrawnObject requestedItemIcon;

	// The pip count sits in the give button and hides with it.
	void Awake()
	{
		pipCount.transform.SetParent( giveNowButton.transform, false );
	}

	public void SetItemIcon( string itemId )
	{
		if ( Game.Instance.DailyQuestManager.IsCompleted() )
		{
			ShowCheckmarkIcon();
		}
		else
		{
			requestedItemIcon = DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( itemId ), this.itemIcon, false );
			doneCheckmark.SetActive( false );
		}
	}

	/// <summary>
	/// The fill scales with progress: 2 of 5 with an initial width of 200 gives floor(0.4 × 200) =
	/// 80. Reaching the request switches the label to the completion text and the icon to the
	/// checkmark.
	/// </summary>
	public void SetProgress( int current, int requested )
	{
		if ( current == requested )
		{
			progressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
			ShowCheckmarkIcon();
		}
		else
		{
			progressLabel.text = current + "/" + requested;
		}
		progressSprite.width = Mathf.FloorToInt( ( ( (float)current ) / requested ) * initialProgressFillWidth );
	}

	public void ToggleGiveButton( bool isShown )
	{
		giveNowButton.SetActive( isShown );

		if ( isShown == true )
		{
			// Shows the same number that CollectAvailableItemsFromCamp moves: the items in camp,
			// capped by how many the quest still needs.
			var objectCount = Mathf.Min( Game.Instance.DailyQuestManager.GetCountOfRequestedItemAvailableInCamp(), Game.Instance.DailyQuestManager.GetRemainingItemCount() );
			pipCount.text = objectCount.ToString();
		}
	}

	public void OnClickGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Kala_TapGiveButton, 1f );
	}

	#region Private Methods
	void ShowCheckmarkIcon()
	{
		// The icon is destroyed only if one was created and still verifies, so repeated calls skip
		// the destroy.
		if ( requestedItemIcon != null && requestedItemIcon.Verify() ) { requestedItemIcon.DestroyDrawnObject_UI_Icon(); }

		itemIcon.gameObject.SetActive( false );
		doneCheckmark.SetActive( true );
	}
	#endregion
}
