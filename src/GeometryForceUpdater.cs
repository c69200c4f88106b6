/*
 * Runs in edit mode as well as play mode. Whenever the RectTransform's position differs from the
 * one stored in Awake, it schedules the sibling Graphic's UpdateGeometry method by name through
 * Invoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GeometryForceUpdater : MonoBehaviour
{
    private Graphic m_sprite;
    private RectTransform m_rectTransform;
    private Vector3 m_lastPosition; 

	void Awake ()
	{
	    m_sprite = GetComponent<Graphic>();
	    m_rectTransform = GetComponent<RectTransform>();
	    m_lastPosition = m_rectTransform.position;
	}
	
	void Update ()
	{
	    if (!m_lastPosition.Equals(m_rectTransform.position))
	    {
            // Force update of geometry call on the next frame, to account for the change in the Transform
            m_sprite.Invoke("UpdateGeometry", 0);
	    }
	}
}
