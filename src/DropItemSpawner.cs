/*
 * Creates drop items and keeps a static count of live items for each of five lines, indexed 0 to
 * 4. Awake resets all counts. Items come back inactive, so the caller must activate them. DropItem
 * decrements its line's count when it removes itself.
 */
using UnityEngine;

public class DropItemSpawner : MonoBehaviour
{
    private static DropItemSpawner SP;
    private static int[] dropItemCount;

    public Object dropItemPrefab;

    void Awake()
    {
        SP = this;
        dropItemCount = new int[5];
    }

    public static DropItem MakeDropItem(Item item, int lineIndex)
    {
        // Returns null when no spawner has woken yet.
        if (SP == null)
            return null;

        DropItem dropItem = SP.MakeDropItem();
        dropItem.item = item;
        dropItem.SetTexture(item.cProfileSprite);
        dropItem.lineIndex = lineIndex;

        dropItemCount[lineIndex]++;

        return dropItem;
    }
    
    private DropItem MakeDropItem()
    {
        GameObject dropItemObject = Instantiate(dropItemPrefab) as GameObject;
        DropItem dropItem = dropItemObject.GetComponent<DropItem>();
        dropItemObject.SetActive(false);

        return dropItem;
    }

    public static int GetDropItemCount(int lineIndex)
    {
        return dropItemCount[lineIndex];
    }

    public static int GetDropItemTotalCount()
    {
        return dropItemCount[0] + dropItemCount[1] + dropItemCount[2] + dropItemCount[3] + dropItemCount[4];
    }

    public static void ReduceDropItemCount(int lineIndex)
    {
        // The count never goes below zero, so extra decrements after SetZeroDropItemCount are
        // absorbed.
        dropItemCount[lineIndex]--;

        if (dropItemCount[lineIndex] < 0)
            dropItemCount[lineIndex] = 0;
    }

    public static void SetZeroDropItemCount(int lineIndex)
    {
        dropItemCount[lineIndex] = 0;
    }
}
