/*
 * Lazily creates one shared T the first time Instance is read, using Activator. Each closed type,
 * such as Singleton_G<SceneManager_G>, keeps its own separate static instance.
 */
using System;

namespace TELSALIA.Utils
{
    public class Singleton_G<T> where T : new()
    {
        private static T instance;

        private static bool InstantiateCorrectly { get; set; }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    InstantiateCorrectly = true;
                    instance = Activator.CreateInstance<T>();
                }

                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        protected Singleton_G()
        {

        }
    }
}
