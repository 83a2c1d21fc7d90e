/*
 * Scrolls an endless background from three copies and fades a black overlay in while GameTimer is
 * stopped, and out while it runs. Repositioning runs every frame, but the fade is frozen during
 * tutorials and before any GameTimer exists.
 */
using UnityEngine;

public class GameBG : MonoBehaviour
{
    public static GameBG SP;

    public Transform BG1Transform;
    public Transform BG2Transform;
    public Transform BG3Transform;

    public SpriteRenderer BlackRenderer;

    public float fadeSpeed = 100f;

    private Color alphaColor;

    void Awake()
    {
        SP = this;

        alphaColor = BlackRenderer.color;
    }

    void Update()
    {
        UpdatePosition();

        if (GameTutorial.SP != null && GameTutorial.SP.IsTutorialShown())
            return;

        // 시작 전일 경우 정지처리
        if (GameTimer.SP == null)
            return;

        if (GameTimer.SP.cStopped)
        {
            if (alphaColor.a < 1f)
            {
                // With fadeSpeed at 100, a full fade takes a hundredth of a second, under one
                // frame at 60 fps.
                alphaColor.a += Time.deltaTime * fadeSpeed;
                if (1f < alphaColor.a)
                    alphaColor.a = 1f;

                BlackRenderer.color = alphaColor;
            }
        }
        else
        {
            if (0f < alphaColor.a)
            {
                alphaColor.a -= Time.deltaTime * fadeSpeed;
                if (alphaColor.a < 0f)
                    alphaColor.a = 0f;

                BlackRenderer.color = alphaColor;
            }
        }
    }
	
	private void UpdatePosition()
	{
		Vector3 cameraPosition = Camera.main.transform.position;
		Vector3 BGPosition = BG2Transform.position;
		
		// Once the middle copy is more than 100 units behind the camera, the rear copy jumps ahead
		// of the front one by the same spacing and the references rotate. Example: copies at 0,
		// 100 and 200 with the camera past 200 become 100, 200 and 300.
		if (BGPosition.x + 100f < cameraPosition.x)
		{
			Vector3 bg1Position = BG1Transform.position;
			Vector3 bg2Position = BG2Transform.position;
			Vector3 bg3Position = BG3Transform.position;

			float bg1NewPositionX = bg3Position.x + (bg2Position.x - bg1Position.x);
			BG1Transform.position = new Vector3(bg1NewPositionX, bg1Position.y, bg1Position.z);
			
			Transform tempTransform = BG1Transform;
			BG1Transform = BG2Transform;
			BG2Transform = BG3Transform;
			BG3Transform = tempTransform;
		}
	}
	
	private float GetBGWith(Transform bgTransform)
	{
		Sprite sprite = bgTransform.gameObject.GetComponent<SpriteRenderer>().sprite;
		return sprite.textureRect.size.x * BG1Transform.localScale.x;
	}

    public void SetBGSprite(Sprite sprite)
    {
        BG1Transform.GetComponent<SpriteRenderer>().sprite = sprite;
        BG2Transform.GetComponent<SpriteRenderer>().sprite = sprite;
        BG3Transform.GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
