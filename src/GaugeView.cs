/*
 * Places HP gauges over characters on a UI canvas. followList and characterList are parallel
 * lists: one index pairs a followed world transform with the character that owns the gauge.
 * MakeHpGauge adds a pair, RemoveGauge removes one, and MakeItemGauge needs the pair to exist
 * already. Each frame Update projects every followed position into canvas coordinates with
 * WorldToCanvas. LateUpdate then parks hidden gauges off-screen and keeps gauges of line index 0
 * below a top band.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class GaugeView : MonoBehaviour
{
	public enum ItemGaugeType{Left, Right}
	public static GaugeView SP = null;

    public Object hpGaugePrefab = null;
    public Object ItemGaugePrefab = null;

    List<Transform> followList = null;
    List<GameCharacter> characterList = null;
    RectTransform canvas_rect = null;
    public RectTransform converter = null;

    void Awake()
    {
        SP = this;
        followList = new List<Transform>();
        characterList = new List<GameCharacter>();
        canvas_rect = transform.GetComponentInParent<Canvas>().transform as RectTransform;
    }

    public HPGauge MakeHpGauge(GameCharacter character, Transform followTransform)
    {
		if(character == null)
		{
			return null;
		}

		if (followTransform == null)
		{
			return null;
		}

        GameObject hpGaugeObject = Instantiate(hpGaugePrefab) as GameObject;
        RectTransform hpGaugeRect = hpGaugeObject.transform as RectTransform;
        hpGaugeRect.SetParent(transform);
        hpGaugeRect.localScale = Vector3.one;
        // The position is only a start; Update moves the gauge over its transform every frame.
        hpGaugeRect.position = Vector3.zero;

        followList.Add(followTransform);
        characterList.Add(character);

        return hpGaugeObject.GetComponent<HPGauge>();
    }

    public ItemGauge MakeItemGauge(Transform followTransform, ItemGaugeType type)
    {
		if (followTransform == null)
		{
			return null;
		}

        // An item gauge hangs off an existing HP gauge, so the transform must already be
        // registered.
        if(followList.Contains(followTransform) == false)
        {
            return null;
        }

        GameObject itemGaugeObject = Instantiate(ItemGaugePrefab) as GameObject;
        RectTransform itemGaugeRect = itemGaugeObject.transform as RectTransform;

        int charIndex = followList.IndexOf(followTransform);
        itemGaugeRect.SetParent(characterList[charIndex].cHpGauge.transform);
        itemGaugeRect.localScale = Vector3.one;
        if (type == ItemGaugeType.Right)
        {
            // The gauge is offset 32 units right or left and 15 down from the centre of the
            // character's HP gauge.
            itemGaugeRect.localPosition = new Vector3(32, -15, 0);
        }
        else
        {
            itemGaugeRect.localPosition = new Vector3(-32, -15, 0);
        }

        return itemGaugeObject.GetComponent<ItemGauge>();
    }

    public void RemoveGauge(GameCharacter character)
    {
		if(character == null)
		{
			return;
		}

		// The same index is removed from both lists so the pairs stay aligned.
		int index = characterList.IndexOf(character);
        followList.RemoveAt(index);
        characterList.RemoveAt(index);
    }

    public Vector3 WorldToCanvas(Vector3 world_position, Camera camera = null, bool NoneAnchored = false)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        // Viewport 0..1 is mapped to a centred canvas space: on a 720×1280 canvas, viewport (0.5,
        // 0.75) becomes (0, 320).
        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        Vector3 canvas_position = new Vector3(viewport_position.x * canvas_rect.sizeDelta.x - canvas_rect.sizeDelta.x * 0.5f, viewport_position.y * canvas_rect.sizeDelta.y - canvas_rect.sizeDelta.y * 0.5f);

        // With NoneAnchored, the converter rect is placed at that anchored point and its world
        // position is returned instead.
        if (NoneAnchored == true)
        {
            converter.anchoredPosition3D = canvas_position;
            canvas_position = converter.position;
        }

        return canvas_position;
    }

    void Update()
    {
        for (int i = 0; i < followList.Count; i++)
        {
            // Gauges that are hidden and carry no item sprite are not moved.
            if(characterList[i].cHpGauge.IsInvisible() == true && characterList[i].cItemGauge.itemImage.sprite == null)
            {
                continue;
            }

            RectTransform gaugeRect = characterList[i].cHpGauge.transform as RectTransform;
            gaugeRect.anchoredPosition3D = WorldToCanvas(followList[i].position);
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < followList.Count; i++)
        {
            GameCharacter character = characterList[i];
            RectTransform gaugeRect = character.cHpGauge.transform as RectTransform;
            Vector3 posisition = gaugeRect.anchoredPosition3D;
            if (character.cHpGauge.IsInvisible() == true && character.cItemGauge.itemImage.sprite == null)
            {
                // A hidden gauge with no item sprite is parked far off-screen rather than
                // deactivated.
                gaugeRect.anchoredPosition3D = new Vector3(-3000f, -3000f, 0f);
            }
            else if (character.cLineIndex == 0)
            {
                // Gauges on line index 0 are kept out of the top 90 units: on a canvas 1280 high,
                // y is capped at 640 - 90 = 550.
                float y = gaugeRect.localPosition.y;
                float canvasMaxY = canvas_rect.sizeDelta.y * 0.5f;
                float tabOffset = 90f;

                if (canvasMaxY - tabOffset < y)
                {
                    gaugeRect.anchoredPosition3D = new Vector3(posisition.x, canvasMaxY - tabOffset, 0f);
                }
            }
        }
    }
}
