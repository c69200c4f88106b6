/*
 * Unity component that runs one WWW request and reports when it finishes. A Start method creates
 * the request and enables the component, and Update then polls it every frame. When the request is
 * done, Update fires the completion events once, drops their subscribers and destroys itself.
 * Helpers made by CreateRequest live on their own GameObject and take it down with them, while
 * helpers added elsewhere remove only the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.hcapi.services.util
{
    public class WebRequestHelper : MonoBehaviour, IWebRequestHelper
    {
        public event Action<IWebRequestHelper> OnRequestComplete;
        public event Action<IWebRequestHelper, string> OnPictureRequestComplete;
        private bool m_killGameObjectOnDestroy = false;
        private string m_pictureRequestData = null;

        WWW m_request;

        private WWW Request
        {
            get
            {
                return m_request;
            }
        }

        /// <summary>
        /// Start Request
        /// </summary>
        public void StartRequest(string p_url)
        {
            // A helper runs a single request: once m_request is set, any further Start call
            // returns without effect.
            if (m_request != null)
            {
                return;
            }
            m_request = new WWW(p_url);
            enabled = true;
        }

        public void StartPictureRequest(string p_url, string p_data)
        {
            if (m_request != null)
            {
                return;
            }
            m_request = new WWW(p_url);
            // This data is not sent with the request and is only handed back to
            // OnPictureRequestComplete subscribers when the request ends.
            m_pictureRequestData = p_data;
            enabled = true;
        }

        /// <summary>
        /// Start POST Request. Check http://www.w3schools.com/tags/ref_httpmethods.asp
        /// </summary>
        public void StartRequest(string p_url, WWWForm p_data)
        {
            if (m_request != null)
            {
                return;
            }
            m_request = new WWW(p_url, p_data);
            enabled = true;
        }
        public void StartRequest(string p_url, byte[] p_data)
        {
            if (m_request != null)
            {
                return;
            }
            m_request = new WWW(p_url, p_data);
            enabled = true;
        }
        public void StartRequest(string p_url, byte[] p_data, Dictionary<string, string> p_headers)
        {
            if (m_request != null)
            {
                return;
            }
            m_request = new WWW(p_url, p_data, p_headers);
            enabled = true;
        }

		/// <summary>
		/// Unity Built in functions
		/// </summary>
        void Awake()
        {
			// Awake runs inside AddComponent, before any Start call, so a fresh helper stays
			// disabled and does not poll until a request is started.
			if (m_request == null)
			{
				enabled = false;
			}	
        }

		void Update()
		{
			if (m_request == null)
			{
				// Reached only if the component is enabled without a request, in which case it
				// removes itself.
				Destroy(this);
			}
else if (m_request.isDone)
{
	if (OnRequestComplete!=null) OnRequestComplete(this);
if (OnPictureRequestComplete!=null) OnPictureRequestComplete(this, m_pictureRequestData);
// Clearing both events after firing keeps subscribers from being called again before the destroy
// takes effect at the end of the frame.
OnRequestComplete = null;
OnPictureRequestComplete = null;
	if (m_killGameObjectOnDestroy)
	{
		Destroy(gameObject);
	}
	else
	{
		Destroy(this);
	}
}
		}

        //===================================================
        // Public Static Methods.
        //===================================================
        static internal WebRequestHelper CreateRequest()
        {
            // Create gameObject
            GameObject obj = new GameObject("WebRequest_" + Time.time);
            // Add script to game object.
            WebRequestHelper helper = obj.AddComponent<WebRequestHelper>();
            // Marks this helper as owning its GameObject, so Update destroys the whole object and
            // not just the component.
            helper.m_killGameObjectOnDestroy = true;

            return helper;
        }

        public WWW GetRequest()
        {
            return Request;
        }
    }
}
