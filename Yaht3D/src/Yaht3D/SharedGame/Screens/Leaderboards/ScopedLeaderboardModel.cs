/*
 * Data for one scoped leaderboard: a title, the list of entries shown above the cut, and the
 * single entry shown below it.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Screens.Leaderboards
{
    public class ScopedLeaderboardModel
    {
        public string Title { get; set; }

        public List<LeaderboardEntryModel> EntriesAboveCut { get; set; }

        public LeaderboardEntryModel EntryBelowCut { get; set; }
    }
}
