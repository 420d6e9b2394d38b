/*
 * A trigger zone that tells the camera where to go when the character named "Rast" enters or
 * leaves it. A horizontal sensor compares x and a vertical one compares y. The side the character
 * is on at that moment picks one of two target transforms. That transform is sent as a
 * "CameraPositionSensor" event, which DependingOnSensorsState turns into a camera move. The four
 * position transforms are also read by the nearest-point searches in CameraManager and
 * DependingOnSensorsState.
 */
using Outriders.Events;
using UnityEngine;
using Event = Outriders.Events.Event;

public class CameraPositionerSensor : MonoBehaviour
{
	public float speed;
	public bool vertical;
	public Transform leftPos;
	public Transform rightPos;

	public Transform upPos;
	public Transform downPos;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!vertical)
		{
			if (other.gameObject.GetComponentInChildren<GameCharacter>() != null)
			{
				if (other.gameObject.GetComponentInChildren<GameCharacter>().GetCharacterName() == "Rast")
				{
					// Strictly greater means an equal x counts as the left side.
					if (other.transform.position.x > gameObject.transform.position.x)
					{
						LaunchSensorEvent(rightPos);
					}
					else
					{
						LaunchSensorEvent(leftPos);
					}
				}
			}
		}
		else
		{
			if (other.gameObject.GetComponentInChildren<GameCharacter>() != null)
			{
				if (other.gameObject.GetComponentInChildren<GameCharacter>().GetCharacterName() == "Rast")
				{
					if (other.transform.position.y > gameObject.transform.position.y)
					{
						LaunchSensorEvent(upPos);
					}
					else
					{
						LaunchSensorEvent(downPos);
					}
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (!vertical)
		{
			if (other.gameObject.GetComponentInChildren<GameCharacter>() != null)
			{
				if (other.gameObject.GetComponentInChildren<GameCharacter>().GetCharacterName() == "Rast")
				{
					// On exit the position is where the character leaves. A character crossing
					// from left to right therefore sends rightPos.
					if (other.transform.position.x > gameObject.transform.position.x)
					{
						LaunchSensorEvent(rightPos);
					}
					else
					{
						LaunchSensorEvent(leftPos);
					}
				}
			}
		}
		else
		{
			if (other.gameObject.GetComponentInChildren<GameCharacter>() != null)
			{
				if (other.gameObject.GetComponentInChildren<GameCharacter>().GetCharacterName() == "Rast")
				{
					if (other.transform.position.y > gameObject.transform.position.y)
					{
						LaunchSensorEvent(upPos);
					}
					else
					{
						LaunchSensorEvent(downPos);
					}
				}
			}
		}
	}

	static void LaunchSensorEvent(Transform positionTo)
	{
		// The event carries the chosen transform as its data, and listeners cast it back with "as
		// Transform".
		Event eventCameraPositionSensor = new Event("CameraPositionSensor", positionTo);
		EventQueue.instance.NotifyEvent(eventCameraPositionSensor);
	}

}
