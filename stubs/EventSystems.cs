// Stand-in for the Unity engine's pointer events (UnityEngine.EventSystems), not Unity itself. A scene binds handlers
// to an object's events ("click", "enter", "exit", "down", "up", "change"), as an EventTrigger or a Button's onClick
// would; Instantiate points the bindings of a prefab at the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : Component
    {
        List<string> events = new List<string>();
        List<Object> targets = new List<Object>();
        List<Action<Object>> calls = new List<Action<Object>>();

        public void Add<T>(string eventName, T target, Action<T> call) where T : Object
        {
            events.Add(eventName);
            targets.Add(target);
            calls.Add(o => call((T)o));
        }

        public void Fire(string eventName)
        {
            for (int i = 0; i < events.Count; i++) if (events[i] == eventName) calls[i](targets[i]);
        }
    }

    public static class EventSystem
    {
        // A pointer reaches an object active in the hierarchy whose Image, if any, is a raycast target, whose Button, if
        // any, is interactable, and that no raycast target as large as the screen is drawn over.
        public static bool Reaches(GameObject target)
        {
            Image image = target.GetComponent<Image>();
            Button button = target.GetComponent<Button>();
            if (!target.activeInHierarchy || (image != null && !image.raycastTarget) || (button != null && !button.interactable)) return false;
            return !SceneManager.Objects().SkipWhile(o => o != target).Skip(1).Any(o => o.activeInHierarchy
                && o.GetComponent<Image>() is Image cover && cover.raycastTarget
                && ((RectTransform)o.transform).sizeDelta.x >= Screen.width && ((RectTransform)o.transform).sizeDelta.y >= Screen.height);
        }

        // Delivers a pointer event as the engine would; false when the pointer does not reach the object.
        public static bool Send(GameObject target, string eventName)
        {
            Engine.StartPending();
            if (!Reaches(target)) return false;
            target.GetComponent<EventTrigger>()?.Fire(eventName);
            Engine.StartPending();
            return true;
        }
    }
}
