/*
 * Shows a localized floating comment over a world point while the player explores freely. The
 * point is re-projected to screen space every frame, and the comment destroys its own GameObject
 * when its display time runs out or the player leaves free movement. OnEnable places the text and
 * sets the timer; Update keeps it in place and checks both end conditions.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommentText : MonoBehaviour
{
    public Transform commentPosition;

    public string commentText;

    public float currentTime;
    public float maxTime;

    private Vector3 screenPos;

    private Text textComponent;

    private void OnEnable()
    {
        currentTime = 0;
        var playerState = SelectorsManager.Player;
        if (!playerState.IsExploring
            || !playerState.ExploreFSM.IsInFreeMoveState)
        {
            return;
        }

        CalculateScreenPos();

        textComponent = this.GetComponentInChildren<Text>();

        textComponent.transform.position = new Vector2(screenPos.x, screenPos.y); ;
        this.GetComponentInChildren<Text>().text = LocalizationManager.GetLocalizedValue(this.gameObject.name);

        // Display time grows with the length of commentText: a 20-character comment lasts 0.07 ×
        // 20 = 1.4 seconds.
        maxTime = 0.07f * commentText.Length;
    }

    void Update()
    {
        currentTime += Time.deltaTime;

        var playerState = SelectorsManager.Player;

        if (playerState.IsExploring
            && playerState.ExploreFSM.IsInFreeMoveState)
        {
            CalculateScreenPos();

            textComponent.transform.position = new Vector2(screenPos.x, screenPos.y); ;
        }

        if (currentTime > maxTime)
        {
            GameObject.Destroy(this.gameObject);
        }
        else if (!playerState.IsExploring
                 || !playerState.ExploreFSM.IsInFreeMoveState)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    private void CalculateScreenPos()
    {
        screenPos = SelectorsManager.MainCamera.WorldToScreenPoint(commentPosition.position);
    }
}
