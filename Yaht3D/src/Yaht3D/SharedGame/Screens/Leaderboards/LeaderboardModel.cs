/*
 * Data shapes for a leaderboard: a list of scoped leaderboards, and one row of position, name and
 * score, all held as strings.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Screens.Leaderboards
{
    public class LeaderboardModel
    {
        public List<ScopedLeaderboardModel> ScopedLeaderboardModels { get; set; }
    }

    public class LeaderboardEntryModel
    {
        public string Position { get; set; }
        public string Name { get; set; }
        public string Score { get; set; }
    }
}
