using UnityEngine;
using CYVANO.FancyCameraTransitions;

// Framed transition example
public class Example6 : MonoBehaviour
{
    /// <summary>
    /// Image drawn by the framed transition; required by FCT.FramedTransition.
    /// </summary>
    public Texture2D framedTexture;

    void Start()
    {
        // OnComplete is registered before Append, showing that the callback is tied to the
        // sequence, not the order of calls; the effect starts after a one-second wait and runs for
        // three seconds.
        FCT.Sequence().AppendInterval(1f).OnComplete(OnFinish).Append(
                            FCT.FramedTransition(4, 3, 3.8f, framedTexture, null, Color.white), 3f).Play();
    }

    /// <summary>
    /// Called when the sequence has finished.
    /// </summary>
    static void OnFinish()
    {
        Debug.Log("FRAMED TRANSITION FINISHED!");
    }
}
