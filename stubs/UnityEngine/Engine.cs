// Stand-in for the Unity player loop: object registry, messages, activation, destruction, scenes, Instantiate and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A loaded (or loading) scene.</summary>
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly string Path;
        internal bool IsLoaded;
        internal readonly List<GameObject> Roots = new List<GameObject>();

        internal SceneData(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }

    /// <summary>The host's side of the engine: scene registry, frame loop, log and prefabs.</summary>
    public static class EngineHost
    {
        /// <summary>Every line the engine and the game report: (category, text).</summary>
        public static event Action<string, string> Reported;

        /// <summary>Raised at the end of every frame, for the host to read what changed.</summary>
        public static event Action FrameEnded;

        public static void Report(string category, string text) => Reported?.Invoke(category, text);

        /// <summary>Registers the builder of a scene under its name or path.</summary>
        public static void RegisterScene(string nameOrPath, Action build) => Engine.RegisterScene(nameOrPath, build);

        /// <summary>Puts an asset (a prefab, a ScriptableObject) in the Resources folder under a path.</summary>
        public static void RegisterResource(string path, Object asset) => Resources.Register(path, asset);

        /// <summary>A GameObject that lives in no scene and gets no messages, to be instantiated.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        /// <summary>The scene the player starts with; it loads in the first frame.</summary>
        public static void LoadFirstScene(string nameOrPath) => SceneManager.LoadScene(nameOrPath);

        public static void Step() => Engine.Step();

        /// <summary>The inspector changed a value of an object: OnValidate, as in the editor.</summary>
        public static void Validate(Object target) => Engine.Call(target, "OnValidate");

        /// <summary>The editor's scene view draws once: OnDrawGizmos to every live, active script.</summary>
        public static void DrawGizmos()
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy) Engine.Broadcast(go, "OnDrawGizmos", null);
            }
        }

        /// <summary>Destroys every object and clears the engine, for a fresh run in the same process.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Reported = null;
            FrameEnded = null;
        }

        internal static void RaiseFrameEnded() => FrameEnded?.Invoke();
    }

    internal static class Engine
    {
        private static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static SceneData ActiveScene;
        private static SceneData PersistentScene;
        private static SceneData BuildingScene;
        private static readonly List<(string, LoadSceneMode, int)> PendingLoads = new List<(string, LoadSceneMode, int)>();

        private static readonly List<GameObject> AllObjects = new List<GameObject>();
        private static readonly List<Component> AwokenComponents = new List<Component>();
        private static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        private static int DeferDepth;
        private static readonly List<GameObject> Deferred = new List<GameObject>();
        private static readonly HashSet<GameObject> DeferredSet = new HashSet<GameObject>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<(Object, float)> TimedDestroy = new List<(Object, float)>();
        private static float FixedAccumulator;

        private static readonly Dictionary<(Type, string), MethodInfo> MethodCache = new Dictionary<(Type, string), MethodInfo>();

        // ---------------------------------------------------------------- registry

        internal static void RegisterScene(string nameOrPath, Action build)
        {
            SceneBuilders[nameOrPath] = build;
        }

        internal static void RegisterNew(GameObject go)
        {
            SceneData scene = BuildingScene ?? GetOrCreateActiveScene();
            go.OwnerScene = scene;
            scene.Roots.Add(go);
            AllObjects.Add(go);
            if (DeferDepth > 0)
            {
                Deferred.Add(go);
                DeferredSet.Add(go);
            }
        }

        internal static void RegisterAsset(ScriptableObject asset) => Assets.Add(asset);

        private static SceneData GetOrCreateActiveScene()
        {
            if (ActiveScene == null)
            {
                ActiveScene = new SceneData("Untitled", "") { IsLoaded = true };
                LoadedScenes.Add(ActiveScene);
            }
            return ActiveScene;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in AllObjects.ToArray())
            {
                if (go.IsLive) yield return go;
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject asset in Assets.ToArray())
                {
                    if (!asset.IsDestroyed && type.IsInstanceOfType(asset)) yield return asset;
                }
                yield break;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.Components.ToArray())
                {
                    if (!c.IsDestroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static void Reparent(Transform t, Transform oldParent, Transform newParent)
        {
            GameObject go = t.gameObject;
            SceneData formerScene = t.root.gameObject.OwnerScene;
            if (oldParent == null)
            {
                go.OwnerScene?.Roots.Remove(go);
            }
            if (newParent == null)
            {
                go.OwnerScene = formerScene;
                formerScene?.Roots.Add(go);
            }
        }

        internal static void MarkPersistent(GameObject go)
        {
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.IsPrefab) return;
            if (PersistentScene == null)
            {
                PersistentScene = new SceneData("DontDestroyOnLoad", "") { IsLoaded = true };
            }
            if (go.OwnerScene == PersistentScene) return;
            go.OwnerScene?.Roots.Remove(go);
            go.OwnerScene = PersistentScene;
            PersistentScene.Roots.Add(go);
        }

        // ---------------------------------------------------------------- components and messages

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                if (!(go.transform is RectTransform)) go.ReplaceTransform(new RectTransform());
                return go.transform;
            }
            if (type.IsAbstract)
            {
                Debug.LogError("Cannot add component of abstract type " + type.Name);
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = require.RequiredType;
                if (!needed.IsAbstract && go.GetComponent(needed) == null) AddComponent(go, needed);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.AttachTo(go);
            go.Components.Add(c);
            if (CanReceiveMessages(go))
            {
                Awaken(c);
            }
            return c;
        }

        private static bool CanReceiveMessages(GameObject go) => CanReceiveMessagesIgnoringActive(go) && go.activeInHierarchy;

        /// <summary>Awake (once) and OnEnable for a component whose object is live and active.</summary>
        private static void Awaken(Component c)
        {
            if (c.IsDestroyed) return;
            if (!(c is Behaviour b))
            {
                if (!AwokenComponents.Contains(c)) AwokenComponents.Add(c);
                return;
            }
            if (!b.Awoken)
            {
                b.Awoken = true;
                AwokenComponents.Add(b);
                if (b is MonoBehaviour) Call(b, "Awake");
            }
            if (!b.IsDestroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        private static void Enable(Behaviour b)
        {
            if (!b.enabled || b.EnabledState) return;
            b.EnabledState = true;
            if (b is MonoBehaviour) Call(b, "OnEnable");
        }

        internal static void OnActivationChanged(GameObject go, bool nowActive)
        {
            if (!CanReceiveMessagesIgnoringActive(go)) return;
            List<GameObject> affected = new List<GameObject>();
            CollectActivationSubtree(go, affected);
            foreach (GameObject g in affected)
            {
                foreach (Component c in g.Components.ToArray())
                {
                    if (!g.IsLive || g.activeInHierarchy != nowActive) break;
                    if (nowActive) Awaken(c);
                    else Disable(c);
                }
            }
        }

        private static bool CanReceiveMessagesIgnoringActive(GameObject go) =>
            DeferDepth == 0 && !DeferredSet.Contains(go) && go.IsLive;

        private static void CollectActivationSubtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.Children)
            {
                if (child.gameObject.ActiveSelf) CollectActivationSubtree(child.gameObject, into);
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.EnabledState)
            {
                b.EnabledState = false;
                if (b is MonoBehaviour) Call(b, "OnDisable");
            }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (go == null || !CanReceiveMessages(go) || !b.Awoken) return;
            if (b.enabled) Enable(b);
            else if (b.EnabledState)
            {
                b.EnabledState = false;
                if (b is MonoBehaviour) Call(b, "OnDisable");
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (MethodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            MethodCache[(type, name)] = found;
            return found;
        }

        internal static bool HasMethod(Component c, string name) => FindMethod(c.GetType(), name) != null;

        /// <summary>Sends a message; an exception is logged as Unity does, and the loop goes on.</summary>
        internal static void Call(object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m != null) Invoke(target, m, arg);
        }

        internal static void Invoke(object target, MethodInfo m, object arg)
        {
            object[] actual = m.GetParameters().Length == 0 ? Array.Empty<object>() : new[] { arg };
            try
            {
                object result = m.Invoke(target, actual);
                if (result is IEnumerator routine && target is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator))
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void InvokeByName(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) Debug.LogError("Method " + name + " not found on " + target);
            else Invoke(target, m, value);
        }

        /// <summary>Sends a message to every enabled, started-or-not script of an object (collisions, animation events).</summary>
        internal static void Broadcast(GameObject go, string name, object arg)
        {
            foreach (Component c in go.Components.ToArray())
            {
                // Only scripts whose enabled state is on get the message here, whereas Unity also
                // sends collision and trigger messages to disabled scripts so that they can enable
                // themselves in response.
                if (c is MonoBehaviour mb && mb.EnabledState && !mb.IsDestroyed && HasMethod(mb, name))
                {
                    Call(mb, name, arg);
                }
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                TimedDestroy.Add((obj, Time.time + delay));
                return;
            }
            if (obj.DestroyQueued) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            obj.DestroyQueued = true;
            PendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                CollectSubtree(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.Components.ToArray()) Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.Awoken) Call(mb, "OnDestroy");
                        c.IsDestroyed = true;
                    }
                    g.IsDestroyed = true;
                    AllObjects.Remove(g);
                    DeferredSet.Remove(g);
                }
                Transform parent = go.transform.parent;
                if (parent != null) parent.Children.Remove(go.transform);
                else go.OwnerScene?.Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                Disable(c);
                if (c is MonoBehaviour mb && mb.Awoken) Call(mb, "OnDestroy");
                c.IsDestroyed = true;
                c.gameObject?.Components.Remove(c);
            }
            else
            {
                obj.IsDestroyed = true;
                if (obj is ScriptableObject so) Assets.Remove(so);
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.Children.ToArray()) CollectSubtree(child.gameObject, into);
        }

        private static void ProcessDestroys()
        {
            for (int i = TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (Time.time >= TimedDestroy[i].Item2)
                {
                    Object o = TimedDestroy[i].Item1;
                    TimedDestroy.RemoveAt(i);
                    QueueDestroy(o, 0f);
                }
            }
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        // ---------------------------------------------------------------- deferral (scene loading and Instantiate)

        private static void BeginDeferral() => DeferDepth++;

        private static void EndDeferral()
        {
            DeferDepth--;
            if (DeferDepth > 0) return;
            GameObject[] batch = Deferred.ToArray();
            Deferred.Clear();
            DeferredSet.Clear();
            foreach (GameObject go in batch)
            {
                foreach (Component c in go.Components.ToArray())
                {
                    if (!go.IsLive || !go.activeInHierarchy) break;
                    Awaken(c);
                }
            }
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.IsDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject or a Component can be cloned here, and any other Object, such as a
            // ScriptableObject, fails this cast. Unity's Instantiate also copies
            // ScriptableObjects.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            BeginDeferral();
            try
            {
                clone = CloneHierarchy(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        Serializer.CopyFields(from, (Component)pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                clone.transform.localScale = source.transform.localScale;
                if (parent != null && !worldSpace)
                {
                    clone.transform.SetParent(parent, false);
                    clone.transform.localPosition = source.transform.localPosition;
                    clone.transform.localRotation = source.transform.localRotation;
                }
                else
                {
                    clone.transform.position = position ?? source.transform.position;
                    clone.transform.rotation = rotation ?? source.transform.rotation;
                    if (parent != null) clone.transform.SetParent(parent, true);
                }
            }
            finally
            {
                EndDeferral();
            }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.ActiveSelf = source.ActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            if (source.transform is RectTransform sourceRect)
            {
                RectTransform rect = new RectTransform();
                copy.ReplaceTransform(rect);
                // Of the source RectTransform's layout values, only sizeDelta is carried over
                // here. Unity's Instantiate also copies the anchors, the pivot and the anchored
                // position.
                rect.sizeDelta = sourceRect.sizeDelta;
            }
            map[source.transform] = copy.transform;
            foreach (Component c in source.Components)
            {
                if (c is Transform || c.IsDestroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.AttachTo(copy);
                copy.Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            return copy;
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>A load asked for in one frame happens at the start of the next, as in Unity.</summary>
        internal static void QueueLoad(string nameOrPath, LoadSceneMode mode) => PendingLoads.Add((nameOrPath, mode, Time.frameCount));

        private static string ShortName(string nameOrPath)
        {
            string n = nameOrPath;
            int slash = n.LastIndexOf('/');
            if (slash >= 0) n = n.Substring(slash + 1);
            if (n.EndsWith(".unity", StringComparison.Ordinal)) n = n.Substring(0, n.Length - 6);
            return n;
        }

        private static Action FindBuilder(string nameOrPath)
        {
            if (SceneBuilders.TryGetValue(nameOrPath, out Action build)) return build;
            foreach (KeyValuePair<string, Action> pair in SceneBuilders)
            {
                if (ShortName(pair.Key) == ShortName(nameOrPath)) return pair.Value;
            }
            return null;
        }

        private static void ProcessSceneLoads()
        {
            while (PendingLoads.Count > 0 && PendingLoads[0].Item3 < Time.frameCount)
            {
                (string nameOrPath, LoadSceneMode mode, int _) = PendingLoads[0];
                PendingLoads.RemoveAt(0);
                LoadNow(nameOrPath, mode);
            }
        }

        private static void LoadNow(string nameOrPath, LoadSceneMode mode)
        {
            Action build = FindBuilder(nameOrPath);
            if (build == null)
            {
                Debug.LogError("Scene '" + nameOrPath + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            string shortName = ShortName(nameOrPath);
            EngineHost.Report("scene", "load " + shortName + " (" + mode + ")");
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in LoadedScenes.ToArray())
                {
                    foreach (GameObject root in old.Roots.ToArray()) DestroyNow(root);
                    old.IsLoaded = false;
                    LoadedScenes.Remove(old);
                }
            }
            SceneData scene = new SceneData(shortName, nameOrPath) { IsLoaded = true };
            LoadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || ActiveScene == null || !ActiveScene.IsLoaded)
            {
                ActiveScene = scene;
            }
            BeginDeferral();
            SceneData previousBuilding = BuildingScene;
            BuildingScene = scene;
            try
            {
                build();
                foreach (GameObject root in scene.Roots.ToArray())
                {
                    List<GameObject> all = new List<GameObject>();
                    CollectSubtree(root, all);
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.Components) Serializer.FillNulls(c);
                    }
                }
            }
            finally
            {
                BuildingScene = previousBuilding;
                EndDeferral();
            }
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        // ---------------------------------------------------------------- visible text

        private static readonly OrderedDictionary<Component, string> ChangedTexts = new OrderedDictionary<Component, string>();
        private static readonly Dictionary<Component, string> ShownTexts = new Dictionary<Component, string>();

        internal static void SetText(Component text, ref string field, string value)
        {
            value ??= "";
            if (value == field) return;
            field = value;
            ChangedTexts[text] = value;
        }

        /// <summary>Reports each text the player sees change this frame, with its final value.</summary>
        private static void FlushTexts()
        {
            foreach (KeyValuePair<Component, string> pair in ChangedTexts.ToArray())
            {
                Component c = pair.Key;
                if (c.IsDestroyed || c.gameObject == null)
                {
                    ChangedTexts.Remove(c);
                    continue;
                }
                // A text that is not shown yet (its object inactive, or the text disabled) is reported once it shows.
                if (!c.gameObject.IsLive || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled) continue;
                ChangedTexts.Remove(c);
                if (ShownTexts.TryGetValue(c, out string shown) && shown == pair.Value) continue;
                ShownTexts[c] = pair.Value;
                EngineHost.Report("text", c.name + ": " + pair.Value);
            }
            ShownTexts.Keys.Where(c => c.IsDestroyed).ToList().ForEach(c => ShownTexts.Remove(c));
        }

        // ---------------------------------------------------------------- frame loop

        internal static void Step()
        {
            Time.Frame++;
            if (Time.Frame > 1)
            {
                // Each frame after the first adds Time.FrameStep to game time, scaled by
                // Time.timeScale, instead of the measured length of the frame as Unity does, so
                // frames advance time by a set amount regardless of how long they take.
                Time.FrameTime += Time.FrameStep * Time.timeScale;
                Time.FrameUnscaledTime += Time.FrameStep;
            }
            ProcessSceneLoads();
            RunStarts();

            FixedAccumulator += Time.FrameStep * Time.timeScale;
            while (FixedAccumulator >= Time.fixedDeltaTime - 1E-6f)
            {
                FixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }

            RunStarts();
            RunMessage("Update", true);
            Coroutines.RunUpdatePhase();
            RunMessage("LateUpdate", false);
            ProcessDestroys();
            FlushTexts();
            EngineHost.RaiseFrameEnded();
        }

        private static void FixedStep()
        {
            Time.InFixedStep = true;
            Time.FixedTimeValue += Time.fixedDeltaTime;
            try
            {
                RunMessage("FixedUpdate", false);
                foreach (Component c in AwokenComponents.ToArray())
                {
                    if (IsRunning(c)) c.EngineFixedUpdate();
                }
                Physics.Simulate();
                Coroutines.RunFixedPhase();
            }
            finally
            {
                Time.InFixedStep = false;
            }
        }

        private static bool IsRunning(Component c)
        {
            if (c.IsDestroyed || c.gameObject == null || !c.gameObject.IsLive || !c.gameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        private static void RunStarts()
        {
            foreach (Component c in AwokenComponents.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.Started && mb.EnabledState && IsRunning(mb))
                {
                    mb.Started = true;
                    Call(mb, "Start");
                }
            }
        }

        private static void RunMessage(string message, bool engineUpdate)
        {
            foreach (Component c in AwokenComponents.ToArray())
            {
                if (!IsRunning(c)) continue;
                if (c is MonoBehaviour mb)
                {
                    if (mb.Started && HasMethod(mb, message)) Call(mb, message);
                }
                else if (engineUpdate)
                {
                    c.EngineUpdate();
                }
            }
            AwokenComponents.RemoveAll(c => c.IsDestroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects.ToArray()) DestroyNow(go);
            foreach (ScriptableObject asset in Assets.ToArray()) DestroyNow(asset);
            SceneBuilders.Clear();
            Resources.Clear();
            LoadedScenes.Clear();
            ActiveScene = null;
            PersistentScene = null;
            BuildingScene = null;
            PendingLoads.Clear();
            AllObjects.Clear();
            AwokenComponents.Clear();
            Assets.Clear();
            DeferDepth = 0;
            Deferred.Clear();
            DeferredSet.Clear();
            PendingDestroy.Clear();
            TimedDestroy.Clear();
            FixedAccumulator = 0f;
            Coroutines.Clear();
            ChangedTexts.Clear();
            ShownTexts.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManager.ClearHandlers();
        }
    }
}
