// Stand-in for Unity's player loop and Time (engine): the frame loop the host and the tests drive, life cycle, coroutines, Invoke, destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        // Called by SceneManager once the old scene's objects are gone, with the new scene's name: the host makes its root objects.
        public static Action<string> SceneSetup;

        // Set by Application.Quit.
        public static bool QuitRequested;

        /// <summary>
        /// Only these messages are ever sent, so a FixedUpdate method is never called here, whereas
        /// Unity calls it on each fixed physics step.
        /// </summary>
        internal enum Message
        {
            Awake,
            OnEnable,
            Start,
            Update,
            LateUpdate,
            OnDisable,
            OnDestroy
        }

        internal class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double at;
            internal float repeatRate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        internal static string pendingScene;
        static bool s_InFrame;
        // While a scene loads, Awake and OnEnable wait until all its objects exist, as in Unity.
        static bool s_Loading;
        static readonly List<Component> s_Deferred = new List<Component>();
        static MonoBehaviour s_Current;
        static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();

        // Makes an object as a scene file would: its components' scene fields filled (DESIGN 5), then Awake and OnEnable.
        public static GameObject CreateSceneObject(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.m_ActiveSelf = false;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type type in components)
            {
                go.AddComponentInternal(type, true);
            }
            go.m_ActiveSelf = true;
            ActiveChanged(go, false);
            return go;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Round(seconds / FrameTime));
        }

        public static void Step()
        {
            if (s_Loading)
            {
                EndPlacing();
            }
            s_InFrame = true;
            try
            {
                // Each step advances by exactly one sixtieth of a second, times timeScale, however
                // long the frame really took; Unity instead measures the real time between frames.
                // So at timeScale 1, sixty steps always add exactly one second to Time.time.
                Time.unscaledDeltaTime = FrameTime;
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.s_Time += Time.deltaTime;
                Time.s_UnscaledTime += FrameTime;
                Time.frameCount++;

                RunStarts();
                RunMessage(Message.Update);
                RunCoroutines(false);
                RunInvokes();
                // Trigger processing comes after Update, coroutines and Invoke here. Unity runs
                // its physics step, with FixedUpdate and the trigger messages, before Update in
                // each frame.
                Physics.StepTriggers();
                UnityEngine.AI.NavMeshAgent.StepAll(Time.deltaTime);
                DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
                RunMessage(Message.LateUpdate);
                RunCoroutines(true);
                ProcessDestroys();
                if (pendingScene != null)
                {
                    string scene = pendingScene;
                    pendingScene = null;
                    SceneManager.DoLoad(scene);
                }
            }
            finally
            {
                s_InFrame = false;
            }
        }

        // Destroys every object and clears the stand-ins' static state.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingScene = null;
            s_Deferred.Clear();
            s_Loading = false;
            QuitRequested = false;
            s_Current = null;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Input.Reset();
            AudioListener.pause = false;
            Application.targetFrameRate = -1;
            QualitySettings.s_Level = QualitySettings.DefaultLevel;
            UnityEngine.AI.NavMeshAgent.agents.Clear();
            Physics.Reset();
            DG.Tweening.DOTween.ResetAll();
            UnityEngine.EventSystems.EventSystem.ResetCurrent();
            Lean.Touch.LeanTouch.Reset();
            Unity.Notifications.Android.AndroidNotificationCenter.Reset();
            I2.Loc.LocalizationManager.Reset();
        }

        // The object whose script is running now: blank roots it asks for live as long as it does.
        internal static GameObject CurrentOwner()
        {
            return Object.IsNull(s_Current) ? null : s_Current.gameObject;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        static MethodInfo GetMessage(Type type, Message message)
        {
            if (!s_Messages.TryGetValue(type, out MethodInfo[] methods))
            {
                string[] names = Enum.GetNames(typeof(Message));
                methods = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    methods[i] = FindMethod(type, names[i]);
                }
                s_Messages[type] = methods;
            }
            return methods[(int)message];
        }

        internal static void Send(MonoBehaviour mb, Message message)
        {
            MethodInfo m = GetMessage(mb.GetType(), message);
            if (m != null)
            {
                Call(mb, m);
            }
        }

        // Runs a script method as Unity would: an exception is logged and the frame goes on; an IEnumerator result runs as a coroutine.
        internal static void Call(MonoBehaviour mb, MethodInfo m)
        {
            MonoBehaviour previous = s_Current;
            s_Current = mb;
            try
            {
                object result = m.Invoke(mb, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            finally
            {
                s_Current = previous;
            }
        }

        // A scene's objects are made first; their Awake and OnEnable run when all exist.
        internal static void LoadScene(Action makeObjects)
        {
            BeginPlacing();
            try
            {
                makeObjects();
            }
            finally
            {
                EndPlacing();
            }
        }

        // Objects placed from now on (as a scene file holds them, with their inspector values) wait for
        // EndPlacing to run their Awake and OnEnable.
        public static void BeginPlacing()
        {
            s_Loading = true;
        }

        public static void EndPlacing()
        {
            s_Loading = false;
            Component[] deferred = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (Component c in deferred)
            {
                if (!c.m_Destroyed && c.gameObject.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
        }

        // Awake once, then OnEnable if enabled (the object is active).
        internal static void Awaken(Component c)
        {
            if (s_Loading)
            {
                if (!s_Deferred.Contains(c))
                {
                    s_Deferred.Add(c);
                }
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour awake)
                {
                    Send(awake, Message.Awake);
                }
            }
            if (c is MonoBehaviour mb && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                Send(mb, Message.OnEnable);
            }
        }

        // After an object's activeSelf or parent changed: runs the activation or deactivation messages where activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.m_Destroyed && go.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (mb.m_Awoken && mb.m_Enabled)
                    {
                        Send(mb, Message.OnDisable);
                    }
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.m_Owner == (object)mb)
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_Awoken && mb.m_Enabled && mb.gameObject.activeInHierarchy)
                    {
                        Send(mb, Message.OnDisable);
                    }
                    if (mb.m_Awoken)
                    {
                        Send(mb, Message.OnDestroy);
                    }
                    StopCoroutines(mb);
                    invokes.RemoveAll(t => t.owner == (object)mb);
                }
                c.m_Destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            MarkDestroyed(go);
            go.transform.m_Parent?.children.Remove(go.transform);
        }

        static void MarkDestroyed(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_Awoken)
                    {
                        Send(mb, Message.OnDestroy);
                    }
                    StopCoroutines(mb);
                    invokes.RemoveAll(t => t.owner == (object)mb);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObject);
            }
            if (go.m_Owned != null)
            {
                foreach (GameObject owned in go.m_Owned.ToArray())
                {
                    DestroyGameObject(owned);
                }
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            objects.RemoveAll(go => go.m_Destroyed);
            behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        // Scene load: every root not kept by DontDestroyOnLoad (blank roots go with their owner).
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_Keep && go.m_Owner == null)
                {
                    DestroyGameObject(go);
                }
            }
            ProcessDestroys();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Started && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.m_Started = true;
                    Send(mb, Message.Start);
                }
            }
        }

        static void RunMessage(Message message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    MethodInfo m = GetMessage(mb.GetType(), message);
                    if (m != null)
                    {
                        Call(mb, m);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.
        static void Advance(Coroutine co)
        {
            MonoBehaviour previous = s_Current;
            s_Current = co.m_Owner;
            try
            {
                while (!co.m_Done)
                {
                    IEnumerator top = co.m_Stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        co.m_Done = true;
                        break;
                    }
                    if (co.m_Done)
                    {
                        break;
                    }
                    if (!moved)
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0)
                        {
                            co.m_Done = true;
                        }
                        continue;
                    }
                    object yielded = top.Current;
                    if (yielded is IEnumerator nested)
                    {
                        co.m_Stack.Push(nested);
                        continue;
                    }
                    Wait(co, yielded);
                    break;
                }
            }
            finally
            {
                s_Current = previous;
            }
        }

        static void Wait(Coroutine co, object yielded)
        {
            co.m_ResumeFrame = Time.frameCount + 1;
            co.m_ResumeTime = double.MinValue;
            co.m_Realtime = false;
            co.m_EndOfFrame = false;
            co.m_WaitFor = null;
            // A yielded value of any other type, null included, only delays the coroutine by one
            // frame. Unity waits on a yielded AsyncOperation until that operation completes.
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.m_ResumeTime = Time.s_Time + w.m_Seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.m_Realtime = true;
                    co.m_ResumeTime = Time.s_UnscaledTime + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.m_EndOfFrame = true;
                    co.m_ResumeFrame = s_InFrame ? Time.frameCount : Time.frameCount + 1;
                    break;
                case Coroutine other:
                    co.m_WaitFor = other;
                    break;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_EndOfFrame)
            {
                return endOfFrame && Time.frameCount >= co.m_ResumeFrame;
            }
            if (endOfFrame || Time.frameCount < co.m_ResumeFrame)
            {
                return false;
            }
            if (co.m_WaitFor != null && !co.m_WaitFor.m_Done)
            {
                return false;
            }
            double now = co.m_Realtime ? Time.s_UnscaledTime : Time.s_Time;
            return now + 1e-5 >= co.m_ResumeTime;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.m_Done);
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                if (!invokes.Contains(timer))
                {
                    continue;
                }
                if (timer.owner.m_Destroyed)
                {
                    invokes.Remove(timer);
                    continue;
                }
                if (!timer.owner.gameObject.activeInHierarchy || Time.s_Time + 1e-5 < timer.at)
                {
                    continue;
                }
                if (timer.repeatRate > 0f)
                {
                    timer.at += timer.repeatRate;
                }
                else
                {
                    invokes.Remove(timer);
                }
                MethodInfo m = FindMethod(timer.owner.GetType(), timer.methodName);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.methodName + " couldn't be called.");
                    continue;
                }
                Call(timer.owner, m);
            }
        }
    }
}
