/*
 * Data shapes shared by the game: serializable structs for challenges, users, leaderboards and
 * validation messages, plus enums that number minigames, dance moves, gesture results, match
 * modes, obstacles, power-ups and level tiles.
 */
using System;

/// <summary>
/// Serializable, so its public field names are the serialized keys, and renaming a field changes
/// what gets read or written.
/// </summary>
[Serializable]
public struct Challenge
{
    public int id;
    public string state;
    public int challenger_score;
    public int rival_score;
    public int challenger_money;
    public int rival_money;
    /// <summary>
    /// ChallengeDisplay casts this to ChallengeType, so the values 0 to 3 select the minigame icon.
    /// </summary>
    public int seed;
    /// <summary>
    /// ChallengeDisplay reads 0 as no winner yet and compares any other value with User.id to pick
    /// win or lose.
    /// </summary>
    public int winner_id;
    public int challenger_id;
    public string date;
    public int challenger_leaderboard;
    public int rival_leaderboard;
    public int rival_id;
    public User challenger;
    public User rival;
    public string updated_at;
    /// <summary>
    /// Read as 1 or 2. With 1, ChallengeDisplay shows the rival's avatar; with any other value it
    /// shows the challenger's.
    /// </summary>
    public int whoiam;
}

/// <summary>
/// Its numeric values must stay in step with Challenge.seed.
/// </summary>
public enum ChallengeType
{
    Ball = 0,
    Dance = 1,
    Balance = 2,
    Egg = 3,
}

public struct ChallengeUserData
{
    public int money;
    public int score;
    public int leaderboard;
}

public enum DanceMove
{
    Up = 0,
    Down = 1,
    Right = 2,
    Left = 3,
    None = 4,
}

public enum GestureOutcome
{
    None = 0,
    TooSoon = 1,
    Good = 2,
    Perfect = 3,
    Wrong = 4,
    Missed = 5,
}

[Serializable]
public struct LeaderboardStruct
{
    public UserLeaderboard user;
    public UserLeaderboard[] leaderboard;
}

public enum MatchType
{
    Normal = 0,
    Multiplayer_first = 1,
    Multiplayer_second = 2,
    No_intro = 3,
    MultiplayerHome = 4,
}

public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2,
}

public enum ObstacleType
{
    Hit = 0,
    DeadCheckSwipe = 1,
    DeadCollider = 2,
    Carrello = 3,
    DeadTrigger = 4,
    Armadietto = 5,
    ApriArmadietto = 6,
    Sgabello = 7,
    Ground = 8,
    ApriPorta = 9,
}

public enum PowerUp
{
    Nota = 0,
    Zaino = 1,
    Muffin = 2,
    Sandwitch = 3,
    Selfie = 4,
    x2 = 5,
}

public enum Tile
{
    CorridoioVar1 = 0,
    CommonArea = 1,
    Caffetteria = 2,
    Bagno = 3,
    CorridoioVar2 = 4,
    CorridoioVar3 = 5,
    CorridoioVar4 = 6,
    CorridoioVar5 = 7,
}

[Serializable]
public struct User
{
    public int id;
    public string nickname;
    public string avatar;
    public string last_login;
    public string device_id;
    public int leaderboard;
    public int egg;
    public int ball;
    public int dance;
    public int balance;
    public int money;
}

[Serializable]
public struct UserLeaderboard
{
    public int id;
    public string nickname;
    public int leaderboard;
    public int rank;
    public string avatar;
}

[Serializable]
public struct Validation
{
    public string[] nickname;
    public string message;
}
