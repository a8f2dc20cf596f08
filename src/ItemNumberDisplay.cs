/*
 * A text label that, every physics step, shows how many of one item number the inventory holds,
 * coloured zeroColor at zero and normalColor otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ItemNumberDisplay : MonoBehaviour {
    public Text textComponent;
    public int itemNumber;
    public Color zeroColor;
    public Color normalColor;

    void FixedUpdate() {
        var count = GameManager.instance.NumberOfInventoryItem(itemNumber);

        textComponent.text = count.ToString();

        if(count == 0) {
            textComponent.color = zeroColor;
        } else {
            textComponent.color = normalColor;
        }
    }
}
