// Stand-in for the Unity engine: scene objects, component lifecycle, messages, destroy, clone, frame loop (internal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static int frame;
        internal static bool inFrame;

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static void Report(Exception e)
        {
            errors.Add(e);
        }

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
                if (!go.destroyed)
                    list.Add(go);
            return list;
        }

        // ---- components and lifecycle ----

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            if (type == typeof(Transform))
                return go.transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Sync(c);
            return c;
        }

        // Brings a behaviour's callbacks in line with its state: Awake at first activation, then
        // OnEnable/OnDisable as "active and enabled" changes; inactive objects lose their coroutines.
        internal static void Sync(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || mb.destroyed || (object)mb.owner == null)
                return;
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake", false, null);
                if (mb.destroyed)
                    return;
                active = mb.owner.activeInHierarchy;
            }
            bool on = active && mb.enabledFlag;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Message(mb, "OnEnable", false, null);
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Message(mb, "OnDisable", false, null);
            }
            if (!active)
                Scheduler.Stop(mb, co => true);
        }

        internal static void SyncTree(GameObject root)
        {
            List<Component> list = new List<Component>();
            foreach (Transform t in root.transform.Subtree())
                list.AddRange(t.gameObject.components);
            foreach (Component c in list)
                Sync(c);
        }

        // ---- messages ----

        // The overloads of the most derived class that declares the name (public or not).
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] cached))
                return cached;
            MethodInfo[] found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                List<MethodInfo> list = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                        list.Add(m);
                if (list.Count > 0)
                {
                    found = list.ToArray();
                    break;
                }
            }
            methodCache[(type, name)] = found;
            return found;
        }

        // The overload that takes the argument (or none); null when the name isn't there or nothing fits.
        internal static MethodInfo PickMethod(Type type, string name, bool hasArg, object arg, out object[] args)
        {
            args = null;
            MethodInfo[] ms = FindMethods(type, name);
            if (hasArg)
            {
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && TryConvert(arg, ps[0].ParameterType, out object v))
                    {
                        args = new object[] { v };
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in ms)
            {
                if (m.GetParameters().Length == 0)
                {
                    args = new object[0];
                    return m;
                }
            }
            if (ms.Length > 0)
                Report(new ArgumentException("Failed to call function " + name + " of class " + type.Name + ": wrong parameters"));
            return null;
        }

        static bool TryConvert(object arg, Type type, out object value)
        {
            value = arg;
            if (arg == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    value = Activator.CreateInstance(type);
                return true;
            }
            if (type.IsInstanceOfType(arg))
                return true;
            try
            {
                if (type.IsEnum)
                {
                    if (arg is string s)
                        value = Enum.Parse(type, s, true);
                    else
                        value = Enum.ToObject(type, arg);
                    return true;
                }
                if (arg is IConvertible && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)))
                {
                    value = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        // Calls a game method as the engine does: an exception is logged (in Host.Errors), not thrown on.
        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return null;
        }

        // One behaviour: true when it has the method; an IEnumerator result is started as a coroutine.
        internal static bool Message(MonoBehaviour mb, string name, bool hasArg, object arg)
        {
            if (FindMethods(mb.GetType(), name).Length == 0)
                return false;
            MethodInfo m = PickMethod(mb.GetType(), name, hasArg, arg, out object[] args);
            if (m == null)
                return true;
            object result = Call(mb, m, args);
            // Any IEnumerator result is started as a coroutine here, even from Awake; Unity won't
            // run an Awake that returns IEnumerator as a coroutine.
            if (result is IEnumerator routine)
                Scheduler.Start(mb, routine);
            return true;
        }

        // Every behaviour of an active object, enabled or not.
        internal static bool SendMessage(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    any |= Message(mb, name, hasArg, arg);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Report(new MissingMethodException("SendMessage " + name + " has no receiver!"));
            return any;
        }

        // ---- finding ----

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        found.Add(c);
            }
            return found;
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        static void Teardown(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Message(mb, "OnDisable", false, null);
                }
                if (mb.awoken)
                    Message(mb, "OnDestroy", false, null);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                Scheduler.Forget(mb);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<Transform> tree = go.transform.Subtree();
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray())
                        Teardown(c);
                if (go.destroyed)
                    return;
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components)
                        Forget(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform)
            {
                Report(new InvalidOperationException("Can't destroy Transform component of '" + obj.name + "'."));
            }
            else if (obj is Component c)
            {
                Teardown(c);
                if (c.destroyed)
                    return;
                Forget(c);
                if ((object)c.owner != null)
                    c.owner.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Marks everything destroyed without callbacks (Host.Reset).
        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                    c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            errors.Clear();
            Scheduler.Clear();
            frame = 0;
            inFrame = false;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The thing you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component oc)
                source = oc.gameObject;
            if ((object)source == null)
                return original.CloneAsset();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);

            clone.name = source.name + "(Clone)";
            Transform ct = clone.transform;
            ct.localScl = source.transform.localScl;
            ct.localPos = place ? position : source.transform.position;
            ct.localRot = place ? rotation : source.transform.rotation;
            clone.activeFlag = source.activeFlag;
            SyncTree(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.activeFlag = parent != null && src.activeFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform st = src.transform, gt = go.transform;
            gt.localPos = st.localPos;
            gt.localRot = st.localRot;
            gt.localScl = st.localScl;
            gt.SetParentRaw(parent);
            map[src] = go;
            map[st] = gt;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, gt, map, pairs);
            return go;
        }

        // Field by field (shallow); references into the cloned hierarchy point to the clone's own.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b)
                ((Behaviour)dst).enabledFlag = b.enabledFlag;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every instance field is copied, private ones included, and only
                    // NonSerialized and delegate fields are skipped; Unity's Instantiate copies
                    // just the fields its serializer keeps, so values in private fields that
                    // aren't serialized reach the clone here but not in Unity.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain class or a dictionary, ends up
            // shared by original and clone; in Unity, a serialized field holding a serializable
            // class gives the clone its own copy.
            return value;
        }

        // ---- the frame ----

        // Something the host does between frames acts as part of a frame: the destroys and level
        // loads it causes happen at its end.
        internal static void HostCall(Action action)
        {
            if (inFrame)
            {
                action();
                return;
            }
            inFrame = true;
            try
            {
                action();
            }
            finally
            {
                inFrame = false;
            }
            ProcessDestroys();
            Application.RunPendingLoads();
        }

        static void StartPass()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    Message(mb, "Start", false, null);
                }
            }
        }

        static void UpdatePass(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.onEnabled || !mb.started)
                    continue;
                MethodInfo[] ms = FindMethods(mb.GetType(), name);
                if (ms.Length == 0)
                    continue;
                Message(mb, name, false, null);
            }
        }

        static void PhysicsStep()
        {
            foreach (Object o in FindAll(typeof(Rigidbody)))
                ((Rigidbody)o).Step(Time.fixedDelta);
        }

        // FixedUpdate (and physics), Update, invokes, coroutines, LateUpdate, end of frame, destroys, loads.
        internal static void Frame()
        {
            if (inFrame)
                throw new InvalidOperationException("A frame is already running.");
            inFrame = true;
            try
            {
                frame++;
                Time.BeginFrame();
                StartPass();
                int steps = 0;
                // The catch-up is capped at 17 fixed steps, and any time still left over is
                // dropped, where Unity limits it through Time.maximumDeltaTime. For example, with
                // fixedDeltaTime 0.02 each frame adds 0.02 times timeScale, so the cap is reached
                // only at a timeScale of 17 or more, or when fixedDeltaTime is a small fraction of
                // the frame step.
                while (Time.fixedDelta > 0f && Time.fixedAccumulator + 1e-9 >= Time.fixedDelta && steps < 17)
                {
                    Time.fixedAccumulator -= Time.fixedDelta;
                    Time.fixedNow += Time.fixedDelta;
                    steps++;
                    Time.inFixedStep = true;
                    try
                    {
                        UpdatePass("FixedUpdate");
                        PhysicsStep();
                        Scheduler.RunFixed();
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }
                if (steps == 17)
                    Time.fixedAccumulator = 0;
                StartPass();
                UpdatePass("Update");
                Scheduler.RunInvokes();
                Scheduler.RunCoroutines();
                UpdatePass("LateUpdate");
                Scheduler.RunEndOfFrame();
                ProcessDestroys();
                Application.RunPendingLoads();
            }
            finally
            {
                inFrame = false;
                Input.touchList.Clear();
                Input.keysDown.Clear();
            }
        }
    }
}
