/*
 * Moves and zooms the GameObject it sits on toward target transforms, as a single-instance camera
 * controller. Start snaps to the sensor point nearest the player and records the starting
 * orthographic size. MoveCameraTo, ZoomCameraTo and ZoomCameraToNormal start timed linear moves
 * that Update advances each frame. Outside a timed move, Update keeps easing toward camTarget.
 */
using Outriders.Events;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public static CameraManager instance;
	/// <summary>
	/// Seconds for a timed move. Overwritten by each MoveCameraTo call.
	/// </summary>
	float timeToMove = 2f;
	float timeToZoom = 2f;
	float currentTime;
	float currentZoomTime;

	public bool moving;
	public bool zooming;	
	public bool cinematicMove;

	public Transform camTarget;
	Vector3 currentPos;
	
	float currentZoom;
	float zoomTarget;
	/// <summary>
	/// Captured in Start, and used by ZoomCameraToNormal as its zoom target.
	/// </summary>
	public float initialZoom;

	CameraPositionerSensor[] sensors;
	Vector3 playerPosition;


	void Awake()
	{
		if(instance != null)
		{
			// Destroys only this component, not its GameObject, and leaves the existing instance
			// in place.
			DestroyImmediate(this);
			return;
		}
		instance = this;
	}

	void Start()
	{
		// A zero duration makes the first Update snap. currentTime 0 <= 0 passes, currentTime
		// becomes dt, and dt/0 gives an infinite t, which Vector3.Lerp clamps to 1. The next frame
		// then takes the finishing branch.
		CameraToPositionSensors(0f);
		initialZoom = Camera.main.orthographicSize;
	}

	public void CameraToPositionSensors(float timeToMove)
	{
		playerPosition = SelectorsManager.Player.transform.position;
		// Starting distance. Sensor points 10000 or more units away can never be chosen.
		float distance = 10000;
		sensors = FindObjectsOfType<CameraPositionerSensor>();
		// Searches the left/right points of horizontal sensors and the up/down points of vertical
		// ones, keeping the closest in 2D distance. MoveCameraTo runs on each new closest point,
		// so the last one found wins.
		for (int i = 0; i < sensors.Length; i++)
		{
			if(!sensors[i].GetComponent<CameraPositionerSensor>().vertical)
			{
				if(Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().leftPos.position, playerPosition)<distance)
				{
					distance = Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().leftPos.position, playerPosition);
					camTarget = sensors[i].GetComponent<CameraPositionerSensor>().leftPos;
					MoveCameraTo(sensors[i].GetComponent<CameraPositionerSensor>().leftPos, timeToMove);
				}
				if(Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().rightPos.position, playerPosition)<distance)
				{
					distance = Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().rightPos.position, playerPosition);
					camTarget = sensors[i].GetComponent<CameraPositionerSensor>().rightPos;
					MoveCameraTo(sensors[i].GetComponent<CameraPositionerSensor>().rightPos, timeToMove);
				}
			}
			else if(sensors[i].GetComponent<CameraPositionerSensor>().vertical)
			{
				if(Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().upPos.position, playerPosition)<distance)
				{
					distance = Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().upPos.position, playerPosition);
					camTarget = sensors[i].GetComponent<CameraPositionerSensor>().upPos;
					MoveCameraTo(sensors[i].GetComponent<CameraPositionerSensor>().upPos, timeToMove);
				}
				if(Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().downPos.position, playerPosition)<distance)
				{
					distance = Vector2.Distance(sensors[i].GetComponent<CameraPositionerSensor>().downPos.position, playerPosition);
					camTarget = sensors[i].GetComponent<CameraPositionerSensor>().downPos;
					MoveCameraTo(sensors[i].GetComponent<CameraPositionerSensor>().downPos, timeToMove);
				}
			}

		}
	}


	void Update ()
	{
		if(moving)
		{
			// With timeToMove 2 and frames of 0.5 s, t reaches 1 after four frames. The fifth
			// frame fails the test, snaps, and ends the move.
			if(currentTime <= timeToMove)
			{
				currentTime += Time.deltaTime;
				float lerp = currentTime / timeToMove;
				transform.position = Vector3.Lerp(currentPos, camTarget.position, lerp);
			}
			else
			{
				transform.position = camTarget.position;
				currentTime = 0;
				moving = false;
			}
		}
		else
		{
			// Frame-rate-dependent easing. At 60 fps the camera covers about 8% of the remaining
			// distance each frame.
			transform.position = Vector3.Lerp(transform.position, camTarget.position, 5f * Time.deltaTime);
		}

		if(zooming)
		{
			if(currentZoomTime <= timeToZoom)
			{
				currentZoomTime += Time.deltaTime;
				float lerp = currentZoomTime / timeToZoom;
				Camera.main.orthographicSize = Mathf.Lerp(currentZoom, zoomTarget, lerp);
			}
			else
			{
				Camera.main.orthographicSize = zoomTarget;
				currentZoomTime = 0;
				zooming = false;
			}
		}

		// Keeps local z at 0 so targets at other depths never change the camera's depth.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}

    public void MoveCameraTo(Transform target, float moveTime)
    {
	    this.timeToMove = moveTime;
		currentTime = 0;
		camTarget = target;
		// Start point of the move, taken from the current position, so a new call interrupts
		// smoothly.
		currentPos = transform.position;
		moving = true;
    }

	public void ZoomCameraTo(float target, float zoomTime)
	{
		this.timeToZoom = zoomTime;
		currentZoomTime = 0;
		zoomTarget = target;
		// Zoom starts from the current size, so a new zoom call continues from wherever the last
		// one stopped.
		currentZoom = Camera.main.orthographicSize;
		zooming = true;
	}

	public void ZoomCameraToNormal(float zoomTime)
	{
		this.timeToZoom = zoomTime;
		currentZoomTime = 0;
		zoomTarget = initialZoom;
		currentZoom = Camera.main.orthographicSize;
		zooming = true;
	}

 
}
