/*
 * Holds camera tuning values (a target, a moving flag, a move time and zoom levels) with no
 * behaviour of its own.
 */
using UnityEngine;


public class CameraSettings : MonoBehaviour {
    public Transform camTarget;
    public bool moving = false;
    public float updateTimeToMove = 2f;
    public float zoomInState = 9;
	public float initialZoomInState;
}
