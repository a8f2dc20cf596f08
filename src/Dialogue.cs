using System;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

using Debug = UnityEngine.Debug;

/// <summary>
/// Edited the dialogue script to be more efficient
/// </summary>
public class Dialogue : MonoBehaviour {

    /// <summary>
    /// One conversation; the old string fields are kept so Convert can rebuild the DialogueLine
    /// fields from them.
    /// </summary>
    [Serializable]
    public class Dialogues
    {
        
		public enum DialogueTypes{
			Busy,
			casual, 
			activityRequest,
            tradeRequest,
            itemRequest,
            moneyRequest,
            adsRequest,
            nonrollable
        };
		public DialogueTypes _dialogueTypes; //Type of diaglogue that player will select
			
		public enum FriendsCatergory{
			All,
			Stranger,
			Acquaintance, 
			Friend, 
			GoodFriend, 
			BestFriend, 
			BestFriendForever
		};
		public FriendsCatergory _friendsCatergory; //Who the Diaglogue is for
			
		/// <summary>
		/// Swaps which of the yes and no choices counts as acceptance in the opening exchange.
		/// </summary>
		public bool _invert; //Inverts the 'yes' and 'no' for the opening dialgoue
		public int itemNumber; //For the dialgoue request of gettitng the player to buy a certain item
		public int itemNumberReward; //The item that the player will be getting;
		public int nextActivityNum;
		public int carrotAmount; //What the player will get if they accept the dialogue
		public bool fillFertiliser; //Just a filler for any dialgoue related to getting the fertilser
		
		//Just takes the string the user enters and creates them as strings rather than create a new string in the array
		//These are the old strings, they are now converted to the DialogueLine structs
        [HideInInspector]
		public string[]		_sentencesFront;
        [HideInInspector]
        public string		yesDialogue;
        [HideInInspector]
        public string		NoDialogue;
        [HideInInspector]
		public string[]		_yesSentencesBack;
        [HideInInspector]
        public string[]		_yesbutNoSentencesBack;
        [HideInInspector]
        public string[]		_noSentencesBack;

		//This is what we're editing		
		public DialogueLine[]   introText;

        //Yes and No Buttons
        public DialogueLine yes;
        public DialogueLine no;

        public DialogueLine[]   yesResponse;
        public DialogueLine[]   yesButNoResponse;
        public DialogueLine[]   noResponse;

        //Will call the unity events that are set in inspector, will do specific actions after each response
        public UnityEvent endDialogueEvent;
        public UnityEvent endDialogueYesEvent;
        public UnityEvent endDialogueNoEvent;
        public UnityEvent endDialogueYesButNoEvent;

    }


    public Sprite               _characterSprite;  //The sprite that will appears in the UI when spoken too
    public string               _Name;  //Npc Name
    public Dialogues[]			_dialogues; //Array for what the NPC has to say - allows the creator to create multiple conversations

    
    //Called when the player clicks on the Npc
    public void InitiateConvo(int i)
    {
        // i selects which entry in _dialogues to start.
        UIController.instance.dialogueManager.InitiateConvo(this, i);
    }

    public void InitiateConvo()
    {
        UIController.instance.dialogueManager.InitiateConvo(this);
    }


    /// <summary>
    /// Completely reworks all the dialogue. Each portion is now in a struct that will hold an id
    /// By setting this id, translations can be referenced in the singleton translation container
    /// Done because it makes it extremely easy to switch translation in the future
    /// </summary>
    #region reworking old dialogue
    [Button]
    public void SetIDs()
    {
        for (int i = 0; i < _dialogues.Length; i++)
        {
            // IDs take the form "<objectName>_<index>_<section>", so renaming the object or
            // reordering _dialogues changes every ID.
            string id = transform.name + "_" + i + "_";
            for (int j = 0; j < _dialogues[i].introText.Length; j++)
            {
                _dialogues[i].introText[j].SetID(id + "INTRO_" + j);
            }
            // yes and no are single lines without an index; an empty first translation gets an
            // empty ID so it isn't looked up.
            if(_dialogues[i].yes.translations.Length > 0)
            {
                if (string.IsNullOrEmpty(_dialogues[i].yes.translations[0].text))
                {
                    _dialogues[i].yes.SetID(string.Empty);
                }
                else
                {
                    _dialogues[i].yes.SetID(id + "YES");
                }
            }
            if(_dialogues[i].no.translations.Length > 0)
            {
                if (string.IsNullOrEmpty(_dialogues[i].no.translations[0].text))
                {
                    _dialogues[i].no.SetID(string.Empty);
                }
                else
                {
                    _dialogues[i].no.SetID(id + "NO");
                }
            }

            for (int j = 0; j < _dialogues[i].yesResponse.Length; j++)
            {
                _dialogues[i].yesResponse[j].SetID(id + "YESRESPONSE_" + j);
            }
            for (int j = 0; j < _dialogues[i].yesButNoResponse.Length; j++)
            {
                _dialogues[i].yesButNoResponse[j].SetID(id + "YESBUTNORESPONSE_" + j);
            }
            for (int j = 0; j < _dialogues[i].noResponse.Length; j++)
            {
                _dialogues[i].noResponse[j].SetID(id + "NORESPONSE_" + j);
            }
        }
    }

    /// <summary>
    /// Struct: changing it through an array element edits the element in place, but a copy taken
    /// into a local does not write back.
    /// </summary>
    [System.Serializable]
    public struct DialogueLine
    {
        public string ID;
        public DialogueTranslation[] translations;
        public UnityEvent dialogueEvent;

        /// <summary>
        /// Replaces every existing translation with one English entry.
        /// </summary>
        public void Add(string _text)
        {
            translations = new DialogueTranslation[1];
            translations[0].text = _text;
            translations[0].language = LocalisationHelper.Language.English;
        }

        public void SetID(string newID)
        {
            // translations has to be non-null; a line whose first translation is empty never gets
            // an ID.
            if(translations.Length > 0)
            {
                if (string.IsNullOrEmpty(translations[0].text))
                {
                    ID = string.Empty;
                }
                else
                {
                    ID = newID;
                }
            }
            else
            {
                ID = string.Empty;
            }
        }
        
        /// <summary>
        /// Always returns the first translation regardless of language, and an empty string when
        /// there are none.
        /// </summary>
        public string Get()
        {
            if(translations.Length > 0)
            {
                return translations[0].text;
            }
            return string.Empty;
        }

    }

    [System.Serializable]
    public struct DialogueTranslation
    {
        [TextArea(3,5)]
        public string text;
        public LocalisationHelper.Language language;
    }

    [Button]
    public void Import()
    {

    }

    [Button]
    public void Convert()
    {
        // Overwrites every DialogueLine field from the old strings, so running it again throws
        // away edits made since the last run.
        for (int i = 0; i < _dialogues.Length; i++)
        {
            Convert(_dialogues[i]);
        }
    }

    void Convert(Dialogues oldDialogue)
    {
        //intro text
        oldDialogue.introText = new DialogueLine[oldDialogue._sentencesFront.Length];
        for (int i = 0; i < oldDialogue.introText.Length; i++)
        {
            oldDialogue.introText[i].Add(oldDialogue._sentencesFront[i]);
        }
        //response buttons
        oldDialogue.yes = new DialogueLine();
        oldDialogue.yes.Add(oldDialogue.yesDialogue);
        oldDialogue.no = new DialogueLine();
        oldDialogue.no.Add(oldDialogue.NoDialogue);
        //responses
        oldDialogue.yesResponse = new DialogueLine[oldDialogue._yesSentencesBack.Length];
        for (int i = 0; i < oldDialogue.yesResponse.Length; i++)
        {
            oldDialogue.yesResponse[i].Add(oldDialogue._yesSentencesBack[i]);
        }
        oldDialogue.yesButNoResponse = new DialogueLine[oldDialogue._yesbutNoSentencesBack.Length];
        for (int i = 0; i < oldDialogue.yesButNoResponse.Length; i++)
        {
            oldDialogue.yesButNoResponse[i].Add(oldDialogue._yesbutNoSentencesBack[i]);
        }
        oldDialogue.noResponse = new DialogueLine[oldDialogue._noSentencesBack.Length];
        for (int i = 0; i < oldDialogue.noResponse.Length; i++)
        {
            oldDialogue.noResponse[i].Add(oldDialogue._noSentencesBack[i]);
        }
    }
    #endregion

}
