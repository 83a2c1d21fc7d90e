/*
 * Deserializes the assigned text asset through JsonManager and logs each key with its array
 * values, one log line per key.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsonTest : MonoBehaviour {

	public TextAsset tx_;

	void Start () {
		
    
        Dictionary<string, System.Array> res = JsonManager.JsonDeserialize(tx_.text);

        foreach(KeyValuePair< string, System.Array> pair in res)
        {
            string result = string.Empty;
            System.Array vals =  pair.Value;
            for(int i = 0 ;  vals.Length > i ;i++)
            {
                // Every value, the last included, is followed by the separator.
                result += vals.GetValue(i) + " , ";
            }
            Debug.Log(pair.Key + " || " +result);

        }
    }

}
