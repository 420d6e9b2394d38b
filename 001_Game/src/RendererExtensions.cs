using UnityEngine;

public static class RendererExtensions
{
	/// <summary>
	/// Counts how many of the four world corners fall inside the full screen rectangle, from 0 to
	/// 4.
	/// </summary>
	private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
	{
		Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (int i = 0; i < corners.Length; i++) // For each corner in rectTransform
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(corners[i]); // Transform world space position of corner to screen space
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }
    /// <summary>
    /// Is the rectTransform fully visible from the supplied camera?
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }
    /// <summary>
    /// Is the rectTransform at least partially visible from the supplied camera?
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }
}
