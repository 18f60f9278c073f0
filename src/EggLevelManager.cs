/*
 * Stores the egg challenge's level, experience, record, tutorial flag and experience cache in
 * PlayerPrefs. It also derives the Principal's peek speed from the level. Awake seeds any missing
 * keys, loads them through RetrievePrefs and computes the level settings. EggChallenge then calls
 * ComputeLevelSettings and reads PeekSpeed.
 */
using UnityEngine;

public class EggLevelManager : LevelManager {

	public const float MIN_PEEK_SPEED = 1f;

	public const float MAX_PEEK_SPEED = 2f;

	private float peekSpeed;

	public override int Level {
		get {
			return PlayerPrefs.GetInt("EggLevel");
		}

		protected set {
			level = value;

			PlayerPrefs.SetInt("EggLevel", level);
		}
	}

	public override int Experience {
		get {
			return PlayerPrefs.GetInt("EggExperience");
		}

		protected set {
			experience = value;

			PlayerPrefs.SetInt("EggExperience", experience);
		}
	}

	public override int Record {
		get {
			return PlayerPrefs.GetInt("EggRecord");
		}

		protected set {
			record = value;

			PlayerPrefs.SetInt("EggRecord", record);
		}
	}

	/// <summary>
	/// The stored value is inverted: 0 means the tutorial is still due, and 1 means it is done.
	/// </summary>
	public override bool Tutorial {
		get {
			return PlayerPrefs.GetInt("EggTutorial", 0) == 0;
		}

		set {
			tutorial = value;

			if (value) {
				PlayerPrefs.SetInt("EggTutorial", 0);
			} else {
				PlayerPrefs.SetInt("EggTutorial", 1);
			}
		}
	}

	public override int ExpCache {
		get {
			return PlayerPrefs.GetInt("EggExpCache");
		}

		protected set {
			expCache = value;

			PlayerPrefs.SetInt("EggExpCache", expCache);
		}
	}

	public float PeekSpeed {
		get {
			return peekSpeed;
		}

		protected set {
			peekSpeed = value;
		}
	}

	/// <summary>
	/// Key defaults are written before RetrievePrefs so that its reads find values, and Save
	/// flushes them to disk.
	/// </summary>
	private void Awake () {
		if (!PlayerPrefs.HasKey("EggLevel")) {
			PlayerPrefs.SetInt("EggLevel", 1);
		}
		
		if (!PlayerPrefs.HasKey("EggExperience")) {
			PlayerPrefs.SetInt("EggExperience", 0);
		}
		
		if (!PlayerPrefs.HasKey("EggRecord")) {
			PlayerPrefs.SetInt("EggRecord", 0);
		}
		
		if (!PlayerPrefs.HasKey("EggTutorial")) {
			PlayerPrefs.SetInt("EggTutorial", 0);
		}
		
		if (!PlayerPrefs.HasKey("EggExpCache")) {
			PlayerPrefs.SetInt("EggExpCache", 0);
		}

		RetrievePrefs();
		ComputeLevelSettings();

		PlayerPrefs.Save();
	}
	
	public override void ResetPrefs () {
		PeekSpeed = MIN_PEEK_SPEED;
		
		base.ResetPrefs();

		PlayerPrefs.Save();
	}

	public override void ComputeLevelSettings () {
		base.ComputeLevelSettings();

		// Eases the speed from MIN_PEEK_SPEED at level 1 to MAX_PEEK_SPEED at level 20, since
		// (level - 1) / 19 runs from 0 to 1 across that range. It reads the base level field, not
		// the Level property.
		PeekSpeed = EasingFunction.EaseInOutQuad(MIN_PEEK_SPEED, MAX_PEEK_SPEED, (level - 1) / 19f);
	}
}
