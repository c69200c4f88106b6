/*
 * Leaderboard set and get calls; each returns a bool and reports a ReturnWS through its callback.
 */
using System;

using Branevia.hcapi.model.response;
using Branevia.hcapi.model.request.leaderboard;

namespace Branevia.hcapi.interfaces
{
	public interface ILeaderboardService
	{
        bool setScore(SetScoreRequest request, Action<ReturnWS> scoreCallback);
        bool getScore(GetScoreRequest request, Action<ReturnWS> scoreCallback);
	}
}
