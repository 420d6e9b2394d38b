/*
 * Sets detected from 2D trigger contacts on this object's collider. The other collider is matched
 * by GameObject name, by tag, or by GameCharacter team. On a match, Enter and Stay set detected to
 * !isNegated and Exit sets it to isNegated. Contacts that do not match leave it as it was.
 */
using UnityEngine;

/// <summary>
/// The trigger callbacks below need a Collider2D on this object, and Unity sends them only when one
/// of the two colliders is a trigger.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class SensorColliderDetects : Sensor
{
    public bool isNegated = false;

    /// <summary>
    /// GameCharacterTeam compares idToDetect with characterTeam of a GameCharacter on the other
    /// collider's own GameObject. Colliders without one never match.
    /// </summary>
    public enum DetectMode { GameObjectName, Tag, GameCharacterTeam, }

    public DetectMode detectionMode = DetectMode.GameObjectName;

    public string idToDetect;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (detectionMode == DetectMode.GameObjectName)
        {
            if (other.gameObject.name == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        } else if  (detectionMode == DetectMode.Tag)
        {
            // The tag is compared as a plain string, so an idToDetect that is not a tag in use
            // simply never matches.
            if (other.tag == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        } else if (detectionMode == DetectMode.GameCharacterTeam)
        {
            if (other.GetComponent<GameCharacter>() != null && other.GetComponent<GameCharacter>().characterTeam == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        }
    }

    /// <summary>
    /// Stay re-applies the match on each physics step, so detected is set again while a matching
    /// object stays inside, even after it was cleared.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (detectionMode == DetectMode.GameObjectName)
        {
            if (other.gameObject.name == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        }
        else if (detectionMode == DetectMode.Tag)
        {
            if (other.tag == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        }
        else if (detectionMode == DetectMode.GameCharacterTeam)
        {
            if (other.GetComponent<GameCharacter>() != null && other.GetComponent<GameCharacter>().characterTeam == idToDetect)
            {
                if (!isNegated)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                }
            }
        }
    }

    /// <summary>
    /// With two matching objects inside, the first one leaving clears detected until the next Stay
    /// from the other sets it again. With isNegated set, the same happens with the values swapped.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (detectionMode == DetectMode.GameObjectName)
        {
            if (other.gameObject.name == idToDetect)
            {
                if (!isNegated)
                {
                    detected = false;
                }
                else
                {
                    detected = true;
                }
            }
        }
        else if (detectionMode == DetectMode.Tag)
        {
            if (other.tag == idToDetect)
            {
                if (!isNegated)
                {
                    detected = false;
                }
                else
                {
                    detected = true;
                }
            }
        }
        else if (detectionMode == DetectMode.GameCharacterTeam)
        {
            if (other.GetComponent<GameCharacter>() != null && other.GetComponent<GameCharacter>().characterTeam == idToDetect)
            {
                if (!isNegated)
                {
                    detected = false;
                }
                else
                {
                    detected = true;
                }
            }
        }
    }
}
