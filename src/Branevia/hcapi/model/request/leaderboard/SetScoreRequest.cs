/*
 * Request that carries a timed score for a track, plus the car and platform, on top of the user
 * fields. It has an all-arguments constructor and an empty one.
 */
namespace Branevia.hcapi.model.request.leaderboard
{
    public class SetScoreRequest : LeaderboardRequest
    {
        public long time;
        public string car;
        public string platform;

        public SetScoreRequest() { }

        public SetScoreRequest( string fbid,
                                string token,
                                string track,
                                long time,
                                string car,
                                string platform)
        {
            this.fbid = fbid;
            this.token = token;
            this.track = track;
            this.time = time;
            this.car = car;
            this.platform = platform;
        }


        public override string[] GetProperties()
        {
            // Values come back in a fixed order: fbid, token, track, time, car, platform. The long
            // time becomes its decimal string, so 83456 gives "83456".
            return new string[] { fbid, token, track, time.ToString(), car, platform };
        }
    }
}
