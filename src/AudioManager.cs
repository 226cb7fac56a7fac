using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects while the player has sound on. A bundle is a set of clips for
/// one sound, of which one plays: any at random, or the one for the item's level. The game's
/// sounds are not placed in the world, so a sound at a place or on an object plays as any other.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private const int k_clipsInABundle = 3;

    public AudioClip SFX_ActivateNeighborHealer;
    public AudioClip SFX_ActivateNeighborHealerWoosh;
    public AudioClip SFX_BuyFromShop;
    public AudioClip SFX_Challenge_DoubleReward;
    public AudioClip SFX_HomeStarCountIncreased;
    public AudioClip SFX_Kala_ItemHitsShip;
    public AudioClip SFX_Kala_QuestConditionComplete;
    public AudioClip SFX_Kala_TapCollectReward;
    public AudioClip SFX_Kala_TapGiveButton;
    public AudioClip SFX_LevelComplete_1;
    public AudioClip SFX_LevelComplete_2;
    public AudioClip SFX_Moon_GaugeUp;
    public AudioClip SFX_Moon_RewardObtained;
    public AudioClip SFX_OpenSpecialMenu;
    public AudioClip SFX_OptionToggleOff;
    public AudioClip SFX_OptionToggleOn;
    public AudioClip SFX_OtherSettingTriggered;
    public AudioClip SFX_PremiumPurchased;
    public AudioClip SFX_QuestComplete;
    public AudioClip SFX_QuestProgressed;
    public AudioClip SFX_ShowChallengeRewards;
    public AudioClip SFX_UnSummonDragon;
    public AudioClip SFX_Unlock;

    public AudioClip[] SFX_Bundle_EnemyAppear;
    public AudioClip[] SFX_Bundle_EnemyLaugh;
    public AudioClip[] SFX_Bundle_PageFlipSound;

    private bool m_soundOn = true;
    private AudioSource m_source;

    public bool IsSoundOn
    {
        get { return m_soundOn; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_source = gameObject.AddComponent<AudioSource>();

        // The clips that the scene set: a blank one for each clip the scene left unset, named after
        // its field, and k_clipsInABundle for each bundle.
        foreach (FieldInfo field in GetType().GetFields())
        {
            AudioClip[] bundle = field.GetValue(this) as AudioClip[];
            if (field.FieldType == typeof(AudioClip) && field.GetValue(this) == null)
            {
                field.SetValue(this, AudioClip.Create(field.Name, 1, 1, 44100, false));
            }
            else if (field.FieldType == typeof(AudioClip[]) && (bundle == null || bundle.Length == 0))
            {
                bundle = new AudioClip[k_clipsInABundle];
                for (int i = 0; i < bundle.Length; i++)
                {
                    bundle[i] = AudioClip.Create(field.Name + "_" + (i + 1), 1, 1, 44100, false);
                }
                field.SetValue(this, bundle);
            }
        }
    }

    public void SoundToggled(bool soundOn)
    {
        m_soundOn = soundOn;
    }

    public void Play(AudioClip clip, float volume = 1f)
    {
        if (m_soundOn && clip != null)
        {
            m_source.PlayOneShot(clip, volume);
        }
    }

    public void Play(AudioClip[] bundle, BundlePlayTypeID playType, float volume = 1f)
    {
        Play(PickFromBundle(bundle, playType, 1), volume);
    }

    public void PlayAt(AudioClip clip, Vector3 position, float volume = 1f)
    {
        Play(clip, volume);
    }

    public void PlayAt(AudioClip clip, GameObject source, float volume = 1f)
    {
        Play(clip, volume);
    }

    public void PlayAt(AudioClip[] bundle, BundlePlayTypeID playType, GameObject source, float volume = 1f)
    {
        Play(bundle, playType, volume);
    }

    public void PlayAt_ItemLevelBased(AudioClip[] bundle, BundlePlayTypeID playType, GameObject source, int itemLevel, float volume = 1f)
    {
        Play(PickFromBundle(bundle, playType, itemLevel), volume);
    }

    public void PlayAtGui(AudioClip clip, GameObject guiObject)
    {
        Play(clip);
    }

    /// <summary>
    /// Item levels count from 1; an item above the bundle's last level gets its last clip.
    /// </summary>
    private AudioClip PickFromBundle(AudioClip[] bundle, BundlePlayTypeID playType, int itemLevel)
    {
        if (playType == BundlePlayTypeID.BasedOnItemLevel)
        {
            return bundle[Mathf.Clamp(itemLevel - 1, 0, bundle.Length - 1)];
        }
        return bundle[Random.Range(0, bundle.Length)];
    }
}
