using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A scene instance of a singleton.
/// This should extend SceneSingleton, not MonoBehaviour.
/// </summary>
/// <remarks>There can be only one in the scene at a time!</remarks>
/// <typeparam name="T"><see cref="SceneSingleton{T}"/></typeparam>
public class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// If this has been awaken
    /// </summary>
    public static bool IsInitialized
    {
        get
        {
            return instance != null;
        }
    }

    protected virtual void Awake()
    {

        // A duplicate logs an error and is not registered, but its GameObject is not destroyed
        // either.
        if (instance != null)
        {
            Debug.LogErrorFormat("[Singleton] Trying to instantiate a second instance of singleton class {0}", GetType().Name);
        }
        else
        {
            instance = (T)this;
        }
    }

    public virtual void OnDestroy()
    {
        // Only the registered instance clears the reference, so a rejected duplicate being
        // destroyed leaves it alone.
        if (instance == this)
        {
            instance = null;
        }
    }
}
