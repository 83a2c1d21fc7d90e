/*
 * Gives each MonoBehaviour subclass one shared instance that is found lazily. The first read of
 * instance searches the scene and calls Init on what it finds, and destroying that object or
 * quitting clears the cached reference.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T m_Instance = null;

    private static bool isApplicationQuit = false;

    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                // After the application quits, this returns null instead of searching again.
                if (isApplicationQuit)
                    return null;

                m_Instance = FindObjectOfType(typeof(T)) as T;
                
                if (m_Instance != null)
                    m_Instance.Init();
            }

            return m_Instance;
        }
    }

    protected virtual void Init()
    {

    }

    protected virtual void Destroy()
    {

    }

    private void OnDestroy()
    {
        this.Destroy();

        m_Instance = null;
    }

    private void OnApplicationQuit()
    {
        m_Instance = null;
        isApplicationQuit = true;
    }
}
