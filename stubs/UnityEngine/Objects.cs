// Stand-in for the Unity engine: the scene objects (Object, GameObject, Component, Transform,
// MonoBehaviour and the engine components the scripts use). Only the members the scripts and the
// player call; the rules follow shared/PLAN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject can be cloned here: any other Object leaves go null and throws,
        /// whereas Unity also clones a component along with its object. Awake then runs on every
        /// behaviour of the copy, even inactive ones, which Unity puts off until the object is
        /// active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject go = original as GameObject;
            GameObject copy = go.CloneUnder(null);
            copy.name = go.name + "(Clone)";
            copy.AwakeTree();
            return copy as T;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        readonly RectTransform rect;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; Unity gives a new GameObject a plain
            // Transform.
            rect = new RectTransform();
            rect.gameObject = this;
            components.Add(rect);
            roots.Add(this);
        }

        public Transform transform { get { return rect; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (rect.parentTransform == null || rect.parentTransform.gameObject.activeInHierarchy); }
        }

        /// <summary>Finds an active root object of the scene by name.</summary>
        public static GameObject Find(string name)
        {
            // Only root objects are searched; Unity finds an active object of that name anywhere
            // in the hierarchy.
            return roots.Find(g => g.active && g.name == name);
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive && !activeInHierarchy)
            {
                // The engine stops the coroutines of behaviours whose object goes inactive.
                foreach (MonoBehaviour b in Behaviours())
                {
                    b.StopAllCoroutines();
                }
            }
        }

        IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (Component c in components)
            {
                if (c is MonoBehaviour b)
                {
                    yield return b;
                }
            }
            foreach (Transform child in rect.children)
            {
                foreach (MonoBehaviour b in child.gameObject.Behaviours())
                {
                    yield return b;
                }
            }
        }

        /// <summary>
        /// The component of type T on this object. Engine and UI components are added when missing,
        /// since the scene file that would hold them is not written; a script is there only if the
        /// scene added it.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            if (typeof(T).Namespace != null && typeof(T).Namespace.StartsWith("UnityEngine") && !typeof(T).IsAbstract)
            {
                return (T)(object)AddComponent(typeof(T));
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.Register(b);
                // Awake runs at once even on an inactive object, and OnEnable is never called;
                // Unity waits for the object to be active.
                b.Call("Awake");
            }
            return c;
        }

        internal GameObject CloneUnder(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.rect.localPosition = rect.localPosition;
            copy.rect.localScale = rect.localScale;
            copy.rect.localRotation = rect.localRotation;
            copy.transform.SetParent(parent);
            foreach (Component c in components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = c.CopyFor(copy);
                copy.components.Add(cc);
                if (cc is MonoBehaviour b)
                {
                    EngineLoop.Register(b);
                }
            }
            foreach (Transform child in rect.children)
            {
                child.gameObject.CloneUnder(copy.rect);
            }
            return copy;
        }

        internal void AwakeTree()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                b.Call("Awake");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        internal virtual Component CopyFor(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            return c;
        }
    }

    public class Behaviour : Component
    {
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion localRotation = Quaternion.Euler(0f, 0f, 0f);

        public int childCount { get { return children.Count; } }

        /// <summary>World position: the parents' positions added up.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity's world position.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// The child of that name. A missing child is made, so the scene grows as the scripts ask
        /// for it.
        /// </summary>
        public Transform Find(string n)
        {
            // Unity returns null for a missing child instead of making one.
            Transform found = children.Find(t => t.gameObject.name == n);
            if (found == null)
            {
                found = new GameObject(n).transform;
                found.SetParent(this);
            }
            return found;
        }

        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                GameObject.roots.Remove(gameObject);
            }
            // The local position is kept, so the world position moves; Unity's SetParent(parent)
            // keeps the world position by default.
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                GameObject.roots.Add(gameObject);
            }
        }

        /// <summary>Adds the Euler angles to the local rotation.</summary>
        public void Rotate(Vector3 eulers)
        {
            // Adding Euler angles gives Unity's result only for a turn about one axis; Unity's
            // Rotate composes the rotations.
            Vector3 e = localRotation.eulerAngles;
            localRotation = Quaternion.Euler(e.x + eulers.x, e.y + eulers.y, e.z + eulers.z);
        }
    }

    public class RectTransform : Transform
    {
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, whereas Unity clears it when the clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>Nothing is drawn here, so an effect has ended as soon as it starts.</summary>
        public bool isPlaying { get { return false; } }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine waitOn;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Begin((IEnumerator)Call(methodName), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { routine = routine, owner = this, methodName = methodName };
            EngineLoop.coroutines.Add(c);
            EngineLoop.Step(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopWhere(c => c.owner == this && c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopWhere(c => c.owner == this && c.routine == routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopWhere(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Pending { target = this, method = methodName, time = Time.time + time });
        }

        internal object Call(string methodName)
        {
            MethodInfo m = null;
            for (Type t = GetType(); t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return m == null ? null : m.Invoke(this, null);
        }
    }
}
