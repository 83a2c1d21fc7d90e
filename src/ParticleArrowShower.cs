/*
 * Spawns count copies of origin as children, each at a random local position within plus or minus
 * rangeVector on every axis, one copy per 0.01 seconds. A wait always ends on a later frame, so at
 * 60 frames per second 200 arrows take about 3.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class ParticleArrowShower : MonoBehaviour
{
    public GameObject origin;
    public Vector3 rangeVector;
    public int count = 200;

    // Use this for initialization
    void Start ()
    {
        // Without an origin, nothing is spawned.
        if(origin != null)
        {
            StartCoroutine(SpawnArrowShower());
        }   
    }

    IEnumerator SpawnArrowShower()
    {
        for (int i = 0; i < count; i++)
        {
            GameObject arrowObject = Instantiate(origin);
            // The copy stays inactive while it is reparented and placed, and is activated only at
            // its final position.
            arrowObject.SetActive(false);
            
            arrowObject.transform.SetParent(transform);
            arrowObject.transform.localPosition = new Vector3(Random.Range(-rangeVector.x, rangeVector.x), Random.Range(-rangeVector.y, rangeVector.y), Random.Range(-rangeVector.z, rangeVector.z));

            arrowObject.SetActive(true);

            yield return new WaitForSeconds(0.01f);
        }
    }
}
