/*
 * Caches user profile pictures as textures keyed by user id and fetches missing ones through a
 * queue. A caller's component gets the cached texture at once, or joins the pending request for
 * that id, so repeated calls share one fetch. Each request asks the Graph API for the picture
 * address, downloads it, and passes the texture to its listeners. It then reports back, and the
 * cache stores successes, drops the request and starts waiting ones.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Facebook.Unity;
using Branevia.Utilities;

public class FacebookPictureCache 
{
	/// <summary>
	/// ProcessQueue starts no new request once this many are in flight.
	/// </summary>
	private const int MAX_PARALLEL_REQUESTS = 10;
	private Dictionary<string , Texture> m_userPictures;
	private List<PictureRequest> m_requestQueue;
	/// <summary>
	/// ProcessQueue increments this when it starts a request, and each completion callback
	/// decrements it.
	/// </summary>
	private int m_runningRequests = 0;
	
	public FacebookPictureCache()
	{
		m_userPictures = new Dictionary<string, Texture>();
		m_requestQueue = new List<PictureRequest>();
	}
	
	public void RetrieveUserPicture(string p_userId)
	{
		RetrieveUserPicture(p_userId, null);
	}
	
	public void RetrieveUserPicture(string p_userId, FacebookScoreComponent p_component)
	{
		// Only successful fetches are cached, so an id whose fetch failed goes back through the
		// queue.
		if (m_userPictures.ContainsKey(p_userId)) 
		{
			if ( p_component != null )
				p_component.SetImage( m_userPictures[p_userId] );
			return;
		}
		EnqueuePictureRequest(p_userId, p_component);
	}
	
	private void EnqueuePictureRequest(string p_userId, FacebookScoreComponent p_targetComponent)
	{
		// Requests stay queued while waiting and while running, so a repeat call for the same id
		// joins the existing request.
		PictureRequest request = GetRequestForUserId(p_userId);
		if (request != null) 
		{
			request.IncludeComponentListener(p_targetComponent);
		} else 
		{
			request = new PictureRequest(p_userId, p_targetComponent);
			request.OnPictureReceived += OnPictureRequestCompleted;
			m_requestQueue.Add( request );
		}
		
		ProcessQueue();
	}
	
	private PictureRequest GetRequestForUserId(string p_userId)
	{
		for (int i = 0; i < m_requestQueue.Count; i++) 
		{
			if ( m_requestQueue[i].UserId.Equals(p_userId) )
				return m_requestQueue[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// For example, with 10 requests running and 3 waiting, one completion drops the count to 9 and
	/// lets the first waiting request start; a later call for this id hits the cache or builds a
	/// new request.
	/// </summary>
	private void OnPictureRequestCompleted(bool p_success, string p_userId, Texture p_picture)
	{
		if ( p_success && p_picture != null )
		{
			m_userPictures[p_userId] = p_picture;
		}
		PictureRequest req = GetRequestForUserId(p_userId);
		if (req != null)
			m_requestQueue.Remove(req);
		
		m_runningRequests--;
		ProcessQueue();
	}
	
	
	private void ProcessQueue()
	{
		// The loop bound rechecks the counter, so only as many requests start as there are free
		// slots.
		for (int i = 0; i < m_requestQueue.Count && m_runningRequests < MAX_PARALLEL_REQUESTS; i++) 
		{
			if ( !m_requestQueue[i].Running ) 
			{
				m_runningRequests++;
				m_requestQueue[i].Run();
			}
		}
	}
		

	private class PictureRequest
	{
		public string UserId { get; private set; }
		public bool Running  { get; private set; }
		private List<FacebookScoreComponent> m_scoreComponentList;
		public event Action<bool, string, Texture> OnPictureReceived;
		
		private string m_imageAddress;
		
		public PictureRequest(string p_userId)
		{
			Running = false;
			m_scoreComponentList = new List<FacebookScoreComponent>();
			UserId = p_userId;
		}
		
		public PictureRequest(string p_userId, FacebookScoreComponent p_component) : this(p_userId)
		{
			UserId = p_userId;
			IncludeComponentListener(p_component);
		}
		
		public void IncludeComponentListener(FacebookScoreComponent p_component)
		{
			if ( p_component != null && !m_scoreComponentList.Contains(p_component))
				m_scoreComponentList.Add(p_component);
		}
		
		public void Run()
		{
			if (Running)
				return;
				
			Running = true;
			// With redirect disabled, the response is data holding the address, which
			// ValidateResult reads from data.url.
			FB.API(string.Format("/{0}/picture?type=small&redirect=false", UserId), HttpMethod.GET, GraphCallback);
		}
		
		private void GraphCallback(IGraphResult p_result)
		{
			if(!string.IsNullOrEmpty(m_imageAddress = ValidateResult(p_result)))
			{
				// CoroutineTools.Invoke hosts the download on a temporary object, and the delegate
				// reads the address from m_imageAddress.
				CoroutineTools.Invoke(DownloadUserImage);
			}
			else
			{
				PictureReceived(false, UserId, null);
			}
		}
		
		/// <summary>
		/// Any missing or malformed piece gives null, which ends as a failed PictureReceived.
		/// </summary>
		private string ValidateResult(IGraphResult p_result)
		{
			if (p_result == null) 
			{
				return null;
			}

			if (!string.IsNullOrEmpty (p_result.Error)) 
			{
				return null;
			}

			if (p_result.ResultDictionary == null)
			{
				return null;
			}
			
			if (!p_result.ResultDictionary.ContainsKey("data"))
			{
				return null;
			}
			
			Dictionary<string, object> dataField;
			//Testn if the value is a dictionary
			if ((dataField = p_result.ResultDictionary["data"] as Dictionary<string, object>) == null)
			{
				return null;
			}

			if (!dataField.ContainsKey("url"))
			{
				return null;
			}
			
			return dataField["url"] as string;
		}
		
		private IEnumerator DownloadUserImage()
		{
			if(string.IsNullOrEmpty(m_imageAddress))
			{
				PictureReceived(false, UserId, null);
				yield break;
			}
			
			using(WWW connection = new WWW(m_imageAddress))
			{
				yield return connection;
				
				Texture2D picture;
				if(string.IsNullOrEmpty(connection.error)
					&& (picture = connection.texture) != null)
				{
					PictureReceived(true, UserId, picture);
				}
				else
				{
					PictureReceived(false, UserId, null);
				}
			}
		}
		
		private void PictureReceived(bool p_success, string p_userId, Texture2D p_picture)
		{
			Running = false;
			
			if ( p_success && p_picture != null)
			{
				for (int i = 0; i < m_scoreComponentList.Count; i++) 
				{
					// A destroyed Unity component compares equal to null and is skipped.
					if ( m_scoreComponentList[i] == null )
						continue;
					
					m_scoreComponentList[i].SetImage (p_picture);
				}
			}
			
			if (OnPictureReceived != null)
				OnPictureReceived(p_success, p_userId, p_picture);
		}
	}
}
