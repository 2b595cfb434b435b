// Stand-in for UnityEngine.SceneManagement (engine; no scene files: the host's EngineLoop.SceneSetup makes a scene's root objects).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name ?? string.Empty; }
        }
    }

    public static class SceneManager
    {
        static Scene s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            EngineLoop.pendingScene = sceneName;
        }

        internal static void DoLoad(string sceneName)
        {
            Scene old = s_Active;
            EngineLoop.DestroySceneObjects();
            if (old.name.Length > 0)
            {
                Raise(sceneUnloaded, old);
            }
            s_Active = new Scene(sceneName);
            EngineLoop.LoadScene(() => EngineLoop.SceneSetup?.Invoke(sceneName));
            Raise(sceneLoaded, s_Active, LoadSceneMode.Single);
            // Objects destroyed while loading (duplicate singletons) are gone before the first frame.
            EngineLoop.ProcessDestroys();
        }

        // Each handler runs; an exception is logged, as Unity does.
        static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        internal static void Reset()
        {
            s_Active = default(Scene);
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
