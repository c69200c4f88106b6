/*
 * Scene component the map and race scenes create through ComponentFactory and expose as
 * UIInitHelper. The panels it lists are shown when the scene loads, so that each takes its first
 * enable then (OptionsView counts on it); it hides them at its start.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInitializationHelper : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_panels = new List<GameObject>();

    private void Start()
    {
        for (int i = 0; i < m_panels.Count; i++)
        {
            m_panels[i].SetActive(false);
        }
    }
}
