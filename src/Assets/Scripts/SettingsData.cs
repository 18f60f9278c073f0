/*
 * Serializable settings data, whose leaderboard part holds the difficulty index.
 */
using System;

namespace Assets.Scripts
{
    [Serializable]
    public class SettingsData
    {
        public LeaderboardSettings leaderboard;
    }
}
