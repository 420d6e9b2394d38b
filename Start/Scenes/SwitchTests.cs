/*
 * Registers the "SwitchTests" scene, whose builder puts an NSwitchTest and its output text on a
 * canvas, makes one button per listed call, and starts keyboard selection on the first button
 * before adding the particle system and its controller.
 */
using SwitchTests;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start.Scenes
{
    /// <summary>
    /// 004's debug scene: a column of buttons, one for each of NSwitchTest's storage calls through
    /// the platform's file and preference handlers (the arrows move, Return presses), and a
    /// BurstController that makes a particle system emit one particle every two seconds.
    /// </summary>
    public static class SwitchTests
    {
        public static void Register()
        {
            EngineLoop.AddScene("SwitchTests", () =>
            {
                var canvas = new GameObject("Canvas");
                canvas.AddComponent<Canvas>();
                var test = canvas.AddComponent<NSwitchTest>();
                test.text = Logo.Child(canvas, "Text").AddComponent<TextMeshProUGUI>();
                UnityAction[] calls =
                {
                    test.CreateText, test.WriteAllText, test.ReadAllText, test.FileExists, test.BinaryWrite, test.BinaryRead,
                    test.CreateDirectoryRecursive, test.BinaryWriteRecursive, test.FileDelete, test.PlayerPrefsSetInt, test.PlayerPrefsGetInt,
                };
                GameObject first = null;
                for (int i = 0; i < calls.Length; i++)
                {
                    // Copying the element into a local gives each listener its own action;
                    // capturing calls[i] would read i after the loop ends, past the array.
                    var call = calls[i];
                    var button = Logo.Child(canvas, call.Method.Name);
                    // Each button sits 120 units below the previous one; for example, the fourth
                    // button (FileExists, i = 3) sits at y = -360.
                    button.AddComponent<RectTransform>().anchoredPosition = new Vector2(0f, -120f * i);
                    // This listener is added first, so the method's name is logged before the call
                    // itself runs.
                    button.AddComponent<Button>().onClick.AddListener(() => System.Console.WriteLine("[Start] pressed " + call.Method.Name));
                    button.GetComponent<Button>().onClick.AddListener(call);
                    // The ?? keeps only the first button, CreateText.
                    first = first ?? button;
                }
                var events = new GameObject("EventSystem");
                // Selecting the first button gives the standalone input module a starting point
                // for arrow and Return input.
                events.AddComponent<EventSystem>().firstSelectedGameObject = first;
                events.AddComponent<StandaloneInputModule>();

                var particles = new GameObject("Particles").AddComponent<ParticleSystem>();
                new GameObject("BurstController").AddComponent<BurstController>().particleSystems = new System.Collections.Generic.List<ParticleSystem> { particles };
            });
        }
    }
}
