// Not a Unity API: the small frame loop that plays the engine's part for the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        // 1/64 s: a step that adds up exactly, so timers fall due on the frame they should.
        public const float Frame = 1f / 64;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Func<float, bool>> Tweens = new List<Func<float, bool>>();
        static readonly List<(double due, Object owner, Action act)> timers = new List<(double, Object, Action)>();
        internal static bool Loading;
        static double now;

        internal static List<GameObject> Live() => Objects.Where(g => g.activeInHierarchy).ToList();

        // Runs act after delay seconds, unless its owner is destroyed first.
        internal static void After(float delay, Object owner, Action act) => timers.Add((now + delay, owner, act));

        /// <summary>Builds a scene; Awake runs for every active object once all are made.</summary>
        public static void Load(Action build)
        {
            Loading = true;
            build();
            Loading = false;
            foreach (GameObject g in Objects.ToArray()) g.Wake();
        }

        /// <summary>One frame: Start, Update, due Invokes and delayed Destroys, then tween steps.</summary>
        public static void Step(float dt = Frame)
        {
            Time.deltaTime = dt;
            now += dt;
            var behaviours = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started)
                {
                    b.started = true;
                    b.Message("Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.gameObject.activeInHierarchy) b.Message("Update");
            foreach (var t in timers.Where(t => t.due <= now).ToList())
            {
                timers.Remove(t);
                if (t.owner is null || !t.owner.destroyed) t.act();
            }
            foreach (Func<float, bool> tween in Tweens.ToArray())
                if (tween(dt)) Tweens.Remove(tween);
            Input.keyDown = null;
            Input.touches = new Touch[0];
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Frame); i++) Step();
        }

        /// <summary>Destroys the whole scene and its pending timers and tweens.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Objects.ToArray()) g.Kill();
            timers.Clear();
            Tweens.Clear();
        }
    }
}
