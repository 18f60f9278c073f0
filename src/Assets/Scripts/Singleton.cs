/*
 * The one active object of a type, found in the loaded scenes on first use.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class Singleton<T> where T : Object
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = Object.FindObjectOfType<T>();
                return instance;
            }
        }
    }
}
