/*
 * User request that also names the leaderboard track.
 */
namespace Branevia.hcapi.model.request.leaderboard
{
    public abstract class LeaderboardRequest : UserRequest
    {
        public string track;
    }
}
