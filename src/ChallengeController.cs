/*
 * Reads a challenge from the local player's side: whoiam is 1 for the challenger and 2 for the
 * rival. The challenger's score is in once the state is player_1_played, the rival's once it is
 * player_2_played; closed means both played, and winner_id 0 on a closed challenge is a draw.
 */
public static class ChallengeController
{
    public static bool IAmChallenger(Challenge c)
    {
        return c.whoiam == 1;
    }

    public static bool IAmRival(Challenge c)
    {
        return c.whoiam == 2;
    }

    public static bool IsSent(Challenge c)
    {
        return c.state == "player_1_played";
    }

    public static bool IsAccepted(Challenge c)
    {
        return c.state == "player_2_played";
    }

    public static bool IsClosed(Challenge c)
    {
        return c.state == "closed";
    }

    public static bool winnerIsChallenger(Challenge c)
    {
        return c.winner_id != 0 && c.winner_id == c.challenger_id;
    }

    public static bool winnerIsRival(Challenge c)
    {
        return c.winner_id != 0 && c.winner_id == c.rival_id;
    }

    public static bool IAmWinner(Challenge c)
    {
        return IAmChallenger(c) ? winnerIsChallenger(c) : winnerIsRival(c);
    }

    public static bool IsDraw(Challenge c)
    {
        return IsClosed(c) && c.winner_id == 0;
    }

    static bool MyScoreIsIn(Challenge c)
    {
        return IAmChallenger(c) ? IsSent(c) : IsAccepted(c);
    }

    public static bool IsPlayable(Challenge c)
    {
        return !IsClosed(c) && !MyScoreIsIn(c);
    }

    public static bool IsReclinable(Challenge c)
    {
        return IAmRival(c) && IsPlayable(c);
    }

    public static User Other(Challenge c)
    {
        return IAmChallenger(c) ? c.rival : c.challenger;
    }

    public static ChallengeUserData ChallengerData(Challenge c)
    {
        return new ChallengeUserData { money = c.challenger_money, score = c.challenger_score, leaderboard = c.challenger_leaderboard };
    }

    public static ChallengeUserData RivalData(Challenge c)
    {
        return new ChallengeUserData { money = c.rival_money, score = c.rival_score, leaderboard = c.rival_leaderboard };
    }
}
