using Com.MidaTo.Math;
using UnityEngine;

/// <summary>
/// This class manages the levels for the Balloon Challenge.
/// </summary>
public class BallLevelManager : LevelManager
{

    /// Constants for the level settings
    public const float MIN_EASY_WEIGHT = 50.0f;
    public const float MAX_EASY_WEIGHT = 15.0f;

    public const float MIN_MEDIUM_WEIGHT = 35.0f;
    public const float MAX_MEDIUM_WEIGHT = 35.0f;

    public const float MIN_HARD_WEIGHT = 15.0f;
    public const float MAX_HARD_WEIGHT = 50.0f;

    private float easyWeight;
    private float mediumWeight;
    private float hardWeight;

    /// <summary>
    /// The Balloon level, overrides LevelManager property.
    /// </summary>
    public override int Level
    {
        get { return PlayerPrefs.GetInt("BallLevel"); }
        protected set
        {
            level = value;
            PlayerPrefs.SetInt("BallLevel", level);
        }
    }

    /// <summary>
    /// The Balloon experience, overrides LevelManager property.
    /// </summary>
    public override int Experience
    {
        get { return PlayerPrefs.GetInt("BallExperience"); }
        protected set
        {
            experience = value;
            PlayerPrefs.SetInt("BallExperience", experience);
        }
    }

    /// <summary>
    /// The Balloon record, overrides LevelManager property.
    /// </summary>
    public override int Record
    {
        get { return PlayerPrefs.GetInt("BallRecord"); }
        protected set
        {
            record = value;
            PlayerPrefs.SetInt("BallRecord", record);
        }
    }

    /// <summary>
    /// The Balloon tutorial setting, overrides LevelManager property.
    /// </summary>
    public override bool Tutorial
    {
        get { return PlayerPrefs.GetInt("BallTutorial", 0) == 0; }

        set
        {
            tutorial = value;

            if (value) PlayerPrefs.SetInt("BallTutorial", 0);
            else PlayerPrefs.SetInt("BallTutorial", 1);
        }
    }

    /// <summary>
    /// The Balloon experience cached from last game, overrides LevelManager property.
    /// </summary>
    public override int ExpCache
    {
        get { return PlayerPrefs.GetInt("BallExpCache"); }
        protected set
        {
            expCache = value;
            PlayerPrefs.SetInt("BallExpCache", expCache);
        }
    }

    public float EasyWeight
    {
        get { return easyWeight; }
        protected set
        {
            easyWeight = value;
        }
    }

    public float MediumWeight
    {
        get { return mediumWeight; }
        protected set
        {
            mediumWeight = value;
        }
    }

    public float HardWeight
    {
        get { return hardWeight; }
        protected set
        {
            hardWeight = value;
        }
    }

    /// <summary>
    /// Initializes all the values, sets default values on game's first run, computes level settings, gets prefs.
    /// </summary>
    private void Awake()
    {
        /// Initialize level and add default values on first run
        if (!PlayerPrefs.HasKey("BallLevel"))
            PlayerPrefs.SetInt("BallLevel", 1);
        /// Initialize experience and add default values on first run
        if (!PlayerPrefs.HasKey("BallExperience"))
            PlayerPrefs.SetInt("BallExperience", 0);
        /// Initialize record and add default values on first run
        if (!PlayerPrefs.HasKey("BallRecord"))
            PlayerPrefs.SetInt("BallRecord", 0);
        /// Initialize tutorial and add default values on first run
        if (!PlayerPrefs.HasKey("BallTutorial"))
            PlayerPrefs.SetInt("BallTutorial", 0);
        /// Initialize experience cache and add default values on first run
        if (!PlayerPrefs.HasKey("BallExpCache"))
            PlayerPrefs.SetInt("BallExpCache", 0);

        RetrievePrefs();
        ComputeLevelSettings();

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Resets every pref, used for debugging, overrides LevelManager property.
    /// </summary>
    public override void ResetPrefs()
    {
        EasyWeight = MIN_EASY_WEIGHT;
        MediumWeight = MIN_MEDIUM_WEIGHT;
        HardWeight = MIN_HARD_WEIGHT;

        base.ResetPrefs();

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Computes every setting for the level, useful for difficulty settings, overrides the LevelManager method.
    /// </summary>
    public override void ComputeLevelSettings()
    {
        base.ComputeLevelSettings();

        EasyWeight = EasingFunction.EaseInOutQuad(MIN_EASY_WEIGHT, MAX_EASY_WEIGHT, (level - 1) / 19.0f);
        MediumWeight = EasingFunction.EaseInOutQuad(MIN_MEDIUM_WEIGHT, MAX_MEDIUM_WEIGHT, (level - 1) / 19.0f);
        HardWeight = EasingFunction.EaseInOutQuad(MIN_HARD_WEIGHT, MAX_HARD_WEIGHT, (level - 1) / 19.0f);
    }
}
