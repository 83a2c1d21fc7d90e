/*
 * A pickup dropped on one of the hero lines: it flies out, settles flat, then waits as a trigger
 * for a hero to touch it. Potions apply their effects to the touching hero. Other items are
 * acquired only when their usable class matches the hero's class, and are otherwise thrown away.
 * Removal through Destroy also decrements the per-line count kept by DropItemSpawner, keeping that
 * count in step with live items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropItem : MonoBehaviour
{
    public Item item { get; set; }
    /// <summary>
    /// Selects the hero start position used for culling and the spawner counter slot, which only
    /// allows 0 to 4.
    /// </summary>
    public int lineIndex;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private Rigidbody body;
	private BoxCollider coll;
	
	/// <summary>
	/// Set on the first Hero-tagged contact, even when that collider lacks a GameHero, so each item
	/// is handled at most once.
	/// </summary>
	private bool touched = false;

    void Update()
    {
        Vector3 position = transform.position;

        // Removes the item once it lies more than 7 units left of its line's hero start position.
        if (position.x < PlayManager.SP.GetHeroStartPosition(lineIndex).x - 7f)
        {
            Destroy();
        }
    }

    public void SetVelocity(Vector3 velocity, bool rotate)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        body.velocity = velocity;

        if (rotate)
            body.angularVelocity = new Vector3(0, 0, UnityEngine.Random.Range(10, 20));
    }

    void OnTriggerEnter(Collider col)
	{
		if (touched)
			return;
		
        if (col.tag == "Hero")
        {
			touched = true;
	
			GameHero collObject = col.GetComponent<GameHero>();
			if (collObject == null)
				return;
			
			Hero hero = (Hero)collObject.cModel;

			// Potions are consumed by a hero of any class.
			if (item.cItemType == Item.ItemType.Posion)
			{
				Posion posion = item as Posion;
				List<PosionEffect> posionEffectList = posion.cPosionEffectList;
				
				for (int i = 0; i < posionEffectList.Count; i++)
				{
					collObject.cEffector.ActivatePosionEffect(posionEffectList[i]);
				}

                // #Sound
                Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_gotPotion, 1f, EnumClass.SoundChannel.System);

                Invoke("Destroy", 0.1f);
            }
            else
            {
                // Classes are compared by their enum member names as text, so the two enums must
                // share names for a match.
                if (hero.cClassType.ToString() == item.cUsableClass.ToString())
                {
                    collObject.AcquireItem(item);

                    // #Sound
                    Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.stage_gotItem, 1f, EnumClass.SoundChannel.System);

                    Invoke("Destroy", 0.1f);

                    GameSceneUI.SP.OpenItemAcquirePopup(item);
                }
                else
                {
                    if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.MissItem))
                    {
                        if (hero.cClassType.ToString() != item.cUsableClass.ToString())
                        {
                            Vector3 showPosition = GaugeView.SP.WorldToCanvas(transform.position + new Vector3(0, 0.5f, 0), Camera.main, true);
                            TutorialManager.ShowTutorial(TutorialManager.TutorialKind.MissItem, 0, showPosition, null);
                        }
                    }

                    StartCoroutine(ThrowAwayItem());
                }

			}
        }
	}
	
	private IEnumerator ThrowAwayItem()
	{
      	// Wait Tutorial
		while (GameTutorial.SP.IsTutorialShown())
            yield return null;
        
        // body is assigned only in StopCollision, so the throw is applied only if settling has
        // begun. The item is removed one second later either way.
        if (body != null)
        {
			body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			SetVelocity(new Vector3(150f, 140f, 0), true);
		}

        Invoke("Destroy", 1f);
    }
	
	public void ReserveStopCollision()
	{
		StartCoroutine(StopCollision());
	}
	
	private IEnumerator StopCollision()
	{
        yield return null;

        this.body = GetComponent<Rigidbody>();
        this.coll = GetComponent<BoxCollider>();

        // First wait until the drop nearly stops. Then, while tilted, lift and spin it until the
        // quaternion's z component is under 0.1 (about 11.5 degrees), and snap it upright. Finally
        // wait for a full stop, freeze it, and make the collider a trigger so OnTriggerEnter can
        // fire.
        while (0.5f < body.velocity.magnitude)
            yield return null;

		while (transform.rotation.z != 0f)
		{
			body.velocity = new Vector3(0, 5f, 0);
			body.angularVelocity = new Vector3(0, 0, 20f);

			Quaternion rotation  = transform.rotation;
			if (Mathf.Abs(rotation.z) < 0.1f)
			{
				transform.rotation = Quaternion.Euler(Vector3.zero);
				body.velocity = new Vector3(0, -0.1f, 0);
				body.angularVelocity = Vector3.zero;
			}

			yield return null;
		}

		while (0f < body.velocity.magnitude)
			yield return null;

        Singleton<ParticleManager>.instance.ShowParticle(transform, Particle.ParticleType.ef_item_drop, 0f, 0f);
		
		body.constraints = RigidbodyConstraints.FreezeAll;
		coll.isTrigger = true;

		if (item.cItemType == Item.ItemType.Posion)
		{
			if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Posion))
			{
				Vector3 showPosition = GaugeView.SP.WorldToCanvas(transform.position + new Vector3(0, 0.5f, 0), Camera.main, true);
				TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Posion, 3, showPosition, null);
			}
		}
	}
	
    public void SetTexture(Sprite sprite)
    {
        if (sprite == null)
            return;
        
        spriteRenderer.sprite = sprite;
    }

    private void Destroy()
    {
        DropItemSpawner.ReduceDropItemCount(lineIndex);
        GameObject.Destroy(gameObject);
    }
}
