/*
 * A sleep time modifier whose Check passes only when the inventory holds every listed item; an
 * empty list always passes.
 */
using UnityEngine;

public class ItemSleepModifier : SleepTimeModifier {
    public int[] itemsRequired;

    public override bool Check() {
        for(int i = 0; i < itemsRequired.Length; i++) {
            if(GameManager.instance.HasInventoryItem(itemsRequired[i]) == false)
                return false;
        }
        return true;
    }

}
