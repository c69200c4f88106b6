/*
 * Wraps a Unity WWW request. Start it with a URL plus an optional form, raw bytes or headers. When
 * OnRequestComplete fires with this helper, read the WWW through GetRequest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.hcapi.services.util
{
	public interface IWebRequestHelper
	{
		event Action<IWebRequestHelper> OnRequestComplete;
		
		void StartRequest(string p_url);
		void StartRequest(string p_url, WWWForm p_data);
		void StartRequest(string p_url, byte[] p_data);
		void StartRequest(string p_url, byte[] p_data, Dictionary<string, string> p_headers);
		
		WWW GetRequest();
	}
}
