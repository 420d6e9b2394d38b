/*
 * Applies the inspector offsets to this object's RectTransform once in Start; without a
 * RectTransform it only logs a warning.
 */
using UnityEngine;

public class RectTransformOffsetAtStart : MonoBehaviour
{
    public Vector2 offsetMin;
    public Vector2 offsetMax;

    private void Start()
    {
        RectTransform RT = this.GetComponent<RectTransform>();

        if (!RT) {
            Debug.LogWarning(this.GetType().Name + " in " + name + " needs a RectTransform component");
            return;
        }

        RT.offsetMin = offsetMin;
        RT.offsetMax = offsetMax;
    }
}
