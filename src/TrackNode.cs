/*
 * One node of the visible road's path; the track view creates one per sampled point and moves it.
 */
using UnityEngine;

public class TrackNode : MonoBehaviour
{
}
