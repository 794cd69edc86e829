// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Object
    {
        private static int NextInstanceId = 1;
        internal readonly int InstanceId = NextInstanceId++;
        internal bool IsDestroyed;
        internal bool DestroyQueued;
        private string ObjectName = "";

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => ObjectName;
        internal virtual void SetObjectName(string value) => ObjectName = value ?? "";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && IsDestroyed;
        }

        public override int GetHashCode() => InstanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Engine.MarkPersistent(go);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Engine.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Instantiate(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindLive(type))
            {
                return o;
            }
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal SceneData OwnerScene;
        internal bool IsPrefabRoot;
        private Transform MyTransform;

        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity raises an error when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            IsPrefabRoot = prefab;
            MyTransform = new Transform();
            MyTransform.AttachTo(this);
            Components.Add(MyTransform);
            if (!prefab) Engine.RegisterNew(this);
        }

        public Transform transform => MyTransform;
        public GameObject gameObject => this;

        internal void ReplaceTransform(Transform replacement)
        {
            int index = Components.IndexOf(MyTransform);
            replacement.CopyFrom(MyTransform);
            Components[index] = replacement;
            MyTransform.IsDestroyed = true;
            MyTransform = replacement;
        }

        /// <summary>The prefab root above this object, or null for a scene object.</summary>
        internal bool IsPrefab => transform.root.gameObject.IsPrefabRoot;

        /// <summary>True for an object of a loaded scene that is not a prefab and not destroyed.</summary>
        internal bool IsLive
        {
            get
            {
                if (IsDestroyed) return false;
                GameObject root = transform.root.gameObject;
                return !root.IsPrefabRoot && root.OwnerScene != null && root.OwnerScene.IsLoaded;
            }
        }

        public Scene scene => new Scene(transform.root.gameObject.OwnerScene);

        public bool activeSelf => ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.ActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            ActiveSelf = value;
            if (wasActive != activeInHierarchy) Engine.OnActivationChanged(this, !wasActive);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.IsDestroyed && Engine.HasMethod(mb, methodName))
                {
                    Engine.Call(mb, methodName, value);
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        internal void CollectComponents<T>(List<T> into)
        {
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && c is T t) into.Add(t);
            }
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        internal void CollectInChildren<T>(List<T> into, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            CollectComponents(into);
            foreach (Transform child in transform.Children)
            {
                child.gameObject.CollectInChildren(into, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Only the object's own name is compared, so a name holding slashes matches just an object
        /// named exactly that, while Unity treats the slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        private GameObject Owner;

        internal void AttachTo(GameObject owner) => Owner = owner;

        public GameObject gameObject => Owner;
        public Transform transform => Owner?.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        internal override string GetObjectName() => Owner != null ? Owner.name : base.GetObjectName();
        internal override void SetObjectName(string value)
        {
            if (Owner != null) Owner.name = value;
            else base.SetObjectName(value);
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>Called by the engine each frame for live, active engine components.</summary>
        internal virtual void EngineUpdate()
        {
        }

        /// <summary>Called by the engine each fixed step for live, active engine components.</summary>
        internal virtual void EngineFixedUpdate()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool EnabledField = true;
        internal bool Awoken;
        internal bool Started;
        internal bool EnabledState;

        public bool enabled
        {
            get => EnabledField;
            set
            {
                if (EnabledField == value) return;
                EnabledField = value;
                if (gameObject != null && gameObject.IsLive) OnEnabledSet();
                Engine.OnEnabledChanged(this);
            }
        }

        /// <summary>For the stand-in's components that report what the player would see change.</summary>
        internal virtual void OnEnabledSet()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = "";
            Engine.RegisterAsset(asset);
            Engine.Call(asset, "Awake");
            Engine.Call(asset, "OnEnable");
            return asset;
        }
    }
}
