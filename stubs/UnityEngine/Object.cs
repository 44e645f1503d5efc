// Stands in for Unity's engine (UnityEngine): objects, components and behaviours, only what this
// project calls. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only a GameObject is copied, and the copy keeps its name. Any other object comes back as
        /// the same instance, whereas Unity copies it as well and names the copy with a "(Clone)"
        /// suffix.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject;
            if (go == null)
                return original;
            GameObject copy = go.Copy(null);
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Destruction happens at once here; Unity defers it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
                go.DestroyTree();
            else if (comp != null && comp.gameObject.components.Remove(comp))
                comp.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true)
        {
        }

        // An asset is not in the scene; its copies are.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
                Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Compares the whole name only, so a name with '/' is not followed as a path as it is in
        /// Unity.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            foreach (Component c in components)
                if (!(c is Transform))
                    copy.components.Add(c.Clone(copy));
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed)
                return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component c in components)
            {
                if (c is MonoBehaviour)
                    ((MonoBehaviour)c).Call("OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
            transform.parent = null;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour)
                ((MonoBehaviour)c).started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent
        {
            get { return parentTransform; }
            // Reparenting keeps localPosition, so the world position changes; Unity's parent
            // setter keeps the world position instead.
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public Transform root { get { return parent == null ? this : parent.root; } }

        /// <summary>
        /// Adds local positions up the chain and ignores rotation and scale, which Unity applies.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // A path of child names such as "a/b"; inactive children are found too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public delegate void ReapplyDrivenProperties(RectTransform driven);
    }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine to its first yield now; the engine resumes it on later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            if (!c.done)
                Engine.coroutines.Add(c);
            return c;
        }

        // Start, Update and OnDestroy are found by name, whatever their access, as the engine does.
        internal void Call(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null)
                return;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class YieldInstruction
    {
        internal virtual bool Ready { get { return true; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        float until;

        public WaitForSeconds(float seconds)
        {
            // Counts real time, unlike Unity's WaitForSeconds, which counts scaled game time.
            until = Time.realtimeSinceStartup + seconds;
        }

        internal override bool Ready { get { return Time.realtimeSinceStartup >= until; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        MonoBehaviour owner;
        IEnumerator routine;
        object waitFor;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Step();
        }

        internal override bool Ready { get { return done; } }

        void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            waitFor = done ? null : routine.Current;
            frame = Engine.frameCount;
        }

        // Resumes on a later frame once what it waits for is ready; true when it has ended.
        internal bool Resume()
        {
            // Only a destroyed owner ends the coroutine; Unity also stops it when the owner's
            // GameObject is deactivated.
            if (owner.destroyed)
                done = true;
            else if (Engine.frameCount > frame && (!(waitFor is YieldInstruction) || ((YieldInstruction)waitFor).Ready))
                Step();
            return done;
        }
    }
}
