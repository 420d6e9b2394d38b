/*
 * Casts a 2D line between two inspector points each frame against the wall and scenario mask, and
 * draws it with a sphere at the hit point. success and point keep the last result for inspection
 * in the editor.
 */
using Game.Combat.Common;
using UnityEngine;

public class LinecastDebugger : MonoBehaviour
{
    public Vector3 from = new Vector3(29.2f, -65.7f, 0);
    public Vector3 to = new Vector3(29.2f, -65.7f, 0);
    public bool success = false;
    public Vector2 point;

    void Update()
    {
        var hit = Physics2D.Linecast(from, to, CombatLayers.WALL_PLUS_SCENARIO_MASK);

        if (hit)
        {
            point = hit.point;
            success = true;
        }
        else
        {
            success = false;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.3f, 0.2f, 0.5f, 1f);
        Gizmos.DrawLine(from, to);

        if (success)
        {
            Gizmos.DrawSphere(point, 0.3f);
        }
    }
}
