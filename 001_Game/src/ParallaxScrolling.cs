/*
 * Moves background layers in proportion to the camera's movement to create a parallax effect. Each
 * frame, the camera's displacement since the previous frame is multiplied by each layer's
 * variation factors and added to that layer's position. For example, a camera move of 2 in x with
 * variationX 0.5 shifts the layer by 1.
 */
using UnityEngine;

[System.Serializable]
public class ParallaxElement
{
    public string name;
    public GameObject image;
    /// <summary>
    /// Factors applied to the camera's frame delta. At 1 the layer moves with the camera, and at 0
    /// it stays still.
    /// </summary>
    public float variationX;
    public float variationY;
}

public class ParallaxScrolling : MonoBehaviour
{
    public bool enable;
    public Transform gameCamera;
    public ParallaxElement[] parallaxElements;

    private float lastX;
    private float lastY;
    private float deltaX;
    private float deltaY;

    // Use this for initialization
    void Start()
    {
        lastX = gameCamera.position.x;
        lastY = gameCamera.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (enable)
        {
            for (int i = 0; i < parallaxElements.Length; ++i)
            {
                // The same delta for every element. It is worked out inside the loop but does not
                // change within a frame.
                deltaX = gameCamera.transform.position.x - lastX;
                deltaY = gameCamera.transform.position.y - lastY;

                float moveElementX = deltaX * parallaxElements[i].variationX;
                float moveElementY = deltaY * parallaxElements[i].variationY;

                // Assigning a Vector2 to the Vector3 position sets the layer's z to 0.
                parallaxElements[i].image.transform.position = new Vector2(parallaxElements[i].image.transform.position.x + moveElementX, parallaxElements[i].image.transform.position.y + moveElementY);
            }
        }
        // Updated even while disabled, so re-enabling does not apply the whole movement that built
        // up meanwhile.
        lastX = gameCamera.position.x;
        lastY = gameCamera.position.y;
    }
}
