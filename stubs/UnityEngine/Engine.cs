// Stands in for Unity's player loop: the host registers scenes, steps frames and sends input events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static string sceneName = "";
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        static int loadFrame;

        public static bool quitRequested;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            loadFrame = frameCount;
            return op;
        }

        // One frame: scenes asked for on an earlier frame, Start then Update of live behaviours,
        // then coroutines.
        public static void Step()
        {
            frameCount++;
            Time.Tick();
            if (loads.Count > 0 && frameCount > loadFrame)
            {
                var load = loads[0];
                loads.RemoveAt(0);
                foreach (GameObject go in objects.ToArray())
                    if (!go.transform.root.gameObject.keep)
                        go.DestroyTree();
                sceneName = load.Key;
                Action build;
                if (scenes.TryGetValue(load.Key, out build))
                    build();
                load.Value.isDone = true;
            }
            // Only Start, Update and OnDestroy are ever called here. Awake, OnEnable, OnDisable
            // and LateUpdate, which Unity sends, never run.
            foreach (MonoBehaviour b in Live())
                if (!b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (MonoBehaviour b in Live())
                if (b.started)
                    b.Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Resume())
                    coroutines.Remove(c);
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();
        }

        // The host's input: the object's EventTrigger entries of that type, and OnEndDrag for EndDrag.
        public static void SendEvent(GameObject go, EventTriggerType type)
        {
            PointerEventData data = new PointerEventData();
            foreach (EventTrigger trigger in go.components.OfType<EventTrigger>().ToList())
                foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
                    if (entry.eventID == type)
                        entry.callback.Invoke(data);
            if (type == EventTriggerType.EndDrag)
                foreach (IEndDragHandler handler in go.components.OfType<IEndDragHandler>().ToList())
                    handler.OnEndDrag(data);
        }
    }
}
