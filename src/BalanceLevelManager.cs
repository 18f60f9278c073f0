/*
 * Stores the balance game's level, experience, record, tutorial flag and experience cache in
 * PlayerPrefs, and derives difficulty settings from the level. Awake seeds missing keys with
 * defaults, loads them, computes the settings and saves. BalanceChallenge re-reads BalanceFalloff
 * and the push delays through ComputeLevelSettings before each game.
 */
using UnityEngine;

public class BalanceLevelManager : LevelManager
{
    //balance falloff
    public const float MIN_BALANCE_FALLOFF = 6.5f;
    public const float MAX_BALANCE_FALLOFF = 8.5f;

    //push delays
    public const float MIN_MIN_PUSH_DELAY = 1.5f;
    /// <summary>
    /// Delays shrink as the level rises, so the MAX_ constants are smaller than the MIN_ ones. MIN_
    /// means the level-1 value.
    /// </summary>
    public const float MAX_MIN_PUSH_DELAY = 1f;

    public const float MIN_MAX_PUSH_DELAY = 4f;
    public const float MAX_MAX_PUSH_DELAY = 2.5f;

    private float balanceFalloff;
    private float minPushDelay;
    private float maxPushDelay;

    public override int Level
    {
        get
        {
            return PlayerPrefs.GetInt("BalanceLevel");
        }

        // The getter reads PlayerPrefs directly while the setter also updates the base field, and
        // ComputeLevelSettings reads that field.
        protected set
        {
            level = value;
            PlayerPrefs.SetInt("BalanceLevel", level);
        }
    }

    public override int Experience
    {
        get
        {
            return PlayerPrefs.GetInt("BalanceExperience");
        }

        protected set
        {
            experience = value;
            PlayerPrefs.SetInt("BalanceExperience", experience);
        }
    }

    public override int Record
    {
        get
        {
            return PlayerPrefs.GetInt("BalanceRecord");
        }

        protected set
        {
            record = value;
            PlayerPrefs.SetInt("BalanceRecord", record);
        }
    }

    public override bool Tutorial
    {
        get
        {
            // The stored flag is inverted: 0 means the tutorial is still pending, which is also
            // the default when the key is absent.
            return PlayerPrefs.GetInt("BalanceTutorial", 0) == 0;
        }
        set
        {
            tutorial = value;
            if (value)
            {
                PlayerPrefs.SetInt("BalanceTutorial", 0);
            }
            else
            {
                PlayerPrefs.SetInt("BalanceTutorial", 1);
            }
        }
    }

    public override int ExpCache
    {
        get
        {
            return PlayerPrefs.GetInt("BalanceExpCache");
        }

        protected set
        {
            expCache = value;
            PlayerPrefs.SetInt("BalanceExpCache", expCache);
        }
    }

    public float BalanceFalloff { get { return balanceFalloff; } protected set{ balanceFalloff = value; } }
    public float MinPushDelay { get { return minPushDelay; } protected set{ minPushDelay = value; } }
    public float MaxPushDelay { get { return maxPushDelay; } protected set{ maxPushDelay = value; } }

    private void Awake()
    {
        if(!PlayerPrefs.HasKey("BalanceLevel"))
            PlayerPrefs.SetInt("BalanceLevel", 1);
        if(!PlayerPrefs.HasKey("BalanceExperience"))
            PlayerPrefs.SetInt("BalanceExperience", 0);
        if(!PlayerPrefs.HasKey("BalanceRecord"))
            PlayerPrefs.SetInt("BalanceRecord", 0);
        if(!PlayerPrefs.HasKey("BalanceTutorial"))
            PlayerPrefs.SetInt("BalanceTutorial", 0);
        if(!PlayerPrefs.HasKey("BalanceExpCache"))
            PlayerPrefs.SetInt("BalanceExpCache", 0);

        RetrievePrefs();
        ComputeLevelSettings();

        PlayerPrefs.Save();
    }

    public override void ResetPrefs()
    {
        // These values restore level-1 difficulty before the base reset runs.
        BalanceFalloff = MIN_BALANCE_FALLOFF;
        MinPushDelay = MIN_MIN_PUSH_DELAY;
        MaxPushDelay = MIN_MAX_PUSH_DELAY;

        base.ResetPrefs();
        PlayerPrefs.Save();
    }

    public override void ComputeLevelSettings()
    {
        base.ComputeLevelSettings();
        // (level - 1) / 19 maps level 1 to 0 and level 20 to 1, easing each setting from its MIN_
        // to its MAX_ constant. For example, level 10 gives 9 / 19, about 0.47.
        BalanceFalloff = EasingFunction.EaseInOutQuad(MIN_BALANCE_FALLOFF, MAX_BALANCE_FALLOFF, (level - 1) / 19f);
        MinPushDelay = EasingFunction.EaseInOutQuad(MIN_MIN_PUSH_DELAY, MAX_MIN_PUSH_DELAY, (level - 1) / 19f);
        MaxPushDelay = EasingFunction.EaseInOutQuad(MIN_MAX_PUSH_DELAY, MAX_MAX_PUSH_DELAY, (level - 1) / 19f);
    }
}
