/*
 * Drives the in-world quest ship, keeping it in step with DailyQuestManager by polling every frame
 * instead of reacting to events. Awake sets the starting visibility, and Start creates the
 * floating progress popup if the ship is shown. Update reacts when a quest appears or vanishes,
 * either playing the spawn animation and creating the popup or destroying the popup. While a quest
 * exists, Update also syncs the popup, the not-looked-at indicator and the collider shape.
 */
using UnityEngine;

public class Component_DailyQuest_Ship : MonoBehaviour
{
	public GameObject newQuestIndicator;
	public DrawnObject drawnObject;
	public SpriteRenderer shipRenderer;
	public Collider2D shipCollider;
	public GameObject kala;
	public GameObject vortexOff;
	public GameObject vortexOn;

	private Component_NGUI_DailyQuest_Progress progressPopup;

	/// <summary>
	/// Starts at zero scale, grows to full size between 1.5 s and 3.5 s, and shows the quest-giver
	/// tip at 3.5 s, just as the growth ends.
	/// </summary>
	public void SpawnAnimation()
	{
		drawnObject.Root.transform.localScale = Vector3.zero;

		LeanTween.delayedCall( 1.5f, () =>
		{
			LeanTween.scale( drawnObject.Root, Vector3.one, 2.0f ).setEase( LeanTweenType.easeOutCubic );
		});

		LeanTween.delayedCall( 3.5f, () =>
		{
			TomeTip.ShowGameTip( GameTipTypeID.Tip_QuestGiver );
		});
	}

	void Awake()
	{		
		SetShipVisibility( Game.Instance.DailyQuestManager.HasQuest() );
		shipCollider.enabled = Game.Instance.DailyQuestManager.HasQuest();
		newQuestIndicator.SetActive( Game.Instance.DailyQuestManager.ShouldShowNotLookedIndicator() );

		vortexOff.SetActive( !Game.Instance.DailyQuestManager.HasQuest() );
		vortexOn.SetActive( Game.Instance.DailyQuestManager.HasQuest() );
	}

	/// <summary>
	/// The popup is created here only if Awake showed the ship; otherwise Update creates it when a
	/// quest appears.
	/// </summary>
	void Start()
	{
		vortexOff.transform.localScale = Vector3.one * 0.7f;
		vortexOn.transform.localScale = Vector3.one * 0.7f;
		
		if ( shipRenderer.enabled )
		{
			CreatePopup();
		}
	}
	
	void Update ()
	{
		// The renderer state holds the last-seen HasQuest value, so this branch runs once per
		// change. Returning afterwards skips the popup logic on the frame a popup was just created
		// or destroyed.
		if ( shipRenderer.enabled != Game.Instance.DailyQuestManager.HasQuest() )
		{
			SetShipVisibility( Game.Instance.DailyQuestManager.HasQuest() );
			shipCollider.enabled = Game.Instance.DailyQuestManager.HasQuest();

			vortexOff.SetActive( !Game.Instance.DailyQuestManager.HasQuest() );
			vortexOn.SetActive( Game.Instance.DailyQuestManager.HasQuest() );

			if ( shipRenderer.enabled == false )
			{
				Destroy( progressPopup.gameObject );
				progressPopup = null;
			}
			else
			{
				SpawnAnimation();
				CreatePopup();
			}
			return;
		}


		if ( !Game.Instance.DailyQuestManager.HasQuest() ) { return; }

		// The popup turns on once the player has looked at the quest, and the item icon is set
		// each time it turns on.
		if ( progressPopup.gameObject.activeSelf != Game.Instance.DailyQuestManager.ShouldShowProgressIndicator() )
		{			
			progressPopup.gameObject.SetActive( !progressPopup.gameObject.activeSelf );
			if ( progressPopup.gameObject.activeSelf == true )
			{
				progressPopup.SetItemIcon( Game.Instance.DailyQuestManager.GetRequestItemPrefab().name );
			}
			AdjustCollider();
		}

		if ( newQuestIndicator.activeSelf != Game.Instance.DailyQuestManager.ShouldShowNotLookedIndicator() )
		{
			newQuestIndicator.SetActive( !newQuestIndicator.activeSelf );
		}

		if ( progressPopup.gameObject.activeSelf )
		{
			progressPopup.ToggleGiveButton( Game.Instance.DailyQuestManager.ShouldShowCollectItemsButton() );
			progressPopup.SetProgress( Game.Instance.DailyQuestManager.GetCollectedItemCount(), Game.Instance.DailyQuestManager.GetRequestItemCount() );
		}
	}

	/// <summary>
	/// The cast assumes the ship collider is a CircleCollider2D; while the popup shows, the circle
	/// shrinks and shifts down.
	/// </summary>
	void AdjustCollider()
	{
		if ( progressPopup.gameObject.activeSelf )
		{
			shipCollider.offset = new Vector2( -0.05f, -2.06f );
			(shipCollider as CircleCollider2D).radius = 4.08f;
		}
		else
		{
			shipCollider.offset = new Vector2( -0.05f, 0.03f );
			(shipCollider as CircleCollider2D).radius = 5.13f;
		}
	}

	void OnDestroy()
	{
		if ( progressPopup != null ) { Destroy( progressPopup.gameObject ); }
	}

	/// <summary>
	/// Places the popup under the in-world UI root, 1.5 units above the ship, and starts it hidden
	/// until Update decides to show it.
	/// </summary>
	void CreatePopup()
	{
		var popup = NGUITools.AddChild( Board.InWorldUIRoot, PrefabDB.GetPrefab( "NGUI_InWorld_DailyQuest_Progress" ) );
		popup.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale * 2.0f;
		popup.transform.position = new Vector3( base.gameObject.transform.position.x, base.gameObject.transform.position.y + 1.5f, 0f );
		this.progressPopup = popup.GetComponent<Component_NGUI_DailyQuest_Progress>();
		progressPopup.gameObject.SetActive( false );
	}

	#region Private Methods
	void SetShipVisibility( bool visible )
	{
		shipRenderer.enabled = visible;
		kala.SetActive( visible );
	}
	#endregion
}
