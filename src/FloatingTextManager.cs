/*
 * Spawns floating text popups from a prefab and keeps each one in a list, so all can be paused and
 * resumed together. Popups remove themselves through RemoveMessage, which drops them from the list
 * and destroys their GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class FloatingTextManager : MonoBehaviour 
{
    public static FloatingTextManager SP;

	public Object floatingTextPrefab;

    List<FloatingText> messageList = new List<FloatingText>();

    void Awake()
    {
        SP = this;
    }

    public void ShowFloatingText(Transform parent, Vector3 offset, string text, Color color)
    {
        GameObject floatingTextObject = (GameObject)Instantiate(floatingTextPrefab);
        // SetParent keeps the world transform, so scale and position are reset afterwards to place
        // the popup at offset in the parent's space.
        floatingTextObject.transform.SetParent(parent);
        floatingTextObject.transform.localScale = Vector3.one;
        floatingTextObject.transform.localPosition = offset;

        FloatingText floatingText = floatingTextObject.GetComponent<FloatingText>();
        messageList.Add(floatingText);

        floatingText.SetText(text);
        floatingText.SetColor(color);
    }
	
	public void ShowFloatingTextToWorld(Vector3 position, string text)
	{
		GameObject floatingTextObject = (GameObject)Instantiate(floatingTextPrefab);
        floatingTextObject.transform.SetParent(transform);
        floatingTextObject.transform.localScale = Vector3.one;
        // Parented to the manager itself, with the world point converted to canvas space. No
        // colour is set, so the prefab's colour stays.
        floatingTextObject.transform.localPosition = GaugeView.SP.WorldToCanvas(position, null, false);

        FloatingText floatingText = floatingTextObject.GetComponent<FloatingText>();
        messageList.Add(floatingText);

        floatingText.SetText(text);
	}
	
	public void PauseAllMessagesAnimation()
	{
		foreach (FloatingText message in messageList)
		{
			message.PauseAnimation();
		}
	}
	
	public void ResumeAllMessagesAnimation()
	{
		foreach (FloatingText message in messageList)
		{
			message.ResumeAnimation();
		}
	}

    public void RemoveMessage(FloatingText message)
    {
        if (messageList.Contains(message))
        {
            messageList.Remove(message);
        }

        Destroy(message.gameObject);
    }
}
