using UnityEngine;

namespace PELRAVAN
{
    /// <summary>
    /// Instance is the scene's live object of T, else a new object made to hold one; after a scene
    /// reload the destroyed object compares to null, so the new scene's object is found.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
