// Stand-in for the Unity engine: a plain replacement for the objects, components and settings that
// src/ calls, written from those calls and not from Unity's own code. EngineLoop.cs runs the frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool IsDestroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.IsDestroyed;
            bool bIsNull = b is null || b.IsDestroyed;
            if (aIsNull == true || bIsNull == true)
            {
                return aIsNull == bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return original.CopyIntoScene();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.CopyIntoScene();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Takes the object out of the scene at the end of the frame.
        public static void Destroy(Object obj)
        {
            EngineLoop.PendingDestroy.Add(obj);
        }

        internal virtual void DestroyNow()
        {
            IsDestroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        // A template (prefab) is kept out of the running scene with all its children.
        public bool IsTemplate;
        internal List<Component> Components = new List<Component>();
        bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        GameObject(string name, bool withTransform)
        {
            this.name = name;
            EngineLoop.Objects.Add(this);
            if (withTransform == true)
            {
                transform = AddComponent<Transform>();
            }
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (active == false || IsDestroyed == true)
                {
                    return false;
                }
                return transform.parent is null ? IsTemplate == false : transform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; unlike Unity, no OnEnable or OnDisable is sent to the
            // object's behaviours.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag string is accepted, and an unknown one just gives an empty array, whereas
            // Unity throws for a tag not defined in the project. Only objects active in the
            // hierarchy and outside templates are returned.
            return EngineLoop.Objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        // Calls the method on every behaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    EngineLoop.Call(b, methodName, value);
                }
            }
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            foreach (Component c in Components)
            {
                c.DestroyNow();
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.DestroyNow();
            }
        }

        // Copies the object with its children and components; references inside the copy to parts
        // of the original point at the copy's own parts.
        internal GameObject CopyIntoScene()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copies = new List<Component>();
            GameObject root = CopyTree(map, copies);
            foreach (Component c in copies)
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object own))
                        {
                            f.SetValue(c, own);
                        }
                    }
                }
                if (c is Transform copied && copied != root.transform)
                {
                    copied.parent.children.Add(copied);
                }
            }
            root.transform.parent = null;
            root.name = name + "(Clone)";
            return root;
        }

        GameObject CopyTree(Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject copy = new GameObject(name, false);
            copy.tag = tag;
            copy.active = active;
            map[this] = copy;
            foreach (Component c in Components)
            {
                Component own = c.CopyFor(copy);
                copy.Components.Add(own);
                copies.Add(own);
                map[c] = own;
            }
            copy.transform = (Transform)map[transform];
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public static void print(object message)
        {
            // This writes straight to standard output, where Unity's print logs through Debug.Log.
            Console.WriteLine(message);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform is not null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value is not null)
                {
                    value.children.Add(this);
                }
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        // A zero vector has no facing, so it leaves the rotation as it is.
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set
            {
                if (value.magnitude > 1e-5f)
                {
                    rotation = Quaternion.LookRotation(value);
                }
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        }

        internal override Component CopyFor(GameObject owner)
        {
            Transform copy = (Transform)base.CopyFor(owner);
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// The rect sits at 0,0 and takes sizeDelta as its size. In Unity its position follows the
        /// pivot, and its size also depends on the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    // An axis-aligned box of the given size around its object's world position.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class MeshRenderer : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> Floats = new Dictionary<string, float>();
        Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        Dictionary<string, bool> BoolsLastFrame = new Dictionary<string, bool>();
        List<string[]> Events = new List<string[]>();
        List<string> EventsDue = new List<string>();

        public void SetFloat(string name, float value) { Floats[name] = value; }
        public void SetBool(string name, bool value) { Bools[name] = value; }
        public float GetFloat(string name) { return Floats.TryGetValue(name, out float value) ? value : 0; }
        public bool GetBool(string name) { return Bools.TryGetValue(name, out bool value) && value; }

        // Stands in for a clip's AnimationEvent: once the bool parameter turns true, the clip plays
        // for one frame and the function is sent to this object's behaviours at the end of the next
        // frame, whatever the bool is then.
        public void AddAnimationEvent(string parameter, string functionName)
        {
            Events.Add(new string[] { parameter, functionName });
        }

        internal void FireEvents()
        {
            List<string> due = EventsDue;
            EventsDue = Events.FindAll(e => GetBool(e[0]) == true && BoolsLastFrame.GetValueOrDefault(e[0]) == false).ConvertAll(e => e[1]);
            BoolsLastFrame = new Dictionary<string, bool>(Bools);
            foreach (string functionName in due)
            {
                gameObject.SendMessage(functionName);
            }
        }

        internal override Component CopyFor(GameObject owner)
        {
            Animator copy = (Animator)base.CopyFor(owner);
            copy.Floats = new Dictionary<string, float>(Floats);
            copy.Bools = new Dictionary<string, bool>(Bools);
            copy.BoolsLastFrame = new Dictionary<string, bool>();
            copy.EventsDue = new List<string>();
            return copy;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed 1/60 of a second every frame, where Unity reports the measured time of
        /// the last frame. As a result, 60 frames always add exactly 4 stamina at the default 4 per
        /// second.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Application
    {
        /// <summary>
        /// This is always true here, while Unity reports false when the player window lacks focus.
        /// </summary>
        public static bool isFocused { get { return true; } }
    }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, where Unity keeps it in the attribute to show in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
        }
    }
}

// src/ names these namespaces but takes nothing from them.
namespace UnityEngine.UI
{
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.AI
{
}
