/*
 * Tracks a challenge's level, experience, best score and tutorial flag. From the level it derives
 * the entry price, the experience thresholds around that level and the fraction of progress toward
 * the next one. AddExperience raises the level through LevelUp, which recomputes these derived
 * values. SendExperience accumulates unsent experience and posts it to the server, clearing the
 * cache on success. The stored properties are virtual, so subclasses can back them with their own
 * storage.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public const int MAX_LEVEL = 20;
	public const float EXP_INCREASE_COEFF = 1.2f;
	public const int EXP_BASE = 800;
	public const int PRICE_BASE = 100;

	protected int level;
	protected int experience;
	protected int record;
	protected bool tutorial;

	protected float completition;
	protected int price;
	protected int expCache;
	protected int expToNextLevel;
	protected int expPrevLevel;

	public virtual int Level {
		get { return level; }
		protected set { level = value; }
	}
	
	public virtual int Experience {
		get { return experience; }
		protected set { experience = value; }
	}
	
	public virtual int Record {
		get { return record; }
		protected set { record = value; }
	}

	public virtual bool Tutorial {
		get { return tutorial; }
		set { tutorial = value; }
	}
	
	public virtual int ExpCache {
		get { return expCache; }
		protected set { expCache = value; }
	}
	
	public float DifficultyCoeff {
		// Maps levels 1 to 20 onto 0 to 1; for example, level 11 gives 10 / 19 ≈ 0.53.
		get { return (Level - 1f) / (MAX_LEVEL - 1f); }
	}
	
	public int ExpToNextLevel {
		get { return expToNextLevel; }
		protected set { expToNextLevel = value; }
	}
	
	public float Completition {
		get { return completition; }
		protected set { completition = value; }
	}

	public int Price {
		get { return price; }
		protected set { price = value; }
	}
	
	void OnDisable() {
		PlayerPrefs.Save();
	}

	public bool IsPlayable() {
		// The game is playable when the price is no more than the coins stored under the two prefs
		// keys combined.
		if(Price <= PlayerPrefs.GetInt("CollectedCoin", 0) + PlayerPrefs.GetInt("CoinCache", 0)) 
			return true;
		return false;
	}

	public void AddExperience(int exp) {

		// no exp obtained
		if(exp < 1) {
			// With no gain, the setters are re-run and the derived values recomputed, so the
			// completion value reflects the stored state.
			Experience = Experience;
			Level = Level;
            ComputeLevelSettings();
			// updating completition bar description
			Completition = (float)(experience - expPrevLevel) / (expToNextLevel - expPrevLevel);
			return;
		}

		// the exp bar at the max
		if(level == MAX_LEVEL)
			return;
		
		// setting exp
		Experience = Experience + exp;

		// A large gain can cross several thresholds; each pass raises the level, and LevelUp
		// recomputes expToNextLevel for the next check.
		while(experience >= expToNextLevel) {

			// if the player reaches the last level
			if(level + 1 == MAX_LEVEL) {
				// On reaching MAX_LEVEL, experience is clamped to the previous level's threshold
				// and the bar is marked full.
				Experience = expToNextLevel;
				Level = MAX_LEVEL;
				Completition = 1;
                ComputeLevelSettings();
                
                return;
            }

			LevelUp();
		}
		
		Level = level; // save changes only during the level, not when it's max.
		
		// updating completition bar description
		Completition = (float)(experience - expPrevLevel) / (expToNextLevel - expPrevLevel);
	}

	public void SendExperience(string challengeName, int exp) {
		ExpCache += exp;
        // The whole cache, not just this gain, goes into the URL path, so an unsent amount is
        // included again in the next call.
        ServerAPI.instance.Post("missions/" + challengeName + "/" + ExpCache, null,
            true, (req) => {
                if (!(req.isHttpError || req.isNetworkError)) {
                    ExpCache = 0;
                }
            });
	}

	public void SetExperience(int newExp) {
		if(newExp > Experience) {
			// Only an increase is applied: the difference goes through AddExperience, and any
			// unsent cache is then dropped.
			int exp = newExp - Experience;
			AddExperience(exp);
			ExpCache = 0;
		}
	}

	protected void LevelUp() {
		level++;
        ComputeLevelSettings();
	}

	protected void CheckTutorial() {

		if(level < 2) 
			Tutorial = true;
	}

	public bool IsNewRecord(int score) {
		if(score > Record) {
			Record = score;
			return true;
		}
		return false;
	}

	public virtual void ComputeLevelSettings() {
        CheckTutorial();
        // Level 1 costs 100 coins; level 5 costs 100 + 50 * 4 = 300.
        Price = PRICE_BASE + 50 * (level - 1);
        ComputeLevelExp();
	}

    protected void ComputeLevelExp() {

        int prevExp = 0;
        if (level == 1) {
            expPrevLevel = 0;
            expToNextLevel = EXP_BASE;
        }

        for (int i = 0; i < level - 1; i++) {
            // Each level's span is EXP_BASE * 1.2^i rounded down to a multiple of 100: 800, then
            // 960 → 900, then 1152 → 1100. At level 3, expPrevLevel = 800 + 900 = 1700 and
            // expToNextLevel = 1700 + 1100 = 2800.
            prevExp += (Mathf.FloorToInt(EXP_BASE * Mathf.Pow(EXP_INCREASE_COEFF, i) / PRICE_BASE)) * PRICE_BASE;
        }

        expPrevLevel = prevExp;
        expToNextLevel = expPrevLevel + (Mathf.FloorToInt(EXP_BASE * Mathf.Pow(EXP_INCREASE_COEFF, level - 1) / PRICE_BASE)) * PRICE_BASE;
        // For example, 2250 experience at level 3 gives (2250 - 1700) / 1100 = 0.5.
        Completition = (float)(experience - expPrevLevel) / (expToNextLevel - expPrevLevel);
    }

	protected virtual void RetrievePrefs() {
		// relaunch setters to setup correct values parsing values taken from serverAPI
		Level = Level;
		Experience = Experience;
		Record = Record;
		Tutorial = Tutorial;
        ComputeLevelSettings();
	}

	public virtual void ResetPrefs() {
		Experience = 0;
		Level = 1;
		Record = 0;
		Completition = 0;
		Tutorial = true;
		ExpCache = 0;
        ComputeLevelSettings();
	}

}
