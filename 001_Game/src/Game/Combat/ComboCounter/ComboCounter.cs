/*
 * Shows a melee combo counter driven by events on the global EventQueue. A melee NPC hit adds its
 * damage and enters HitRecentlyDelivered, which counts the hit. After a second without a new hit,
 * DecreasingBar drains the bar and ComboFinished flashes the count. Summary then shows a rating
 * and the total damage for two seconds before Disabled hides everything. A player hit during a
 * running combo goes to Break, which also reaches Summary after one second. All states share one
 * Components object holding the UI references and the running totals, and Update ticks the
 * InlineFsm.
 */
using DG.Tweening;
using Game.Scripts.Components.TextMeshPro;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Combat.ComboCounter {
    public class ComboCounter : MonoBehaviour {
        private TMPro.TextMeshProUGUI _text;
        private Sprite _timeBar;
        private InlineFsm _fsm;
        /// <summary>
        /// Shared by reference among all states, which read and reset its totals.
        /// </summary>
        private Components _components;

        private void Awake() {
            Transform canvasTr = transform.Find("Canvas/Components");
            Transform textTr = canvasTr.Find("Text");
            Transform barTr = canvasTr.Find("Bar");
            Transform summaryTr = canvasTr.Find("Summary");

            _components = new Components {
                Container = canvasTr.GetComponent<RectTransform>(),
                Text = textTr.GetComponent<MultiTextSetter>(),
                Bar = barTr.GetComponent<Image>(),
                BarLight = canvasTr.Find("Light").GetComponent<Image>(),
                SummaryLevel = summaryTr.Find("Level").GetComponent<MultiTextSetter>(),
                SummaryDamage = summaryTr.Find("Damage").GetComponent<MultiTextSetter>(),
                Break = canvasTr.Find("Break").GetComponent<MultiTextSetter>()
            };
            
            // Each state registers under its StateName constant, and every transition uses those
            // constants.
            _fsm = new InlineFsm();
            _fsm.AddState(new Disabled(_components));
            _fsm.AddState(new HitRecentlyDelivered(_components));
            _fsm.AddState(new Break(_components));
            _fsm.AddState(new DecreasingBar(_components));
            _fsm.AddState(new ComboFinished(_components));
            _fsm.AddState(new Summary(_components));
        }

        private void Start() {
            EventQueue.instance.AddListener("Npc_Received_Hit", OnEnemyHit, false);
            EventQueue.instance.AddListener("Player_Received_Hit", OnPlayerReceivedHit, false);
            
            // Starts hidden, with both totals at zero.
            _fsm.SetCurrentState(Disabled.StateName, false);
        }
        
        private void Update() {
            _fsm.Update();
        }

        private void OnDestroy() {
            EventQueue.instance.RemoveListener("Npc_Received_Hit", OnEnemyHit);
            EventQueue.instance.RemoveListener("Player_Received_Hit", OnPlayerReceivedHit);
        }
        
        private void OnEnemyHit(Outriders.Events.Event receivedEvent) {
            Events.NpcHit hit = receivedEvent.data as Events.NpcHit;
            // Ignores events without NpcHit data and any hit that is not melee, so bullet hits
            // never add to a combo.
            if (hit == null || !IsAllowedType(hit.type)) 
                return; 
            
            // Damage is added before the transition, so it is kept even when the hit arrives in
            // Disabled or Summary, whose OnEnter resets have already run.
            _components.DamageCount += hit.Damage;
            // This is the only transition that passes true; the OnEnter of HitRecentlyDelivered is
            // where HitCount is incremented.
            _fsm.SetCurrentState(HitRecentlyDelivered.StateName, true);
        }
        
        private void OnPlayerReceivedHit(Outriders.Events.Event receivedEvent) {
            // Breaks only a combo that is on screen: Disabled is left alone and Break is not
            // restarted.
            if (_fsm.CurrentState?.Name != Disabled.StateName && _fsm.CurrentState?.Name != ComboCounter.Break.StateName)
                _fsm.SetCurrentState(ComboCounter.Break.StateName, false);
        }
        
        private static bool IsAllowedType(HitDescriptor.Type type) {
            return type == HitDescriptor.Type.MELEE;
        }

        /// <summary>
        /// HitCount counts melee hits and DamageCount sums their damage; Disabled and Summary reset
        /// both.
        /// </summary>
        private class Components {
            public MultiTextSetter Text;
            public MultiTextSetter SummaryLevel;
            public MultiTextSetter SummaryDamage;
            public MultiTextSetter Break;
            public RectTransform Container;

            public Image Bar;
            public Image BarLight;
            public int HitCount;
            public int DamageCount;
        }

        private class Disabled : InlineFsm.State {
            public const string StateName = "Disabled";

            public Disabled(Components components) {
                Name = StateName;
                OnEnter = _ => {
                    components.HitCount = 0;
                    components.DamageCount = 0;
                    components.Bar.gameObject.SetActive(false);
                    components.BarLight.gameObject.SetActive(false);
                    components.Text.gameObject.SetActive(false);
                    // The summary group is hidden through its parent, the Summary object that
                    // holds the level and damage texts.
                    components.SummaryDamage.transform.parent.gameObject.SetActive(false);
                    components.Break.gameObject.SetActive(false);
                };
            }
        }
        
        private class Break : InlineFsm.State {
            public const string StateName = "Break";

            public Break(Components components) {
                Name = StateName;
                OnEnter = _ => {
                    components.Bar.gameObject.SetActive(false);
                    components.BarLight.gameObject.SetActive(false);
                    components.Text.gameObject.SetActive(false);
                    components.SummaryDamage.transform.parent.gameObject.SetActive(false);
                    components.Break.gameObject.SetActive(true);
                };
                
                OnUpdate = fsm => {
                    // Even a broken combo reaches Summary, so the damage dealt so far is still
                    // shown.
                    if (TimeSinceStarted < 1f)
                        return;

                    fsm.SetCurrentState(Summary.StateName, false);
                };
                
                OnExit = _ => {
                    components.Break.gameObject.SetActive(false);
                };
            }
        }
        
        private class HitRecentlyDelivered : InlineFsm.State {
            public const string StateName = "HitRecentlyDelivered ";

            public HitRecentlyDelivered(Components components) {
                Name = StateName;
                OnEnter = _ => {
                    
                    // Each entry counts one hit and shows it as x followed by the count, for
                    // example x3.
                    components.HitCount++;
                    components.Text.SetText("x" + components.HitCount);
                    components.Text.gameObject.SetActive(true);
                    components.Bar.gameObject.SetActive(false);
                    components.BarLight.gameObject.SetActive(false);

                    // Resetting the scale first stops a new shake from starting at an already
                    // shaken scale.
                    components.Container.localScale = Vector3.one;
                    components.Container.DOShakeScale(0.1f, 0.5f);
                };

                OnUpdate = fsm => {
                    // After more than a second in this state, the counter moves on to draining the
                    // bar.
                    if (TimeSinceStarted > 1f) {
                        fsm.SetCurrentState(DecreasingBar.StateName, false);
                    }
                };
                
                OnExit = _ => {
                    // Stops the shake tween on leaving.
                    components.Container.DOKill();
                };
            }
        }
        
        private class DecreasingBar : InlineFsm.State {
            public const string StateName = "DecreasingBar";

            private const float MaxWidth = 1f;
            private readonly Components _components;
            
            public DecreasingBar(Components components) {
                Name = StateName;
                _components = components;
                
                OnEnter = _ => {
                    // Each drain starts from a full bar.
                    RestoreBarSize();
                    _components.Bar.gameObject.SetActive(true);
                    components.BarLight.gameObject.SetActive(true);
                };

                OnUpdate = fsm => {
                    var fillAmount = _components.Bar.fillAmount;
                    // Drains 0.5 per second, so a full bar empties in about 2 seconds. A melee hit
                    // before then goes back to HitRecentlyDelivered.
                    fillAmount -= Time.deltaTime * 0.5f;
                    SetBarSize(fillAmount);

                    if (fillAmount <= 0f) {
                        fsm.SetCurrentState(ComboFinished.StateName, false);
                    }
                };

                OnExit = _ => {
                    // Leaves the bar full. Every state that can follow this one hides the bar
                    // again in its own OnEnter.
                    RestoreBarSize();
                    components.Bar.gameObject.SetActive(true);
                };
            }
            
            private void RestoreBarSize() {
                _components.Bar.fillAmount = MaxWidth;
                SetLightPos();
            }
            
            private void SetBarSize(float size) {
                // Clamping to 0–1 keeps the fill from going negative when a long frame overshoots.
                float clampedSize = Mathf.Clamp(size, 0.0f, MaxWidth);
                _components.Bar.fillAmount = clampedSize;
                SetLightPos();
            }

            private void SetLightPos() {
                // The light's x is the filled width minus half the width of the bar sprite's
                // bounds. For example, a bar 200 wide at fill 0.5 gives 100 minus that half width.
                float barWidth = _components.Bar.GetComponent<RectTransform>().sizeDelta.x * _components.Bar.fillAmount;
                var light = _components.BarLight.GetComponent<RectTransform>();
                
                var lightPos = light.localPosition;
                lightPos.x = barWidth - _components.Bar.sprite.bounds.size.x * 0.5f;
                light.localPosition = lightPos;
            }
        }

        private class ComboFinished : InlineFsm.State {
            public const string StateName = "ComboFinished ";
            private DG.Tweening.Sequence _sequence;

            public ComboFinished(Components components) {
                Name = StateName;
                OnEnter = fsm => {
                    // Kills any sequence left from a previous entry before building a new one.
                    if(_sequence != null) {
                        _sequence.Kill();
                        _sequence = null;
                    }
                    components.Bar.gameObject.SetActive(false);
                    components.BarLight.gameObject.SetActive(false);

                    // Each cycle shows the text, waits 0.05 s and hides it, repeated over 10 yoyo
                    // loops. OnComplete then moves to Summary.
                    _sequence = DG.Tweening.DOTween.Sequence()
                        .AppendCallback(() => components.Text.gameObject.SetActive(true))
                        .AppendInterval(0.05f)
                        .AppendCallback(() => components.Text.gameObject.SetActive(false))
                        .SetEase(Ease.Flash)
                        .SetLoops(10, LoopType.Yoyo)
                        .OnComplete(() => {
                            fsm.SetCurrentState(Summary.StateName, false);
                        });
                };
                OnExit = _ => {
                    components.Text.DOKill();
                    // DOTween's Kill does not fire OnComplete by default, so a hit or break that
                    // interrupts the flashing decides the next state itself.
                    _sequence?.Kill();
                };
            }
        }

        private class Summary : InlineFsm.State {
            /// <summary>
            /// The state is registered under the name Resume; transitions use this constant, not
            /// the class name.
            /// </summary>
            public const string StateName = "Resume";

            public Summary(Components components) {
                Name = StateName;
                OnEnter = _ => {
                    components.Text.gameObject.SetActive(false);
                    components.Bar.gameObject.SetActive(false);
                    components.BarLight.gameObject.SetActive(false);

                    // A total of 23 or less rates combo_counter_good, and 24 or more rates
                    // combo_counter_awesome.
                    string levelText = (components.DamageCount < 24) ? "combo_counter_good" : "combo_counter_awesome";
                    components.SummaryLevel.SetText(LocalizationManager.GetLocalizedValue(levelText));
                    
                    string damageText = LocalizationManager.GetLocalizedValue("combo_counter_damage_label");
                    components.SummaryDamage.SetText($"{damageText} {components.DamageCount}!!");
                    components.SummaryDamage.transform.parent.gameObject.SetActive(true);

                    // The totals are cleared while the summary is still on screen, so a new combo
                    // starts from zero.
                    components.HitCount = 0;
                    components.DamageCount = 0;
                };

                OnUpdate = fsm => {
                    // After two seconds the counter returns to Disabled.
                    if (TimeSinceStarted < 2f)
                        return;
                    
                    fsm.SetCurrentState(Disabled.StateName, false);
                };
                
                OnExit = _ => {
                    var parent = components.Bar.transform.parent;
                    // Summary under the bar's parent is the same group that Disabled hides through
                    // the parent of SummaryDamage.
                    parent.Find("Summary").gameObject.SetActive(false);
                };
            }
        }
    }
}
