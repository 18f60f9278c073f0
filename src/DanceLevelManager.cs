/*
 * Stores the dance challenge's level, experience, record, tutorial flag and experience cache in
 * PlayerPrefs under Dance-prefixed keys, and derives the minimum and maximum intervals between
 * dance moves from the level. Awake seeds any missing keys, loads them and computes the settings.
 * DanceChallenge calls ComputeLevelSettings again before every game and reads MinInterval and
 * MaxInterval.
 */
using UnityEngine;

public class DanceLevelManager : LevelManager
{
    //Private variables

    //Must be accessible as they could be useful for setting the challenge
    private float minInterval;
    private float maxInterval;

    //Constants for settings computations
    public const float MIN_MIN_INTERVAL = 1.5f;
    /// <summary>
    /// MIN_ constants are the intervals at level 1 and MAX_ constants the intervals at level 20.
    /// Both bounds shrink as the level rises, so moves come faster.
    /// </summary>
    public const float MAX_MIN_INTERVAL = 1.2f;
    public const float MIN_MAX_INTERVAL = 2.2f;
    public const float MAX_MAX_INTERVAL = 1.7f;

    //Properties
    public override int Level
    {
        // Getters read PlayerPrefs directly; setters also update the base class field and persist
        // the value.
        get
        {
            return PlayerPrefs.GetInt("DanceLevel");
        }

        protected set
        {
            level = value;
            PlayerPrefs.SetInt("DanceLevel", level);
        }
    }

    public override int Experience
    {
        get
        {
            return PlayerPrefs.GetInt("DanceExperience");
        }

        protected set
        {
            experience = value;
            PlayerPrefs.SetInt("DanceExperience", experience);
        }
    }

    public override int Record
    {
        get
        {
            return PlayerPrefs.GetInt("DanceRecord");
        }

        protected set
        {
            record = value;
            PlayerPrefs.SetInt("DanceRecord", record);
        }
    }

    public override bool Tutorial
    {
        get
        {
            // Inverted flag: a stored 0, which is also the default when the key is absent, means
            // the tutorial is still due; 1 means it is done.
            return PlayerPrefs.GetInt("DanceTutorial", 0) == 0;
        }

        set
        {
            tutorial = value;
            if (value)
            {
                PlayerPrefs.SetInt("DanceTutorial", 0);
            }
            else
            {
                PlayerPrefs.SetInt("DanceTutorial", 1);
            }
        }
    }

    public override int ExpCache
    {
        get
        {
            return PlayerPrefs.GetInt("DanceExpCache");
        }

        protected set
        {
            expCache = value;
            PlayerPrefs.SetInt("DanceExpCache", expCache);
        }
    }

    public float MinInterval
    {
        get
        {
            return minInterval;
        }

        protected set
        {
            minInterval = value;
        }
    }

    public float MaxInterval
    {
        get
        {
            return maxInterval;
        }

        protected set
        {
            maxInterval = value;
        }
    }

    private void Awake()
    {
        //Setting up prefs
        if (!PlayerPrefs.HasKey("DanceLevel"))
        {
            // Seeds defaults only for absent keys, so saved progress survives.
            PlayerPrefs.SetInt("DanceLevel", 1);
        }

        if (!PlayerPrefs.HasKey("DanceExperience"))
        {
            PlayerPrefs.SetInt("DanceExperience", 0);
        }

        if (!PlayerPrefs.HasKey("DanceRecord"))
        {
            PlayerPrefs.SetInt("DanceRecord", 0);
        }

        if (!PlayerPrefs.HasKey("DanceTutorial"))
        {
            PlayerPrefs.SetInt("DanceTutorial", 0);
        }

        if (!PlayerPrefs.HasKey("DanceExpCache"))
        {
            PlayerPrefs.SetInt("DanceExpCache", 0);
        }

        //Retrieves prefs
        RetrievePrefs();
        //Settings
        ComputeLevelSettings();

        PlayerPrefs.Save();
    }

    public override void ResetPrefs()
    {
        // Restores the level-1 intervals before the base reset.
        MinInterval         = MIN_MIN_INTERVAL;
        MaxInterval         = MIN_MAX_INTERVAL;

        base.ResetPrefs();
        PlayerPrefs.Save();
    }

    public override void ComputeLevelSettings()
    {
        base.ComputeLevelSettings();

        //Computing challenge settings
        MinInterval            = EasingFunction.EaseInOutQuad(MIN_MIN_INTERVAL, MAX_MIN_INTERVAL, (level - 1) / 19.0f);
        MaxInterval            = EasingFunction.EaseInOutQuad(MIN_MAX_INTERVAL, MAX_MAX_INTERVAL, (level - 1) / 19.0f);
    }
}
