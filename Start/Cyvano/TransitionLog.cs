using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start.Cyvano
{
    /// <summary>
    /// Prints what the camera transitions do, read from their own state after each frame: every
    /// transition the Manager runs (each step of a sequence) as it starts, its progress by quarters
    /// and its completion; each scene loaded; and each text the demo shows.
    /// </summary>
    public class TransitionLog : MonoBehaviour
    {
        /// <summary>What the Manager runs, as the engine's inspector would show it.</summary>
        static readonly FieldInfo running = typeof(Manager).GetField("_transitions", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Run each frame before the log reads: where a scene stands in for an inspector edit.</summary>
        public Action everyFrame;

        class Followed
        {
            public int step = -1;
            public int quarter;
            public bool done;
        }

        readonly Dictionary<Transition, Followed> followed = new Dictionary<Transition, Followed>();
        readonly Dictionary<Component, string> texts = new Dictionary<Component, string>();

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += Loaded;
        }

        void OnDestroy() { SceneManager.sceneLoaded -= Loaded; }

        void Loaded(Scene scene, LoadSceneMode mode) { Print("scene " + scene.name + " loaded"); }

        void Update() { everyFrame?.Invoke(); }

        void LateUpdate()
        {
            var manager = FindObjectOfType<Manager>();
            if (manager != null)
                foreach (Transition transition in ((IDictionary)running.GetValue(manager)).Values) Follow(transition);
            foreach (var text in FindObjectsOfType<Text>()) Show(text, text.text);
            foreach (var text in FindObjectsOfType<TextMesh>()) Show(text, text.text);
        }

        void Follow(Transition transition)
        {
            if (!followed.TryGetValue(transition, out var f)) followed[transition] = f = new Followed();
            if (f.done) return;
            if (transition is Sequence sequence)
            {
                if (f.step < 0) Print("sequence of " + sequence.Count + " steps started");
                while (f.step < sequence.CurrentIndex)
                {
                    if (f.step >= 0) Print(Name(sequence.At(f.step)) + " completed");
                    f.step++;
                    f.quarter = 0;
                    if (f.step < sequence.Count) Print(Name(sequence.At(f.step)) + " started" + Length(sequence.At(f.step)));
                }
                if (sequence.Finished) { Print("sequence completed"); f.done = true; }
                else ShowProgress(sequence.Current, f);
                return;
            }
            if (f.step < 0) { Print(Name(transition) + " started" + Length(transition)); f.step = 0; }
            ShowProgress(transition, f);
            if (transition.Progress >= 1f) { Print(Name(transition) + " completed"); f.done = true; }
        }

        /// <summary>Quarters of a drawn transition's progress; intervals, callbacks and scene loads show none.</summary>
        void ShowProgress(Transition t, Followed f)
        {
            if (t is Interval || t is Callback || t is LoadSceneTransition) return;
            int quarter = Mathf.Clamp(Mathf.FloorToInt(t.Progress * 4f), 0, 3);
            for (; f.quarter < quarter; ) Print(Name(t) + " " + ++f.quarter * 25 + "%");
        }

        static string Name(Transition t)
        {
            if (t is LoadSceneTransition load) return t.GetType().Name + " " + load.sceneName;
            return t.GetType().Name + (t.IsBackWard ? " backwards" : string.Empty);
        }

        static string Length(Transition t)
        {
            return t is Callback || t is LoadSceneTransition || t.Duration == 0f ? string.Empty : " (" + t.Duration.ToString(CultureInfo.InvariantCulture) + " s)";
        }

        void Show(Component text, string value)
        {
            if (texts.TryGetValue(text, out var shown) ? shown == value : value.Length == 0) return;
            texts[text] = value;
            Print(text.name + " shows \"" + value + "\"");
        }

        static void Print(string line)
        {
            Console.WriteLine("[" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "] " + line);
        }
    }
}
