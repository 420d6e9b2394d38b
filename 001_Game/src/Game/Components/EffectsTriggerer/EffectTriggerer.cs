/*
 * Spawns pooled visual effects for character step, dodge and land events taken from the shared
 * event queue. Each handler checks the payload type, then passes its point and facing direction to
 * SpawnEffect. SpawnEffect probes the colliders under that point to choose the effect family: the
 * scenario's base type by default, or "Liquid" when a collider tagged Floor_liquid is found. Pools
 * are looked up under this object's children as EventName/Type/Effects, and one is picked at
 * random. The spawned object is mirrored by facing direction, then scaled and tinted from a
 * parameter bundle taken from the floor or the scenario.
 */
using System;
using Assets.Game.Scenario.Scripts;
using EZObjectPools;
using UnityEngine;
using Game.Events;
using Game.Scripts.Components.EffectTriggerer;
using Outriders.Events;
using Event = Outriders.Events.Event;

namespace Game.Components.EffectsTriggerer
{
    /// <summary>
    /// Class used to spawn effects, with an obligated emiter GameObject
    /// Spawning is triggered from events
    /// </summary>
    public class EffectTriggerer : MonoBehaviour
    {
        private void Start()
        {
            EventQueue.instance.AddListener("Character_Step", OnStep);
            EventQueue.instance.AddListener("Character_Dodge", OnDodge);
            EventQueue.instance.AddListener("Character_Land", OnLand);
        }

        private void OnStep(Event selectionEvent)
        {
            var eventData = selectionEvent.data as Step;
            // Events whose data is not a Step are ignored; the same check guards dodge and land.
            if (eventData == null) return;
            
            SpawnEffect("Character_Step", eventData.Point, eventData.FacingDir);
        }
        
        private void OnDodge(Event selectionEvent)
        {
            var eventData = selectionEvent.data as Dodge;
            if (eventData == null) return;
            
            SpawnEffect("Character_Dodge", eventData.Point, eventData.FacingDir);
        }
        
        private void OnLand(Event selectionEvent)
        {
            var eventData = selectionEvent.data as Land;
            if (eventData == null) return;
            
            SpawnEffect("Character_Land", eventData.Point, eventData.FacingDir);
        }

        private void SpawnEffect(string effectName, Vector2 point, int facingDir)
        {
            // A zero direction makes this a circle overlap at the point. At most 10 hits fit in
            // the shared buffer.
            var hitCounts = Physics2D.CircleCastNonAlloc(point, 0.1f, Vector2.zero, _hits);
            ScenarioSettings.Values scenarioSettings = SelectorsManager.ScenarioSettings;
            var baseEffect = scenarioSettings.baseType;
            
            GameObject floorGo = null;
            // Walking backwards leaves floorGo at the first hit unless a liquid collider stops the
            // loop earlier. With hits A, B (liquid) and C, the loop sees C, then B, and stops with
            // floorGo = B.
            for (int i = hitCounts - 1; i >= 0; i--)
            {
                RaycastHit2D hit = _hits[i];
                
                floorGo = hit.collider.gameObject;
                if (hit.collider.CompareTag("Floor_liquid"))
                {
                    baseEffect = "Liquid";
                    break;
                }
            }

            // Take it from the scenario by default
            var parameter = floorGo != null ? floorGo.GetComponent<SpawnParameters>() : null;
            // A floor object without SpawnParameters falls back to the scenario's bundle.
            var paramsBundle = parameter ? parameter.Parameters : scenarioSettings.scenarioSpawnParameters;

            if (baseEffect == "Liquid")
            {
                // Liquid ripples always come from Character_Step/Liquid, whatever the event. They
                // are added on top of the regular effect below.
                SpawnAdditionalLiquidEffects(point, facingDir, paramsBundle);
            }
            
            // "None" suppresses the main effect, but only after any liquid ripple has spawned.
            if (baseEffect == "None")
            {
                return;
            }

            SpawnEffectByType(effectName, baseEffect, point, facingDir, paramsBundle);
        }

        private void SpawnAdditionalLiquidEffects(Vector2 point, int facingDir, ParameterBundle parameterBundle)
        {
            var liquidTr = transform.Find("Character_Step/Liquid");
            if (!liquidTr) return;
            
            var pool = GetRandomPool(liquidTr, "Ripple");
            if (!pool) return;
            
            TriggerEffect(pool, point, facingDir, parameterBundle);
        }

        private void SpawnEffectByType(string eventName, string type, Vector2 point, int facingDir, ParameterBundle paramsBundle)
        {
            var effectsBase = transform.Find(eventName + "/" + type);
            if (!effectsBase) return; 
                
            var pool = GetRandomPool(effectsBase, "Effects");
            if (!pool) return; 
            
            TriggerEffect(pool, point, facingDir, paramsBundle);
        }

        private static EZObjectPool GetRandomPool(Transform tr, string containerName = "Effects")
        {
            var difference = tr.Find(containerName);
            if (difference.childCount == 0) return null;
            
            // The int overload excludes the upper bound, so any child index from 0 to childCount -
            // 1 can be chosen.
            var random = UnityEngine.Random.Range(0, difference.childCount);
            return difference.GetChild(random).GetComponent<EZObjectPool>();
        }

        private static void TriggerEffect(EZObjectPool pool, Vector3 position, int facingDir, ParameterBundle paramsBundle)
        {
            pool.TryGetNextObject(position, Quaternion.identity, out var go);
            if (!go) return;

            var localScale = pool.Template.transform.localScale;
            // Facing 1 gives a negative x (mirrored) and facing -1 a positive x. The magnitude
            // comes from the pool template's scale, not the reused object's current scale.
            localScale.x = Mathf.Abs(localScale.x) * -facingDir;
            go.transform.localScale = localScale * paramsBundle.Scale;

            var renderer = go.GetComponent<SpriteRenderer>();
            if (renderer)
            {
                renderer.color = paramsBundle.Color;
            }
            var sprite = go.GetComponent<tk2dSprite>();
            if (sprite)
            {
                sprite.color = paramsBundle.Color;
            }
        }


        private static readonly RaycastHit2D[] _hits = new RaycastHit2D[10];
    }
}
