// Stand-in for Unity's UI (UnityEngine.UI.dll) and events: a Text that holds its string and a
// Button whose onClick calls its listeners. Layout, drawing, fonts and pointer events are left out.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = "";
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        // For the host: wires a call, as a scene wires a button.
        public void AddListener(Action call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners)
                call();
        }
    }
}
