/*
 * Represents one level marker on the world map, which may pair a regular level with a challenge
 * level. Awake checks both IDs against LevelDataManager.LevelData and destroys the marker on a bad
 * ID. It then caches both LevelData entries, registers with WorldMapManager, and builds the name
 * label, in-progress label, star badge and challenge trophy. Most queries go through
 * ActiveLevelData, which is the challenge until it is completed and the regular level after that.
 * UpdateDeadState adds or swaps a Component_FilledWithDeath on MainIcon unless Awake marked the
 * marker ImmuneToDeath.
 */
using UnityEngine;
using System.Collections.Generic;


public class WorldMapLocation : MonoBehaviour {
	public string m_levelID;
	public string m_challengeLevelID;

	public GameObject m_challengeIconLocator;

	public GameObject MainIcon;
	public Localization_TextObjectToggler TextToggler_LevelName;

	public Localization_TextObjectToggler TextToggler_InProgressIndicator;

	public GameObject BigHomeStar;
	public UILabel BigHomeStar_StarCount;

	public List<WorldMapLocation> m_unlocks = new List<WorldMapLocation>();

	/// <summary>
	/// Test mode returns the challenge ID whenever one is set, even if it was completed or
	/// challenge levels are off. Otherwise the challenge ID is used only while it is enabled and
	/// not yet completed, and the regular ID is used in every other case.
	/// </summary>
	public string ActiveLevelID {
		get {
			if( ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED && HasChallengeLevel ) {
				return m_challengeLevelID;
			}

			if( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel && !m_challengeLevelData.EverCompleted ) {
				return m_challengeLevelID;
			}
			
			return m_levelID;
		}
	}

	/// <summary>
	/// Same rule as ActiveLevelID without the test-mode branch, so a completed challenge turns the
	/// marker back into its regular level.
	/// </summary>
	public LevelData ActiveLevelData {
		get {
			if( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel && !m_challengeLevelData.EverCompleted ) {
				return m_challengeLevelData;
			}

			return m_regularLevelData;
		}
	}

	public bool IsSecret {
		get {
			return ActiveLevelData.IsSecret;
		}
	}

	public bool HasRegularLevel {
		get {
			return m_levelID != string.Empty;
		}
	}

	public bool HasChallengeLevel {
		get {
			return m_challengeLevelID != string.Empty;
		}
	}

	public bool UnlockedOnMap;
	/// <summary>
	/// Both are filled in Awake; the challenge data stays null when no challenge ID is set.
	/// </summary>
	public LevelData m_regularLevelData;
	public LevelData m_challengeLevelData;

	Component_MapStarSet m_starSet;

	[HideInInspector]
	public Vector3 m_originalPosition;

	/// <summary>
	/// When true, UpdateDeadState and TryMakeDead return without touching MainIcon.
	/// </summary>
	[HideInInspector]
	public bool ImmuneToDeath;

	void Awake() {
		if( m_levelID == string.Empty ) {
			if( HasChallengeLevel ) {
				GuiManager.ErrorMessage( "There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed." );
			} else {
				GuiManager.ErrorMessage( "There is a level marker that has no level ID set on it. Currently, this is not supported." );
			}

			Destroy( gameObject );
			return;
		}

		// Past the empty check above, m_levelID is set, so this only tests that the ID exists in
		// the table.
		if( HasRegularLevel && !LevelDataManager.LevelData.ContainsKey( m_levelID ) ) {
			GuiManager.ErrorMessage( "Level Marker has invalid regular level ID: "+m_levelID );
			Destroy( gameObject );
			return;
		}

		m_regularLevelData = LevelDataManager.LevelData[ m_levelID ];

		if( !HasRegularLevel ) {
			if( HasChallengeLevel ) {
				GuiManager.ErrorMessage( "There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed." );
			} else {
				GuiManager.ErrorMessage( "There is a level marker that has no level ID set on it. Currently, this is not supported." );
			}
		}

		// This must run before the ImmuneToDeath line, because ActiveLevelData reads
		// m_challengeLevelData.EverCompleted.
		if( HasChallengeLevel ) {
			if( !LevelDataManager.LevelData.ContainsKey( m_challengeLevelID ) ) {
				GuiManager.ErrorMessage( "Level Marker has invalid challenge level ID: "+m_challengeLevelID );
				Destroy( gameObject );
				return;
			}

			m_challengeLevelData = LevelDataManager.LevelData[ m_challengeLevelID ];
		}

		// TryMakeDead adds its component to MainIcon, so a marker without one must be immune. Home
		// areas, secret levels and enabled challenge markers are also exempt.
		ImmuneToDeath = MainIcon == null || ActiveLevelData.IsAHomeArea || IsSecret || ( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel );
		
		// A MainIcon without a SpriteRenderer is reported and also made immune.
		if( MainIcon != null && MainIcon.GetComponent<SpriteRenderer>() == null ) {
			GuiManager.ErrorMessage( "WorldMapLocation for level ["+ActiveLevelID+"] has a MainIcon set, but it must be wrong because it has no sprite renderer." );
			ImmuneToDeath = true;
		}

		m_originalPosition = transform.position;

		m_starSet = GetComponent<Component_MapStarSet>();
		// After this, WorldMapManager counts the marker among its locations.
		Singleton<WorldMapManager>.Instance.WorldMapLocations.Add( this );

		if( TextToggler_InProgressIndicator != null && !ActiveLevelData.IsAHomeArea ) {
			// The text is rewritten only when it differs from the localized label. The indicator
			// is then shown only if a save file exists for the active level ID.
			if( TextToggler_InProgressIndicator.GetText() != I2.Loc.ScriptLocalization.Script.Level_InProgressLabel ) {
				TextToggler_InProgressIndicator.SetText( I2.Loc.ScriptLocalization.Script.Level_InProgressLabel );
			}
			TextToggler_InProgressIndicator.gameObject.SetActive( Level.LevelSaveFileExists( ActiveLevelID ) );
		}

		TextToggler_LevelName.SetText( ActiveLevelData.NameOnMap );
		// Secret levels keep their name hidden.
		TextToggler_LevelName.gameObject.SetActive( !IsSecret );

		UpdateBigHomeStar();
		SetupChallengeLevel();
	}

	/// <summary>
	/// A completed challenge gets the completed trophy even on a secret level, while an uncompleted
	/// secret challenge gets no trophy at all. The trophy sits at the locator with zero offset and
	/// unit scale, and it replaces MainIcon as the button's scale-tween target.
	/// </summary>
	void SetupChallengeLevel() {
		// Show the challenge icon if this level has a challenge available
		if( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel && m_challengeIconLocator != null ) {
			GameObject challengeIcon = null;
			
			if( m_challengeLevelData.EverCompleted ) {
				challengeIcon = Globals.CreateFromPrefab( "ChallengeTrophy_Complete" );
			} else {
				if( IsSecret ) { return; }
				
				challengeIcon = Globals.CreateFromPrefab( "ChallengeTrophy_0" );
			}
			
			challengeIcon.transform.parent = m_challengeIconLocator.transform;
			challengeIcon.transform.localPosition = Vector3.zero;
			challengeIcon.transform.localScale = Vector3.one;
			
			if( MainIcon != null ) { MainIcon.SetActive( false ); }

			// Use the challenge icon for any button scaling tweens attached
			UIButton button = GetComponentInChildren<UIButton>();
			if( button != null ) {
				UIButtonScale buttonScale = button.gameObject.GetComponent<UIButtonScale>();
				if( buttonScale != null ) {
					buttonScale.tweenTarget = challengeIcon.transform;
				}
			}
		}
	}

	public void HideInProgressText() {
		if( TextToggler_InProgressIndicator != null ) {
			TextToggler_InProgressIndicator.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// HomeStats missing counts as zero stars. Under 1 star the badge is hidden; otherwise, for
	/// example with 3 stars, the label reads "3". The badge is never re-enabled here.
	/// </summary>
	void UpdateBigHomeStar() {
		if( BigHomeStar == null ) { return; }

		int stars = 0;
		if( ActiveLevelData.HomeStats != null ) {
			stars = ActiveLevelData.HomeStats.m_starsEarned;
		}

		if( stars < 1 ) {
			BigHomeStar.SetActive( false );
		} else {
			BigHomeStar_StarCount.text = stars.ToString();
		}
	}

	public void OnClick() {
		Singleton<WorldMapManager>.Instance.LevelClicked( ActiveLevelID );
		Tween.PunchScale( gameObject, "LevelTapped", 1.5f, 0.3f );
	}

	Component_FilledWithDeath m_death = null;
	/// <summary>
	/// Example: with the current death at level 1 and a target of 2, the old components are removed
	/// and TryMakeDead(2) rebuilds them. A target of 0 with death present only removes it.
	/// </summary>
	public void UpdateDeadState() {
		if( ImmuneToDeath ) { return; }

		int targetDeadLevel = ActiveLevelData.GetMapLocationDeadLevel();

		// Not Dead
		if( targetDeadLevel <= 0 && m_death == null ) {
			return;
		}

		// Already at the expected dead level
		if( m_death != null && targetDeadLevel == m_death.DeadLevel.Level ) {
			return;
		}

		if( m_death == null ) {
			TryMakeDead( targetDeadLevel );
		} else {
			if( targetDeadLevel <= 0 ) {
				RemoveDeathIfPresent();
			} else {
				RemoveDeathIfPresent();

				TryMakeDead( targetDeadLevel );
			}
		}
	}

	/// <summary>
	/// The guards repeat those of UpdateDeadState so the method also holds when called alone.
	/// </summary>
	void TryMakeDead( int targetDeadLevel ) {
		if( ImmuneToDeath ) { return; }

		if( targetDeadLevel <= 0 ) { return; }

		m_death = MainIcon.AddComponent<Component_FilledWithDeath>();
		m_death.InitDeadLevel( targetDeadLevel, MainIcon, false );

		TryAddDeathParticles( targetDeadLevel );
	}

	void RemoveDeathIfPresent() {
		if( m_death == null ) { return; }

		m_death.RemoveAllDeathComponents();
		// Clearing the reference lets the next UpdateDeadState see the marker as not dead.
		m_death = null;
	}

	void TryAddDeathParticles( int deadLevel ) {
		if( IsSecret ) { return; }

		// Only add death particles at the highest dead level
		if( deadLevel == Component_FilledWithDeath.LowToHighDeadLevels.Count ) {
			var particlePrefab = PrefabDB.GetPrefab( "Particles_DeadLevel" );
			GameObject deadParticles = Globals.CreateFromPrefab( particlePrefab );
			
			// Hook up particles so they are children
			deadParticles.transform.position = transform.position;
			deadParticles.transform.parent = transform;
		}
	}

	public void AddNewlyCompletedParticles() {
		var particlePrefab = PrefabDB.GetPrefab( "ParticleRoot_MapLoc_Unlocked" );
		GameObject unlockedParticles = Globals.CreateFromPrefab( particlePrefab );
		
		// Hook up particles so they are children
		unlockedParticles.transform.position = transform.position;
		unlockedParticles.transform.parent = transform;
	}

	/// <summary>
	/// True once the challenge (with challenge levels on) or the regular level has ever been
	/// completed.
	/// </summary>
	public bool ShouldShowChildrenOnMap() {
		if( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel && m_challengeLevelData.EverCompleted ) {
			return true;
		}

		if( HasRegularLevel && m_regularLevelData.EverCompleted ) {
			return true;
		}

		return false;
	}

	public bool StartsVisibleOnMap() {
		// While challenges are on, the challenge level's flag decides, even after it has been
		// completed.
		if( BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel ) {
			return m_challengeLevelData.StartsVisible;
		}

		return m_regularLevelData.StartsVisible;
	}
}
