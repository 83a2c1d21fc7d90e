/*
 * Writes the DataManager value for key into this object's UI Text whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetText : MonoBehaviour 
{
    [SerializeField]
    private string key = string.Empty;

    void OnEnable()
    {
        string value = Singleton<DataManager>.instance.GetVaule(key);
        GetComponent<Text>().text = value;
    }
}
