using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the gacha toys the player can collect and the roll screen.
/// </summary>
public class GachaponManager : MonoBehaviour {
    public GachaList gachaItems = new GachaList();
    public GachaRoll roll;

    [System.Serializable]
    public class GachaItem {
        public bool collected;
        public Sprite art;
        public string name;
        [TextArea]
        public string description;
        public StringT gachaName;
        public StringT gachaDescription;
    }

    /// <summary>
    /// A list that reads like an array: Length and an indexer, plus Add.
    /// </summary>
    [System.Serializable]
    public class GachaList {
        public List<GachaItem> items = new List<GachaItem>();

        public int Length {
            get { return items.Count; }
        }

        public GachaItem this[int index] {
            get { return items[index]; }
        }

        public void Add(GachaItem item) {
            items.Add(item);
        }
    }

    /// <summary>
    /// Gives each item the text of its translated name and description, where those hold a
    /// translation. Items without one keep the name and description they have.
    /// </summary>
    public void SetupGachaItems() {
        for (int i = 0; i < gachaItems.Length; i++) {
            GachaItem item = gachaItems[i];
            if (HasText(item.gachaName)) {
                item.name = item.gachaName.Get();
            }
            if (HasText(item.gachaDescription)) {
                item.description = item.gachaDescription.Get();
            }
        }
    }

    private bool HasText(StringT text) {
        return text != null && text.translations != null && text.translations.Length > 0 && !string.IsNullOrEmpty(text.Get());
    }
}
