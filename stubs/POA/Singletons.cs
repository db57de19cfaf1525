// Stand-in for the maker's SDK singleton accessors (POA.POAUtils): SingletonGO, SyncObject, Singleton.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace POA.POAUtils
{
    /// <summary>The scene's T, else a new GameObject carrying a T; found again after the old one is destroyed.</summary>
    public class SingletonGO<T> where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = UnityEngine.Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }

    /// <summary>Same lookup as SingletonGO (the SDK's name for its ads and cockpit objects).</summary>
    public class SyncObject<T> : SingletonGO<T> where T : MonoBehaviour
    {
    }

    /// <summary>Handlers of a static event, less those whose component was destroyed (as by the engine's Engine.Reset).</summary>
    internal static class LiveHandlers
    {
        public static IEnumerable<T> Of<T>(T handlers) where T : Delegate
        {
            return handlers == null ? Enumerable.Empty<T>() : handlers.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object o) || o != null).Cast<T>();
        }
    }

    /// <summary>One instance of a plain class.</summary>
    public class Singleton<T> where T : class, new()
    {
        static T instance;

        public static T Instance
        {
            get { return instance ??= new T(); }
        }
    }
}
