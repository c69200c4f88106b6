/*
 * One web-service call: POSTs a form to the app address plus the call's endpoint through an
 * IWebRequestHelper and turns the reply into a ReturnWS for the callback. The server answers JSON
 * {"success":bool,"error":{"id":int,"message":string},"data":...}; a failed transfer gives
 * ErrorType.ConnectionFailed and an unreadable reply ErrorType.InvalidResponse.
 */
using System;
using Branevia.hcapi.model.response;
using Branevia.hcapi.services.util;
using LitJson;
using UnityEngine;

namespace Branevia.hcapi.services.calls
{
    public abstract class ServiceCall
    {
        private readonly string m_url;
        private readonly IWebRequestHelper m_helper;

        protected ServiceCall(string p_appAddress, string p_endpoint, IWebRequestHelper p_helper)
        {
            m_url = p_appAddress.TrimEnd('/') + "/" + p_endpoint;
            m_helper = p_helper;
        }

        protected void Send(WWWForm p_form, Action<ReturnWS> p_callback)
        {
            m_helper.OnRequestComplete += (IWebRequestHelper p_helper) => p_callback.SafeCall(ReadReply(p_helper.GetRequest()));
            m_helper.StartRequest(m_url, p_form);
        }

        /// <summary>Turns the "data" of a successful reply into the call's result object.</summary>
        protected abstract object ReadData(JsonData p_data);

        private ReturnWS ReadReply(WWW p_request)
        {
            if (!string.IsNullOrEmpty(p_request.error))
            {
                Debug.LogWarning("[hcapi] " + m_url + ": " + p_request.error);
                return new ReturnWS(ErrorType.ConnectionFailed);
            }

            try
            {
                JsonData reply = JsonMapper.ToObject(p_request.text);
                if (!(bool)reply["success"])
                {
                    JsonData error = reply["error"];
                    return new ReturnWS(new ErrorType((int)error["id"], (string)error["message"]));
                }

                var result = new ReturnWS(ErrorType.None);
                if (reply.ContainsKey("data") && reply["data"] != null)
                {
                    result.data = ReadData(reply["data"]);
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogWarning("[hcapi] " + m_url + ": unreadable reply: " + e.Message);
                return new ReturnWS(ErrorType.InvalidResponse);
            }
        }
    }
}
