/*
 * Lazily created per-type singletons that can all be dropped together.
 */
using System;

namespace GameEngine {

    public class GameEngineSingleton<T> where T : class, new() {
        static T instance;

        public static T Instance
            {
            get
                {
                if(instance == null)
                    {
                    instance = new T();
                    // Each creation registers a reset, so the next Instance after UnloadAll builds
                    // a new object.
                    GameEngineSingleton.unload += () => instance = null;
                    }
                return instance;
                }
            }
    }

    public static class GameEngineSingleton {
        internal static Action unload;

        /// <summary>Drops every singleton, as loading a new scene does.</summary>
        public static void UnloadAll()
            {
            unload?.Invoke();
            // Cleared so earlier resets run only once; later creations register again.
            unload = null;
            }
    }
}
