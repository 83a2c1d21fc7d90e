/*
 * A single text popup whose alpha fades out at 5 per second while GameTimer is stopped and back in
 * when it runs, so a full fade takes 0.2 seconds.
 */
using UnityEngine;
using TMPro;

public class FloatingText : MonoBehaviour
{
    public TextMeshProUGUI text;
	public Animator animator;
	
    public void SetText(string message)
    {
        text.text = message;
    }
	
	public void SetColor(Color color)
	{
		text.color = color;
	}

    /// <summary>
    /// Goes through the manager so the text leaves its pause list before its object is destroyed.
    /// </summary>
    public void Destroy()
    {
        FloatingTextManager.SP.RemoveMessage(this);
    }
	
	public void PauseAnimation()
	{
		// Slows the animator to a thousandth of normal speed instead of setting it to zero.
		animator.speed = 0.001f;
	}
	
	public void ResumeAnimation()
	{
		animator.speed = 1f;
	}
	
	void Update()
	{	
		Color color = text.color;
		float alpha = color.a;
		
		if (GameTimer.SP.cStopped)
		{
			if (0f < alpha)
			{
				alpha -= Time.deltaTime * 5f;

				if (alpha < 0f)
					alpha = 0f;

				text.color = new Color(color.r, color.g, color.b, alpha);
			}
		}
		else
		{
			if (alpha < 1f)
			{
				alpha += Time.deltaTime * 5f;

				if (1f < alpha)
					alpha = 1f;

				text.color = new Color(color.r, color.g, color.b, alpha);
			}
		}
	}
}
