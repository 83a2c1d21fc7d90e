using UnityEngine;

/// <summary>
/// The developer's key-or-value button, shown and hidden by DummyManager.
/// </summary>
public class KVButton : MonoBehaviour
{
    public static KVButton SP;

    void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// Shown as the saved developer toggle says, as DummyManager shows its dummy objects.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(Singleton<GameManager>.instance.visibleDummy);
    }
}
