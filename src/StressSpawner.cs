/*
 * Each MakeStressBundle call spawns a copy of stressBundle at the origin with a random whole z
 * from -200 to 199. It also adds 4 to the monster count shown on the button text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StressSpawner : MonoBehaviour
{
    public static StressSpawner SP;

    public Object stressBundle;
    public Text buttonText;
    private int count = 0;

    private void Awake()
    {
        SP = this;
    }

    public void MakeStressBundle()
    {
        GameObject bundle = (GameObject)Instantiate(stressBundle);

        Vector3 pos = Vector3.zero;
        pos.z = Random.Range(-200, 200);
        bundle.transform.position = pos;

        count = count + 4;
        buttonText.text = string.Format("Stress Up \n(Monster x{0})", count);
    }
}
