/*
 * Asks for the best times on one track of a list of players: the requesting player and his
 * friends, as comma-separated Facebook ids.
 */
namespace Branevia.hcapi.model.request.leaderboard
{
    public class GetScoreRequest : LeaderboardRequest
    {
        public string ids;

        public override string[] GetProperties()
        {
            return new string[] { fbid, token, track, ids };
        }
    }
}
