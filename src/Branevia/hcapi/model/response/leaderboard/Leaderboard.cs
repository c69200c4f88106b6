/*
 * Data of a get-score reply: one entry per player who has a time on the track, in position order.
 */
using System.Collections.Generic;

namespace Branevia.hcapi.model.response.leaderboard
{
    public class Leaderboard
    {
        public List<LeaderboardEntry> list = new List<LeaderboardEntry>();
    }
}
