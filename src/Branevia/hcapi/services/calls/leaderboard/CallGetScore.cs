/*
 * Leaderboard get-score call: POSTs fbid, token, track, ids (comma-separated player ids) and hash
 * to <app address>/leaderboard/getscore. The reply's data is a Leaderboard
 * {"list":[{"id":string,"position":int,"time":string (ms),"car":string}, ...]}.
 */
using System;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.model.response;
using Branevia.hcapi.model.response.leaderboard;
using Branevia.hcapi.services.util;
using LitJson;
using UnityEngine;

namespace Branevia.hcapi.services.calls.leaderboard
{
    /// <summary>
    /// Sends a leaderboard score query as a form POST and turns the reply's data into a
    /// Leaderboard. Process copies the request's fields into the form and hands it to the inherited
    /// Send along with the caller's callback. ReadData maps the reply's JSON.
    /// </summary>
    public class CallGetScore : ServiceCall
    {
        public CallGetScore(string p_appAddress, IWebRequestHelper p_helper)
            : base(p_appAddress, "leaderboard/getscore", p_helper)
        {
        }

        public void Process(GetScoreRequest p_request, Action<ReturnWS> p_callback)
        {
            var form = new WWWForm();
            form.AddField("fbid", p_request.fbid);
            form.AddField("token", p_request.token);
            form.AddField("track", p_request.track);
            // ids goes as the single string the request holds.
            form.AddField("ids", p_request.ids);
            form.AddField("hash", p_request.hash);
            Send(form, p_callback);
        }

        protected override object ReadData(JsonData p_data)
        {
            // Writes the JsonData back to JSON text so that LitJson's mapper can build a typed
            // Leaderboard from it.
            return JsonMapper.ToObject<Leaderboard>(p_data.ToJson());
        }
    }
}
