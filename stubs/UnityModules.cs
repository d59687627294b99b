// Stand-in for Unity's scene manager, events and UI, which cannot run here: only the members that
// the game and its player call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        // Not Unity's own: the scene builders that the player registers by name.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;
        static string pending;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => pending = sceneName;

        // At the end of a frame: the old scene's objects go, and the new scene is built and started.
        internal static void Switch() {
            if (pending == null) {
                return;
            }
            foreach (GameObject g in GameObject.all.ToList()) {
                g.Remove();
            }
            active.name = pending;
            pending = null;
            scenes[active.name]();
            Engine.Lifecycle();
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }

    public class Selectable : Component { public bool interactable = true; }

    public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool value;

        // Every change, by a click or by code, calls the listeners; setting the same value does not.
        public bool isOn {
            get => value;
            set {
                if (this.value != value) {
                    this.value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
