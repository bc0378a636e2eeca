// Stand-ins for Unity's UI text (UnityEngine.UI) and Unity Analytics (UnityEngine.Analytics), a
// reporting service: a Text keeps its string; an event is recorded and printed, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string e = customEventName + " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value));
            Events.Add(e);
            Console.WriteLine("analytics: " + e);
        }
    }
}
