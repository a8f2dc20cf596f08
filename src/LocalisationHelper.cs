/*
 * A singleton that persists across scenes and holds the current language, plus inspector buttons
 * for content work. The buttons run Convert or SetIDs on every loaded Dialogue, rebuild the gacha
 * list from sprites and toggle all activities. They also copy fish prices either way between the
 * fishing script and the game manager's items, and write dialogue lines or gacha texts as JSON
 * files under the persistent data path.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Translation = Dialogue.DialogueTranslation;

public class LocalisationHelper : MonoBehaviour {
    public static LocalisationHelper instance;
    public enum Language { English, SimplifiedChinese, TraditionalChinese, Japanese, Espanol }
    public Language language;

    public FishingScript fishing;
    public GameManager gameManager;
    public GachaponManager gachaManager;
    public Sprite[] gachaSprites;
    public CubicleSleepTime[] sleepTimes;

    [System.Serializable]
    public class StringTWrapper {
        public List<StringT> texts;
    }

    void Awake() {
        // Each Awake overwrites the static reference, so the most recent instance to wake is the
        // one other code reaches.
        instance = this;
        DontDestroyOnLoad(this);
    }

    void Start() {
    }

    [NaughtyAttributes.Button()]
    public void ConvertAllDialogue() {
        // FindObjectsOfTypeAll returns every loaded object of the type, including inactive and
        // hidden ones, not only those in the open scene.
        Dialogue[] dialogue = Resources.FindObjectsOfTypeAll<Dialogue>();
        for(int i = 0; i < dialogue.Length; i++) {
            dialogue[i].Convert();
        }
    }

    [NaughtyAttributes.Button()]
    public void SetIDs() {
        Dialogue[] dialogue = Resources.FindObjectsOfTypeAll<Dialogue>();
        for(int i = 0; i < dialogue.Length; i++) {
            dialogue[i].SetIDs();
        }
    }

    [NaughtyAttributes.Button()]
    public void CreateGachas() {
        // This replaces the whole gacha list: each sprite becomes one item with only its art set,
        // so any names or descriptions already on the list are gone.
        gachaManager.gachaItems = new GachaponManager.GachaList();
        for(int i = 0; i < gachaSprites.Length; i++) {
            gachaManager.gachaItems.Add(new GachaponManager.GachaItem() { art = gachaSprites[i] });
        }
    }

    [NaughtyAttributes.Button()]
    public void SetAllActivitiesInactive() {
        gameManager.SetAllActivitiesActive(false);
    }

    [NaughtyAttributes.Button()]
    public void SetAllActivitiesActive() {
        gameManager.SetAllActivitiesActive(true);
    }

    [NaughtyAttributes.Button()]
    public void PullPrices() {
        // Pull copies each item's price from the game manager onto the fish with the same name;
        // Push writes the other way.
        for(int i = 0; i < fishing._fishes.Length; i++) {
            fishing._fishes[i].price = gameManager.GetItem(fishing._fishes[i]._name).price;
        }
    }

    [NaughtyAttributes.Button()]
    public void PushPrices() {
        for(int i = 0; i < fishing._fishes.Length; i++) {
            gameManager.GetItem(fishing._fishes[i]._name).price = fishing._fishes[i].price;
        }
    }

    /// <summary>
    /// A wrapper object is needed because JsonUtility serializes objects, not bare lists.
    /// </summary>
    public class JsonWrapper {
        public List<Dialogue.DialogueLine> dialogue;
    }

    [NaughtyAttributes.Button()]
    public void ExportAll() {
        JsonWrapper currentWrapper = new JsonWrapper();
        currentWrapper.dialogue = new List<Dialogue.DialogueLine>();

        Dialogue[] dialogue = Resources.FindObjectsOfTypeAll<Dialogue>();
        for(int i = 0; i < dialogue.Length; i++) {
            for(int y = 0; y < dialogue[i]._dialogues.Length; y++) {
                for(int x = 0; x < dialogue[i]._dialogues[y].introText.Length; x++) {
                    // A line is exported only if it has at least one translation and a non-empty
                    // ID. Intro lines, yes, no and the three response lists all get the same test,
                    // in that order, so the file follows asset order.
                    if(dialogue[i]._dialogues[y].introText[x].translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].introText[x].ID))
                        currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].introText[x]);
                }
                if(dialogue[i]._dialogues[y].yes.translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].yes.ID))
                    currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].yes);
                if(dialogue[i]._dialogues[y].no.translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].no.ID))
                    currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].no);

                for(int x = 0; x < dialogue[i]._dialogues[y].yesResponse.Length; x++) {
                    if(dialogue[i]._dialogues[y].yesResponse[x].translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].yesResponse[x].ID))
                        currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].yesResponse[x]);
                }
                for(int x = 0; x < dialogue[i]._dialogues[y].noResponse.Length; x++) {
                    if(dialogue[i]._dialogues[y].noResponse[x].translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].noResponse[x].ID))
                        currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].noResponse[x]);
                }
                for(int x = 0; x < dialogue[i]._dialogues[y].yesButNoResponse.Length; x++) {
                    if(dialogue[i]._dialogues[y].yesButNoResponse[x].translations.Length > 0 && !string.IsNullOrEmpty(dialogue[i]._dialogues[y].yesButNoResponse[x].ID))
                        currentWrapper.dialogue.Add(dialogue[i]._dialogues[y].yesButNoResponse[x]);
                }

            }
        }
        // The pretty-printed JSON overwrites localisation.json in the persistent data folder.
        string json = JsonUtility.ToJson(currentWrapper, true);
        System.IO.File.WriteAllText(Application.persistentDataPath + "/localisation.json", json);
    }

    [NaughtyAttributes.Button()]
    public void PullGachaTexts() {
        StringTWrapper currentWrapper = new StringTWrapper();

        currentWrapper.texts = new List<StringT>();

        for(int i = 0; i < gachaManager.gachaItems.Length; i++) {
            // Each gacha item gets new name and description entries with IDs taken from its index.
            // For example, item 3 gets GACHA_3_NAME and GACHA_3_DESCRIPTION.
            gachaManager.gachaItems[i].gachaName = new StringT();
            gachaManager.gachaItems[i].gachaDescription = new StringT();
            gachaManager.gachaItems[i].gachaName.ID = "GACHA_" + i + "_NAME";
            gachaManager.gachaItems[i].gachaDescription.ID = "GACHA_" + i + "_DESCRIPTION";
            // Any earlier translations are replaced by a single English entry copied from the
            // item's name or description.
            gachaManager.gachaItems[i].gachaName.translations = new Translation[1] { new Translation { language = Language.English, text = gachaManager.gachaItems[i].name } };
            gachaManager.gachaItems[i].gachaDescription.translations = new Translation[1] { new Translation { language = Language.English, text = gachaManager.gachaItems[i].description } };
            currentWrapper.texts.Add(gachaManager.gachaItems[i].gachaName);
            currentWrapper.texts.Add(gachaManager.gachaItems[i].gachaDescription);
        }
        string json = JsonUtility.ToJson(currentWrapper, true);
        // Two entries per item are written, name then description, to gachaLocalisation.json.
        System.IO.File.WriteAllText(Application.persistentDataPath + "/gachaLocalisation.json", json);
    }
}
