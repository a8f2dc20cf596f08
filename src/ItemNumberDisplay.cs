using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ItemNumberDisplay : MonoBehaviour {
    public Text textComponent;
    public int itemNumber;
    public Color zeroColor;
    public Color normalColor;

    /// <summary>
    /// Polled every physics step so the count follows inventory changes. Zero is drawn in
    /// zeroColor.
    /// </summary>
    void FixedUpdate() {
        var itemNumber = GameManager.instance.NumberOfInventoryItem(this.itemNumber);

        textComponent.text = itemNumber.ToString();

        if(itemNumber == 0) {
            textComponent.color = zeroColor;
        } else {
            textComponent.color = normalColor;
        }
    }
}
