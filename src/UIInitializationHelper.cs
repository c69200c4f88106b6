/*
 * Scene component the map and race scenes create through ComponentFactory and expose as
 * UIInitHelper; nothing in the game reads or calls it yet, so it holds no behaviour.
 */
using UnityEngine;

public class UIInitializationHelper : MonoBehaviour
{
}
