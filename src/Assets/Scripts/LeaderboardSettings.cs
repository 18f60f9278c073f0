/*
 * Leaderboard part of the serialized settings: the chosen difficulty index.
 */
using System;

namespace Assets.Scripts
{
    [Serializable]
    public class LeaderboardSettings
    {
        public int difficultIndex;
    }
}
