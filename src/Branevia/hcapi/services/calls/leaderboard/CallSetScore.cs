/*
 * Leaderboard set-score call: POSTs fbid, token, track, time (ms), car, platform and hash to
 * <app address>/leaderboard/setscore. The reply carries no data.
 */
using System;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.model.response;
using Branevia.hcapi.services.util;
using LitJson;
using UnityEngine;

namespace Branevia.hcapi.services.calls.leaderboard
{
    /// <summary>
    /// Posts a player's score for a track as a form through the inherited Send, passing the
    /// caller's callback on. ReadData returns null, so no data object is built from the reply.
    /// </summary>
    public class CallSetScore : ServiceCall
    {
        public CallSetScore(string p_appAddress, IWebRequestHelper p_helper)
            : base(p_appAddress, "leaderboard/setscore", p_helper)
        {
        }

        public void Process(SetScoreRequest p_request, Action<ReturnWS> p_callback)
        {
            var form = new WWWForm();
            form.AddField("fbid", p_request.fbid);
            form.AddField("token", p_request.token);
            form.AddField("track", p_request.track);
            // Unlike the other fields, time is turned into text with ToString before it is added.
            form.AddField("time", p_request.time.ToString());
            form.AddField("car", p_request.car);
            form.AddField("platform", p_request.platform);
            form.AddField("hash", p_request.hash);
            Send(form, p_callback);
        }

        protected override object ReadData(JsonData p_data)
        {
            // The reply is read as carrying nothing, whatever its data holds.
            return null;
        }
    }
}
