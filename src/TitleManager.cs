/*
 * On start, shows the loading screen, waits 0.1 seconds and then asks GameManager to move on from
 * the title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class TitleManager : MonoBehaviour
{
    IEnumerator Start()
    {
        Debug.logger.Log(DTAG.START, "TitleManager");
        UIManager.instance.SetActiveLoading(true);
        yield return new WaitForSeconds(0.1f);
        GameManager.instance.ChangeSceneForTitle();
    }
}
