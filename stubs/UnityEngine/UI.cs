// Stand-in for the game engine's assets, audio, camera and UI components (the engine is not on
// these machines). Nothing is drawn or played; the host reads their state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
    }

    public class Camera : Behaviour
    {
        // The camera on the object tagged "MainCamera".
        public static Camera main
        {
            get { return Engine.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (Action call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        bool on = true;
        public UnityEvent onValueChanged = new UnityEvent();

        // A change runs the actions wired to it, as in the engine.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke();
            }
        }
    }
}
