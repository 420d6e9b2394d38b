/*
 * Scales an object according to its y position, on every frame and in edit mode. y at y_max gives
 * min_scale, y at y_min gives max_scale, linearly between. With y_max 10 and y_min 0, y 5 gives
 * 1.0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ZIndexScaler : MonoBehaviour
{
    public float min_scale = .9f, max_scale = 1.1f;
    private float localScaleX = 1f;
    private float localScaleY = 1f;
    public float y_max;
    public float y_min;

    void Start()
    {
        ReScale();
    }

    // Update is called once per frame
    void Update()
    {
        ReScale();
    }

    void ReScale()
    {
        localScaleX = Map(transform.position.y, y_max, y_min, min_scale, max_scale);
        localScaleY = Map(transform.position.y, y_max, y_min, min_scale, max_scale);
        transform.localScale = new Vector3(localScaleX, localScaleY, 1f);
    }

    float Map(float x, float in_min, float in_max, float out_min, float out_max)
    {
        // Unclamped linear map: with the fields above, y 15 gives (5·0.2)/(-10)+0.9 = 0.8. Equal
        // in_min and in_max make the divisor zero, giving an infinite or NaN scale.
        float holeDistance = (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;


        return holeDistance;
    }
}
