/*
 * Scrolls the shared material's main texture horizontally at scrollSpeed while keeping its
 * starting y offset, and restores the saved offset when disabled.
 */
using Rewired;
using UnityEngine;

public class ScrollUvMaterial : MonoBehaviour
{
    public float scrollSpeed;
    private Vector2 savedOffset;

    void Start()
    {
        savedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
    }

    void Update()
    {
        // Repeat wraps x into the range 0 to 1. For example, a speed of 0.25 at 6 seconds gives
        // 1.5, which wraps to 0.5.
        float x = Mathf.Repeat(Time.time * scrollSpeed, 1);
        Vector2 offset = new Vector2(x, savedOffset.y);
        // Writing to sharedMaterial affects every renderer that uses this material.
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    void OnDisable()
    {
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
