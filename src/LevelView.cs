/*
 * Drives a challenge's level and experience display, both on the menu tab and on the end-of-game
 * panel. UpdateStats caches the manager's level, experience, completion and threshold. After a
 * game, ShowFinishScreen counts up each score line and the total. UpdateFinishScreen then compares
 * the recomputed manager values against the cached ones to animate the bar and counter across
 * zero, one or several level-ups. UpdatePrice enables the new-game button from the manager's coin
 * check, and NewGame charges the price before restarting the challenge or loading its scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using Com.MidaTo.Graphics.UI;
using UnityEngine.EventSystems;

public class LevelView : MonoBehaviour {

	public ChallengeType challengeType;
	public TimedChallenge challenge;
	public LevelManager manager;

	public bool isMenuTab;

	public GameObject overlay;
	public GameObject finishPanel;
	public Image recordRibbon;

	public Text score;
	public Text[] scoreLabels;
	public Text[] scores;

	public Text levelLabel;
	public Text playerLvl;
	public GameObject nextLevelStar;
	public Text nextLevel;
	public Text experience;
	public Image experienceBar;
	public Image bgExpBar;

	public Button newGame;
	public Button newGameInactive;
	public GameObject priceTag;
	public Text price;
	public Button home;
	public Button share;

	public AudioClip coinSound;

	public GameObject povertyAlert;
	public Text alertPrice;

	public bool reportSocial;

	private int currentLvl;
	private int currentExp;
	private int currentNextExp;
	private float currentCompl;
	private float fullWidth;
	private string[] challengeNames = new string[] { "Ball", "Dance", "Balance", "Egg" };

	private EventSystem eventSystem;

	void Awake() {
	}

	void Start () {
		// Kept so that input can be switched off while the finish counters run.
		eventSystem = FindObjectOfType<EventSystem>();

		newGame.onClick.AddListener(() => NewGame());
 
        if(newGameInactive != null)
            newGameInactive.onClick.AddListener(() => NewGameInactive());

		if(home != null) {
			home.onClick.AddListener(() => challenge.ShowLoadingScreen());
			home.onClick.AddListener(() => SceneController.instance.Loading("infiniteRunnerDalletia"));
		}

		foreach(Text text in scoreLabels) {
			text.gameObject.SetActive(false);
		}

		if(experienceBar != null) {
			 // The bar's width is set through sizeDelta, so the background bar's width serves as
			 // the full 100% width.
			 fullWidth = bgExpBar.rectTransform.rect.width;
		}

		// The cached values must be filled before the labels, so the labels show the manager's
		// current state.
		UpdateStats(); 

		if(!isMenuTab)
			experience.text = "" + currentExp;

		UpdateLevelLabels(currentLvl);
	}

	public IEnumerator ShowFinishScreen(string[] labels, int[] points, int total, bool record = false) {

        eventSystem.enabled = false;
        SetBarFillAmount(currentCompl);

		int l = labels.Length;
		int p = points.Length;

		// Labels and points must pair up, and scoreLabels and scores need at least as many entries
		// as there are points, or the indexing below throws.
		if(l != p)
			throw new ArgumentException("Give an equal number of labels and points.");

        scores[p - 1].text = "+0";

        overlay.SetActive(true);
		finishPanel.SetActive(true);

		string plus = string.Empty;
		
        for (int i = 0; i < p; i++) {
            scoreLabels[i].gameObject.SetActive(true);
            scores[i].gameObject.SetActive(true);
            scores[i].text = "0";
            scoreLabels[i].text = labels[i];
            
			// Only the last line gets a plus sign; for example, points {30, 12} show "30" and
			// "+12".
			if(i == p - 1) 
				plus = "+";

			if(points[i] > 0) 
	            yield return StartCoroutine(GUIAnimator.Counter(scores[i], plus, points[i], 0.8f));
			else {
                scores[i].text = plus + "0";
            }
        }

        score.text = "0";
		score.gameObject.SetActive(true);

		// The coin sound plays only when there is a positive total to count up.
		if(total > 0) {
            ChallengeAudio.Instance.PlayCoinSound(coinSound);
            yield return StartCoroutine(GUIAnimator.Counter(score, string.Empty, total, 1));
		}

        // Input is restored only once every counter has finished.
        eventSystem.enabled = true;

		if(record) {
			recordRibbon.gameObject.SetActive(record);
			recordRibbon.StartCoroutine(GUIAnimator.ScaleIn(recordRibbon, recordRibbon.rectTransform.localPosition, Vector3.one * 5, Vector3.one, 0.2f));
		}

		yield return StartCoroutine(UpdateFinishScreen());
    }

	public IEnumerator UpdateMenuTab() {
		UpdateStats();
		UpdateLevelLabels(currentLvl);
		UpdatePrice(manager.Price);

		if(experience != null)
			experience.StartCoroutine(GUIAnimator.CounterFormat(experience, "{0} / " + currentNextExp, 0, currentExp, currentCompl));
		if(experienceBar != null)
			yield return experienceBar.StartCoroutine(FillBar(0, currentCompl, currentCompl));
	}

	private IEnumerator UpdateFinishScreen() {

		// Recomputing picks up the experience added during the game, while the cached current
		// fields still hold the values from before it.
		manager.ComputeLevelSettings();

		int lvl = manager.Level;
		int exp = manager.Experience;
		int nextExp = manager.ExpToNextLevel;
		float compl = manager.Completition;
		int prc = manager.Price;
        
		// With no level-up the bar fills within the level; with exactly one level-up it fills to
		// the end and restarts from zero; with more, the last branch does a full fill per level.
		// For example, a cached level 3 at 0.2 and a new level 5 at 0.4 fills 0.2→1, then 0→1,
		// then 0→0.4.
		if(lvl - currentLvl < 1) {
			
			// The bar runs on its own coroutine alongside the counter, which is the one awaited.
			experienceBar.StartCoroutine(FillBar(currentCompl, compl, 1));
			yield return experience.StartCoroutine(GUIAnimator.CounterFormat(experience, "{0} / " + nextExp, currentExp, exp, 1));
			if(compl == 0)
				SetBarFillAmount(0);
			UpdatePrice(prc);

		} else if(lvl - currentLvl == 1) {

			experienceBar.StartCoroutine(LevelUp(lvl, compl));
			// The counter first reaches the old threshold, timed to the fraction that was
			// remaining, and then counts from there to the new experience.
			yield return experience.StartCoroutine(GUIAnimator.CounterFormat(experience, "{0} / " + currentNextExp, currentExp, currentNextExp, 1 - currentCompl));

			yield return experience.StartCoroutine(GUIAnimator.CounterFormat(experience, "{0} / " + nextExp, currentNextExp, exp, compl));
			UpdatePrice(prc);

        } else {
			Debug.LogWarning("superato più di un livello");

			experience.StartCoroutine(GUIAnimator.Counter(experience, string.Empty, currentExp, exp, (lvl - currentLvl) - currentCompl + compl));

			while((lvl - currentLvl) > 0) {
				yield return experienceBar.StartCoroutine(FillBar(currentCompl, 1, 1 - currentCompl));
				SetBarFillAmount(0);
				currentCompl = 0;
				currentLvl++;
				UpdateLevelLabels(currentLvl);
			}

			yield return experienceBar.StartCoroutine(FillBar(currentCompl, compl, compl));
			UpdatePrice(prc);
		}

		if(reportSocial) {
			// The gain sent is measured from the experience cached before this game;
			// challengeNames is indexed by the enum value, so its order must line up with
			// ChallengeType.
			manager.SendExperience(challengeNames[(int)challengeType], exp - currentExp);
		}
		// Refreshes the cache so the next game compares against these values.
		UpdateStats();
	}

	private IEnumerator LevelUp(int lvl, float compl) {
		yield return experienceBar.StartCoroutine(FillBar(currentCompl, 1, 1 - currentCompl));
		SetBarFillAmount(0);
		UpdateLevelLabels(lvl);
		yield return experienceBar.StartCoroutine(FillBar(0, compl, compl));
	}

	private void SetBarFillAmount(float amount) {
		// The fill is a fraction of fullWidth; for example, 0.25 of a 400-unit bar gives a width
		// of 100.
		experienceBar.rectTransform.sizeDelta = new Vector2(amount * fullWidth, experienceBar.rectTransform.sizeDelta.y);
	}

	private IEnumerator FillBar(float start, float compl, float time) {

		float t = 0.0f;

		while(t < 1.0f) {
			
			float w = Mathf.Lerp(fullWidth * start, fullWidth * compl, t);
			experienceBar.rectTransform.sizeDelta = new Vector2(w, experienceBar.rectTransform.sizeDelta.y);
			// The duration is in seconds. With a duration of 0, as in FillBar(0, 0, 0), t becomes
			// infinite after the first frame and the bar snaps to its target.
			t += Time.deltaTime / time;

			yield return new WaitForEndOfFrame();
		}

		// Sets the exact target, because the last Lerp step runs with a t below 1.
		SetBarFillAmount(compl);
	}

	public void ResetView() {

		currentLvl = 1;
		currentExp = 0;
		currentCompl = 0;
		// Matches the manager's threshold for level 1.
		currentNextExp = LevelManager.EXP_BASE;

		SetBarFillAmount(currentCompl);

		if(playerLvl != null)
			playerLvl.text = "" + currentLvl;
		experience.text = "" + currentExp;
		UpdateLevelLabels(currentLvl);
	}

	private void UpdateLevelLabels(int lvl) {

		if(experience != null) {
			experience.text = string.Format("{0} / {1}", currentExp, currentNextExp);
		}

		if(isMenuTab) {
			
			if(levelLabel != null) 
				levelLabel.text = "- LIVELLO " + lvl + " -";

			if(playerLvl != null) {
				playerLvl.text = "" + lvl;
			}
		}

		if(!isMenuTab) {
			// At MAX_LEVEL the next-level star is hidden instead of showing a level number.
			if(lvl < LevelManager.MAX_LEVEL) {
				nextLevel.text = "" + (lvl + 1);
				levelLabel.text = "LIVELLO SUCCESSIVO";
			} else {
				nextLevelStar.SetActive(false);
				levelLabel.text = "LIVELLO MASSIMO";
			}
		}
	}
    
	private void UpdatePrice(int prc) {

		if(manager.IsPlayable()) {
			newGame.interactable = true;
            if (newGameInactive != null) {
                newGameInactive.gameObject.SetActive(false);
            }
        } else {
			newGame.interactable = false;
            if (newGameInactive != null) {
                newGameInactive.gameObject.SetActive(true);
            }
        }

		if(priceTag != null) {
			priceTag.SetActive(true);
			price.StartCoroutine(GUIAnimator.Counter(price, string.Empty, prc, 1f));
		}
        // Debug builds always allow a new game, overriding the coin check above.
        if (Debug.isDebugBuild)
        {
            newGame.interactable = true;
        }
	}

	private void UpdateStats() {
		manager.ComputeLevelSettings();
		currentLvl = manager.Level;
		currentExp = manager.Experience;
		currentCompl = manager.Completition;
		currentNextExp = manager.ExpToNextLevel;
	}

	public void NewGame() {

        // Outside debug builds, the price is deducted through the server before the game starts,
        // using the same coin sum as IsPlayable.
        if (!Debug.isDebugBuild) {

            int collectedCoin = PlayerPrefs.GetInt("CollectedCoin", 0);
            int coinCache = PlayerPrefs.GetInt("CoinCache", 0);
            int myCoin = collectedCoin + coinCache;
            int price = manager.Price;
            
            if (myCoin >= price) {
                
                ServerAPI.instance.UpdateCoins(-price);
            } else {
                Debug.LogError("Something went wrong. Game is playable but you don't have enough coins");
                return;
            }
        }

		if(!isMenuTab) {
			for(int i = 0; i < scoreLabels.Length; i++) {
				scoreLabels[i].gameObject.SetActive(false);
				scores[i].gameObject.SetActive(false);
			}
			score.text = "0";
			recordRibbon.rectTransform.localScale = Vector3.one * 5;
			recordRibbon.gameObject.SetActive(false);


			challenge.RestartGame();
		} else {
			// From the menu, the challenge's scene is loaded by the name at its enum position.
			SceneController.instance.Loading(challengeNames[(int)challengeType]);
		}
	}

	public void NewGameInactive() {
		povertyAlert.SetActive(true);
		alertPrice.text = "" + manager.Price;
	}

	public void ResetPrefs() {
		manager.ResetPrefs();
		ResetView();
	}
}
