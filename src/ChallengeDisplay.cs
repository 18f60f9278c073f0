/*
 * Fills one challenge row on the home screen from a Challenge and the opponent's
 * ChallengeUserData: minigame icon, a win, lose or waiting badge, score, nicknames, opponent
 * avatar, time left, coin prize and opponent rank. DisplayChallenge does all the drawing and loads
 * every sprite from Resources by path. The row also wires the single shared delete button on
 * HomeUIManager to delete its own id. It does this through a delayed coroutine, both at Start and
 * whenever the user's own side has played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static NetworkManager;

public class ChallengeDisplay : MonoBehaviour
{
    /// <summary>
    /// Challenge id passed to Delete_challenge when the shared delete button is clicked.
    /// </summary>
    public string id;
    public  TextMeshProUGUI challangeDateText, challangerScoreText, rivalScoreText, yourScoreText, challangeCoinText;
    public  Image challengeStateImage, rivalIcon, challengeTypeImage;
    public  GameObject challengerLeaderboardPanel, rivalLeaderboardPanel;
    public  TextMeshProUGUI leaderboardRank, leaderboardRankText, leaderboardNicknameText, leaderboardPrizeText, leaderboardPrize;
    public NetworkManager networkManager;
    RectTransform myTransform;
    UnityEngine.Events.UnityAction deleteListener;

    private void Awake()
    {
        myTransform = GetComponent<RectTransform>();
        deleteListener = delegate { networkManager.Delete_challenge(id); };
    }

    private void Start()
    {
        StartCoroutine(Insert_challenge_log());
    }

    IEnumerator Insert_challenge_log()
    {
        // The button is shared, so the row that runs this last takes it over: one click deletes
        // one challenge.
        yield return new WaitForSeconds(2);
        HomeUIManager.Instance.delete.onClick.RemoveAllListeners();
        HomeUIManager.Instance.delete.onClick.AddListener(deleteListener);
    }



    public void DisplayChallenge(Challenge challenge, ChallengeUserData opponent)
    {
        // Returns before touching anything when the icon image is not assigned.
        if (challengeTypeImage == null)
            return;

        // For example, seed 2 gives Balance; a value outside 0 to 3 falls to default and leaves
        // the icon as it was.
        ChallengeType type = (ChallengeType)challenge.seed;
        switch (type)
        {
            case ChallengeType.Ball:
                SetImage(challengeTypeImage, Resources.Load("Sprites/Minigame_select_helper/Ball/Minigame_suitcase_05", typeof(Sprite)) as Sprite);
                break;
            case ChallengeType.Dance:
                SetImage(challengeTypeImage, Resources.Load("Sprites/Minigame_select_helper/Dance/Minigame_dance_empty_05", typeof(Sprite)) as Sprite);
                break;
            case ChallengeType.Balance:
                SetImage(challengeTypeImage, Resources.Load("Sprites/Minigame_select_helper/Balance/Minigame_balance_empty_05", typeof(Sprite)) as Sprite);
                break;
            case ChallengeType.Egg:
                SetImage(challengeTypeImage, Resources.Load("Sprites/Minigame_select_helper/Egg/Minigame_egg_empty_05", typeof(Sprite)) as Sprite);
                break;
            default:
                break;
        }

        SetImage(challengeStateImage, Resources.Load("Sprites/ChallengePanel/challange_panel_wait", typeof(Sprite)) as Sprite);

        bool finished = false;
        // If User.id and winner_id are both 0, this branch counts the challenge as won.
        if (NetworkManager.User.id == challenge.winner_id)
        {
            finished = true;
            SetImage(challengeStateImage, Resources.Load("Sprites/ChallengePanel/challange_panel_win", typeof(Sprite)) as Sprite);
        }
        else if (challenge.winner_id != 0 && challenge.winner_id != NetworkManager.User.id) {
            finished = true;
            SetImage(challengeStateImage, Resources.Load("Sprites/ChallengePanel/challange_panel_lose", typeof(Sprite)) as Sprite);
        }
        if (NetworkManager.User.id == 0)
        {
            // Destroy takes effect at the end of the frame, so the rest of this method still runs
            // on the row.
            Destroy(this.gameObject);
        }
        // Shows delete when the state names the user's own slot, for example whoiam 2 with
        // player_2_played. Otherwise it hides the button and removes this row's own listener.
        if ((2 == challenge.whoiam && challenge.state == "player_2_played") || (1 == challenge.whoiam && challenge.state == "player_1_played"))
        {
            HomeUIManager.Instance.delete.gameObject.SetActive(true);
            StartCoroutine(Insert_challenge_log());
        }
        else
        {
            HomeUIManager.Instance.delete.gameObject.SetActive(false);
            HomeUIManager.Instance.delete.onClick.RemoveListener(deleteListener);
            
        }
        
        // n0 formats with group separators and no decimals, so 12345 becomes 12,345 under an
        // English culture.
        yourScoreText.text = challenge.challenger.id == NetworkManager.User.id ? challenge.challenger_score.ToString("n0") : challenge.rival_score.ToString("n0");
        challangerScoreText.text = challenge.challenger.nickname;
        rivalScoreText.text = challenge.rival.nickname;
        // While the rival has neither score nor money, the coin badge depends on the challenger's
        // leaderboard; otherwise it depends on the rival's. It shows only when that value is
        // nonzero and differs from User.leaderboard.
        if (challenge.rival_score == 0 && challenge.rival_money == 0)
        {
            if(challenge.challenger_leaderboard != 0 && challenge.challenger_leaderboard != NetworkManager.User.leaderboard)
                challangeCoinText.transform.parent.gameObject.SetActive(true);
            else
                challangeCoinText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (challenge.rival_leaderboard != 0 && challenge.rival_leaderboard != NetworkManager.User.leaderboard)
                challangeCoinText.transform.parent.gameObject.SetActive(true);
            else
                challangeCoinText.transform.parent.gameObject.SetActive(false);
        }
        // With whoiam 1 the rival's avatar is shown, otherwise the challenger's. A null avatar
        // leaves the icon unchanged.
        string opponentAvatar = challenge.whoiam == 1 ? challenge.rival.avatar : challenge.challenger.avatar;
        if (opponentAvatar != null)
        {
            // The rival path has no fallback, so an unknown name keeps the previous sprite, while
            // the challenger path ends in capoufficio for anything unmatched.
            if (challenge.whoiam == 1)
            {
                if (challenge.rival.avatar == "dipendente")
                    SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/dipendente_01", typeof(Sprite)) as Sprite);
                else if (challenge.rival.avatar == "caponetto")
                    SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/caponetto_01", typeof(Sprite)) as Sprite);
                else if (challenge.rival.avatar == "veterano")
                    SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/veterano_01", typeof(Sprite)) as Sprite);
                else if (challenge.rival.avatar == "stagista")
                    SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/stagista_01", typeof(Sprite)) as Sprite);
                else if (challenge.rival.avatar == "capoufficio")
                    SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/capoufficio_01", typeof(Sprite)) as Sprite);
            }
            else if (challenge.challenger.avatar == "dipendente")
                SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/dipendente_01", typeof(Sprite)) as Sprite);
            else if (challenge.challenger.avatar == "caponetto")
                SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/caponetto_01", typeof(Sprite)) as Sprite);
            else if (challenge.challenger.avatar == "veterano")
                SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/veterano_01", typeof(Sprite)) as Sprite);
            else if (challenge.challenger.avatar == "stagista")
                SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/stagista_01", typeof(Sprite)) as Sprite);
            else                   
                SetImage(rivalIcon, Resources.Load("Sprites/ChallengePanel/capoufficio_01", typeof(Sprite)) as Sprite);
        }

        // ParseExact needs slash-separated month, day and four-digit year, with one- or two-digit
        // month and day, read in the invariant culture as the server writes it. Any other shape
        // throws FormatException.
        DateTime dateTime = DateTime.ParseExact(challenge.date, "M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        string timeLeft = TimeUtils.GetTimeLeft(dateTime);
        if (finished)
            timeLeft = "Challenge\nfinished.";
        else
            timeLeft = "Ends in " + timeLeft + "\n";
        challangeDateText.text = timeLeft;
        challangeCoinText.text = "+" + opponent.money.ToString("n0");

        // The rank number starts hidden. It is shown only for an unfinished challenge whose
        // opponent is found in the loaded leaderboard.
        leaderboardRank.gameObject.SetActive(false);
        // Picks the opponent's value: the rival's when the user is the challenger, otherwise
        // the challenger's.
        int opponentLeaderboard = challenge.challenger_id == NetworkManager.User.id ? challenge.rival_leaderboard : challenge.challenger_leaderboard;
        leaderboardRankText.text = "#" + opponentLeaderboard.ToString();

        if (finished)
            leaderboardRank.text = "" + opponentLeaderboard.ToString();
        else
        {
            int entry = FindEntryBinarySearch(Leaderboard.leaderboard, opponentLeaderboard);

            if (entry != -1)
            {
                // Converts the zero-based index to a rank, so index 0 shows 1. A result of -1
                // means not found and keeps the rank hidden.
                leaderboardRank.text = (entry + 1).ToString();
                leaderboardRank.gameObject.SetActive(true);
            }
        }

        leaderboardPrizeText.text = "+" + opponent.money.ToString("n0");
    }

    public void OpenChallengerLeaderboard()
    {
        challengerLeaderboardPanel.SetActive(true);
    }

    public void CloseChallengerLeaderboard()
    {
        challengerLeaderboardPanel.SetActive(false);
    }

    public void OpenRivalLeaderboard()
    {
        rivalLeaderboardPanel.SetActive(true);
    }

    public void CloseRivalLeaderboard()
    {
        rivalLeaderboardPanel.SetActive(false);
    }

    /// <summary>
    /// SetNativeSize resizes the rect to the sprite's pixel size, so the layout follows each loaded
    /// sprite. A failed Resources.Load gives null through as, which clears the sprite.
    /// </summary>
    public void SetImage(Image image, Sprite sprite)
    {

        image.sprite = sprite;
        image.SetNativeSize();
    }
}
