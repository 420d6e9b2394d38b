/*
 * An editor-creatable asset describing one animation trigger: its TriggerType plus one field per
 * value kind (string, float, int, bool, Vector3) to carry that trigger's payload.
 */
using Game.Combat.Player.AnimationTriggers;
using UnityEngine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    [CreateAssetMenu(fileName = "Attack_Frame_Info", menuName = "ScrapRiders/Combat/Attack Frame Info")]
    public class AttackFrameInfo : ScriptableObject
    {
        public TriggerType type;
        public string stringValue;
        public float floatValue;
        public int intValue;
        public bool boolValue;
        public Vector3 vector3Value;
    }
}
