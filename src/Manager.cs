using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the one made before, or a new GameObject with a T.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T>, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
