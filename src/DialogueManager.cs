/*
 * Runs a conversation in the dialogue panel. InitiateConvo prepares the panel and starts the
 * StartDialogue coroutine, which types lines through RunLine and TypeSentences and waits on flags
 * set by the public button handlers. It then settles the yes or no choice according to the line's
 * type, plays the matching response lines and finishes in EndDialogue. GetViableLine chooses a
 * random line that the speaker's friendship level and the current activity allow. The flags
 * nextLine, respondedYes and respondedNo are the state shared between the coroutines and player
 * input, and friendship changes only apply once currentCharacter has been set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;


public class DialogueManager : MonoBehaviour
{
    public GameObject _dialoguePage;

    public bool adsPlayed, inFirst;

    public GameObject _heartIcon;
    public Image _itemIcon;

    public bool _busy;
    public Image _heartSourceImage;
    public Sprite[] _heartSprites;

    /// <summary>
    /// Set when an activity request is accepted, so that EndDialogue switches the activity.
    /// StartDialogue clears it at the start of every exchange.
    /// </summary>
    public bool activitySeleceted;

    public GameObject _characterInChat;
    public int _characterNum;

    public Image _characterIcon;
    public Text _name;
    public Text _dialogueText;

    public GameObject Yesbtn;
    public GameObject Nobtn;
    public GameObject Contbtn;
    public GameObject Smoke;

    public bool sentenceEnd;

    public Animator _animator;
    /// <summary>
    /// The button handlers write these and StartDialogue polls them each frame. respondedYesButNo
    /// marks a yes whose requirement failed and decides which end event EndDialogue fires.
    /// </summary>
    public bool respondedYes, respondedYesButNo, respondedNo, nextLine;

    public Queue<string> sentences;

    public List<int> x_range;
    public int x;

    public Dialogue currentDialogue;

    /// <summary>
    /// The character whose friendship AddFriendShip changes. It is null when no character's name
    /// matches the speaker.
    /// </summary>
    private GameManager.Characters currentCharacter;

    /// <summary>
    /// Opens the panel and plays a line chosen by GetViableLine. The menu tab and coins button stay
    /// disabled until EndDialogue or ForceClose turns them back on.
    /// </summary>
    public void InitiateConvo(Dialogue _dialogue)
    {
        UIController.instance.ToggleMenu(true);
        UIController.instance.menuTab.interactable = false;
        UIController.instance.coinsBtn.interactable = false;

        // The portrait is hidden while another UI page is open. Otherwise it is shown only when
        // the dialogue has a sprite.
        if (UIController.instance.PagesActive())
        {
            _characterIcon.enabled = false;
        }
        else if (_dialogue._characterSprite != null)
        {
            _characterIcon.sprite = _dialogue._characterSprite;
            _characterIcon.enabled = true;
        }
        else
            _characterIcon.enabled = false;

        _dialoguePage.SetActive(true);
        
        Yesbtn.SetActive(false);
        Nobtn.SetActive(false);

        _itemIcon.enabled = false;
        // The heart meter is hidden here, and HeartSpawn shows it again when the speaker matches a
        // known character.
        _heartIcon.SetActive(false);


        _name.text = _dialogue._Name;
        _characterInChat = _dialogue.gameObject;

        if (_dialogue._characterSprite != null)
        {
            _characterIcon.sprite = _dialogue._characterSprite;
        }
        else
            _characterIcon.enabled = false;

        _animator.SetBool("IsOpen", true);
        // GetViableLine runs before the coroutine starts, so currentCharacter and the heart icon
        // are set before the first line is typed.
        StartCoroutine(StartDialogue(GetViableLine(_dialogue)));
    }

    /// <summary>
    /// Plays the line at index i directly, skipping friendship filtering; currentCharacter is the
    /// speaker's character, or null when none matches.
    /// </summary>
    public void InitiateConvo(Dialogue _dialogue, int i)
    {
        UIController.instance.ToggleMenu(true);
        UIController.instance.menuTab.interactable = false;
        UIController.instance.coinsBtn.interactable = false;

        if (UIController.instance.PagesActive())
        {
            _characterIcon.enabled = false;
        }
        else if (_dialogue._characterSprite != null)
        {
            _characterIcon.sprite = _dialogue._characterSprite;
            _characterIcon.enabled = true;
        }
        else
            _characterIcon.enabled = false;

        _dialoguePage.SetActive(true);

        Yesbtn.SetActive(false);
        Nobtn.SetActive(false);

        _itemIcon.enabled = false;
        _heartIcon.SetActive(false);


        _name.text = _dialogue._Name;
        _characterInChat = _dialogue.gameObject;
        currentCharacter = GetCharacter(_dialogue);

        _animator.SetBool("IsOpen", true);
        // i must be a valid index into _dialogues, because no friendship or activity check is made
        // here.
        StartCoroutine(StartDialogue(_dialogue._dialogues[i]));
    }

    /// <summary>
    /// Plays one exchange: the intro lines, an optional item icon, the yes/no choice, the outcome
    /// lines and then EndDialogue. dialogueOption is 0 when no choice was offered, 1 for success, 2
    /// for no and 3 for a yes whose requirement failed.
    /// </summary>
    public IEnumerator StartDialogue(Dialogue.Dialogues _currDialogue)
    {        
        activitySeleceted = false;

        for(int i = 0; i < _currDialogue.introText.Length; i++)
        {
            nextLine = false;
            yield return StartCoroutine(RunLine(_currDialogue.introText[i]));
            // Waits for DisplayNextSentence between intro lines. On the last intro line, when a
            // yes or no option exists, it moves on by itself so the buttons appear under that
            // line.
            while(nextLine == false)
            {

                if (i == _currDialogue.introText.Length-1)
                {
                    if(!string.IsNullOrEmpty(_currDialogue.yes.Get()) || !string.IsNullOrEmpty(_currDialogue.no.Get()))
                    {
                        nextLine = true;
                    }
                    else
                        yield return null;

                }
                else
                    yield return null;

            }
            
        }


        #region ItemRequest
        // An itemNumber of 0 means no item. Any other value indexes GameManager's item list to
        // show that item's icon.
        if (_currDialogue.itemNumber != 0)
        {
            _itemIcon.enabled = true;
            
            _itemIcon.sprite = GameManager.instance._items[_currDialogue.itemNumber].icon;
           
        }
        else
            _itemIcon.enabled = false;

        #endregion

        bool optionsAvailable = false;
        // Clears answers left over from an earlier exchange so they can't resolve this one.
        respondedYes = respondedYesButNo = respondedNo = false;

        //check what responses are available
        if (!string.IsNullOrEmpty(_currDialogue.yes.Get()))
        {
            optionsAvailable = true;
            respondedYes = false;
            Yesbtn.SetActive(true);
            Yesbtn.GetComponentInChildren<Text>().text = _currDialogue.yes.Get();
        }

        if (!string.IsNullOrEmpty(_currDialogue.no.Get()))
        {
            optionsAvailable = true;
            respondedNo = false;
            Nobtn.SetActive(true);
            Nobtn.GetComponentInChildren<Text>().text = _currDialogue.no.Get();
        }

        int dialogueOption = 0;        
        
        // Polls once per frame until a button handler sets a flag. If yes and no are both set, yes
        // is handled first.
        while (optionsAvailable)
        {
            if (respondedYes)
            {
                //answered yes, check line type to see if it if its succesful or a fail
                switch (_currDialogue._dialogueTypes)
                {
                    
                    
                    // Nonrollable and casual lines always succeed on yes. Each request type below
                    // succeeds only when its check passes and otherwise gives 3.
                    case (Dialogue.Dialogues.DialogueTypes.nonrollable):
                        dialogueOption = 1;

                        break;
                    case (Dialogue.Dialogues.DialogueTypes.casual):
                        dialogueOption = 1;

                        break;
                    case (Dialogue.Dialogues.DialogueTypes.itemRequest):
                        if (RemoveItem(_currDialogue))
                        {
                            dialogueOption = 1;
                        }
                        else
                            dialogueOption = 3;
                        break;
                    case (Dialogue.Dialogues.DialogueTypes.activityRequest):
                        if (NextActivity(_currDialogue))
                        {
                            //prevent Diary popout
                            UIController.instance.diaryManager._DiaryReady = false;

                            // Makes EndDialogue switch to nextActivityNum once the response lines
                            // have played.
                            activitySeleceted = true;
                            dialogueOption = 1;
                        }
                        else
                            dialogueOption = 3;

                        break;
                    case (Dialogue.Dialogues.DialogueTypes.moneyRequest):
                        if (RemoveMoney(_currDialogue))
                        {
                            dialogueOption = 1;
                        }
                        else
                            dialogueOption = 3;

                        break;
                    case (Dialogue.Dialogues.DialogueTypes.tradeRequest):
                        if (TradeItem(_currDialogue))
                        {
                            dialogueOption = 1;
                        }
                        else
                            dialogueOption = 3;
                        break;
                    case (Dialogue.Dialogues.DialogueTypes.adsRequest):
                        // The ad coroutine reports its result through the callback. Only Finished
                        // counts as success, so a skipped or failed ad gives 3.
                        ShowResult _result = new ShowResult();

                        yield return StartCoroutine(AdManager.instance.ShowAd((ShowResult result) => _result = result));

                        if(_result == ShowResult.Finished)
                            dialogueOption = 1;
                        else
                            dialogueOption = 3;

                        break;
                }

                optionsAvailable = false;


            }

            else if (respondedNo)
            {
                dialogueOption = 2;

                optionsAvailable = false;

            }
            else 
                yield return null;
            
        }

        Yesbtn.SetActive(false);
        Nobtn.SetActive(false);


        switch (dialogueOption)
        {
            //respond YES!
            case (0):
                // With no choice offered, any line type other than nonrollable still gives 2
                // friendship.
                if(_currDialogue._dialogueTypes != Dialogue.Dialogues.DialogueTypes.nonrollable)
                    AddFriendShip(2);

                EndDialogue(_currDialogue);
                break;
            //Succesful Dialogue
            case (1):
                // Success gives 3 friendship, and AddFriendShip caps the total at 100.
                if(_currDialogue._dialogueTypes != Dialogue.Dialogues.DialogueTypes.nonrollable)
                    AddFriendShip(3);

                for (int i = 0; i < _currDialogue.yesResponse.Length; i++)
                {
                    yield return StartCoroutine(RunLine(_currDialogue.yesResponse[i]));
                    // TypeSentences clears nextLine when it finishes, so every response line needs
                    // a fresh tap after typing before the next one starts.
                    while (nextLine == false)
                    {
                        yield return null;
                    }
                }

                if(_currDialogue._dialogueTypes == Dialogue.Dialogues.DialogueTypes.adsRequest)
                {
                    // Ad rewards spawn half of carrotAmount using integer division, so 5 gives 2.
                    // Only when carrotAmount is 0 or less does fillFertiliser refill fertiliser to
                    // 3.
                    if(_currDialogue.carrotAmount > 0)
                    {
                        GameManager.instance.SpawnCarrots(_currDialogue.carrotAmount / 2, _characterInChat.transform.position);
                    }
                    else if (_currDialogue.fillFertiliser)
                    {
                        GameManager.instance._save.fertiliser = 3;
                        GameManager.instance.fertiliserSystem.UpdateFertiliser();
                    }
                }


                EndDialogue(_currDialogue);
                break;
            //respond NO!
            case (2):               
                for (int i = 0; i < _currDialogue.noResponse.Length; i++)
                {
                    yield return StartCoroutine(RunLine(_currDialogue.noResponse[i]));
                    while (nextLine == false)
                    {
                        yield return null;
                    }
                }
                EndDialogue(_currDialogue);

                break;
            //Failed Dialogue
            case (3):                
                for (int i = 0; i < _currDialogue.yesButNoResponse.Length; i++)
                {
                    yield return StartCoroutine(RunLine(_currDialogue.yesButNoResponse[i]));
                    while (nextLine == false)
                    {
                        yield return null;
                    }
                }
                // Set after the failure lines so that EndDialogue fires the yes-but-no event
                // instead of the yes event.
                respondedYesButNo = true;
                EndDialogue(_currDialogue);

                break;

        }

    }

    /// <summary>
    /// Fires the line's event before typing starts. Resetting nextLine makes a tap given before
    /// this line unable to skip its typing.
    /// </summary>
    public IEnumerator RunLine(Dialogue.DialogueLine _line)
    {
        nextLine = false;
        _line.dialogueEvent.Invoke();
        yield return StartCoroutine(TypeSentences(_line.Get()));
    }

    //Triggered by PLAYER INPUT - this is public!!
    #region player Input
    public void RespondedYes()
    {
        respondedYes = true;
    }

    public void RespondedNo()
    {
        respondedNo = true;
    }

    public void DisplayNextSentence()
    {
        // A tap while a line is typing makes TypeSentences finish it without delay. A tap after
        // typing ends lets the waiting loop advance.
        nextLine = true;
    }

    /// <summary>
    /// Closes the panel and stops every coroutine on this component mid-exchange. Neither
    /// EndDialogue nor its events run.
    /// </summary>
    public void ForceClose()
    {
        _animator.SetBool("IsOpen", false);
        UIController.instance.menuTab.interactable = true;
        UIController.instance.coinsBtn.interactable = true;

        StopAllCoroutines();
    }
    #endregion

    /// <summary>
    /// Restores the menu controls, applies the outcome's side effects and then fires the end
    /// events.
    /// </summary>
    public void EndDialogue(Dialogue.Dialogues _dialogue)
    {
        _animator.SetBool("IsOpen", false);
        UIController.instance.menuTab.interactable = true;
        UIController.instance.coinsBtn.interactable = true;

        _itemIcon.enabled = false;

        if(_dialogue._dialogueTypes == Dialogue.Dialogues.DialogueTypes.activityRequest && activitySeleceted)
        {
            GameManager.instance.SetActivity(_dialogue.nextActivityNum);           
        }

        if (_dialogue._dialogueTypes == Dialogue.Dialogues.DialogueTypes.adsRequest)
        {
            // After an ad request the character disappears in a dust puff. If it has a
            // CubicleSleepTime, that saves its activity first.
            Poof();

            if (_characterInChat.GetComponent<CubicleSleepTime>() != null)
            {
                _characterInChat.GetComponent<CubicleSleepTime>().SaveActivity();
            }

            _characterInChat.SetActive(false);
        }

        if(_characterInChat.name == "Racoon") // Gets rid Racoon when you get scared.
        {
            Poof();

            _characterInChat.GetComponent<CubicleSleepTime>().SaveActivity();

            _characterInChat.SetActive(false);
        }



        _dialogue.endDialogueEvent.Invoke();

        // The yes events fire only while respondedYes is still set from StartDialogue. A no
        // answer, or an exchange with no choice, fires only endDialogueEvent.
        if (respondedYes)
        {
            if (respondedYesButNo)
                _dialogue.endDialogueYesButNoEvent.Invoke();
            else
                _dialogue.endDialogueYesEvent.Invoke();

        }
    }

    /// <summary>
    /// Appends one character every 0.02 s, and once nextLine is set the rest is added without
    /// waiting. A pending nextLine is used up at the end, so the skip tap doesn't also advance the
    /// line.
    /// </summary>
    IEnumerator TypeSentences (string sentence)
    {
        _dialogueText.text = string.Empty;
        foreach (char letter in sentence.ToCharArray())
        {
            _dialogueText.text += letter;
            if (!nextLine)
                yield return new WaitForSeconds(0.02f);
        }

        if (nextLine)
            nextLine = false;
    }

    #region dialogueResponse

    /// <summary>
    /// With _invert set, the item is given instead of taken and the call always succeeds. Otherwise
    /// it succeeds only when the item is held, and then removes it.
    /// </summary>
    public bool RemoveItem(Dialogue.Dialogues _dialogue)
    {

        if (_dialogue._invert)
        {
            GameManager.instance.AddInventoryItem(_dialogue.itemNumber);
            return true;
        }

        if (GameManager.instance.HasInventoryItem(_dialogue.itemNumber))
        {
            GameManager.instance.RemoveInventoryItem(_dialogue.itemNumber);
            return true;

        }        
        else
            return false;
    }

    /// <summary>
    /// Swaps itemNumber for itemNumberReward. When the item isn't held it changes nothing and
    /// returns false.
    /// </summary>
    public bool TradeItem(Dialogue.Dialogues _dialogue)
    {
         if (GameManager.instance.HasInventoryItem(_dialogue.itemNumber))
        {
            GameManager.instance.RemoveInventoryItem(_dialogue.itemNumber);
            GameManager.instance.AddInventoryItem(_dialogue.itemNumberReward);
            return true;
         }
        else
            return false;
    }

    /// <summary>
    /// Follows the same pattern with carrots: _invert pays carrotAmount out, and otherwise the
    /// player needs at least carrotAmount. For example, 10 carrots covers a cost of 10.
    /// </summary>
    public bool RemoveMoney(Dialogue.Dialogues _dialogue)
    {

        if (_dialogue._invert)
        {
            GameManager.instance.AddCarrots(_dialogue.carrotAmount);
            return true;
        }

        if (GameManager.instance._save.carrots >= _dialogue.carrotAmount)
        {
            GameManager.instance.UseCarrots(_dialogue.carrotAmount);
            return true;

        }
        else
            return false;
    }

    /// <summary>
    /// Succeeds when the player holds the requested activity's required item and that activity
    /// isn't already the current one.
    /// </summary>
    public bool NextActivity(Dialogue.Dialogues _dialogue)
    {
        if (GameManager.instance.HasInventoryItem(GameManager.instance._activitiesList[_dialogue.nextActivityNum].requiredItem)
            && GameManager.instance.GetCurrentActivity().GetActivityNum() != _dialogue.nextActivityNum)
        {
            return true;

        }
        else
            return false;
    }

    /// <summary>
    /// Works on a copy of the dialogue's lines. For the matching character, level 0 returns the
    /// first Stranger line, and level 100 returns the BFF line once and sets virginBroke. Otherwise
    /// lines failing ChecFriendship are dropped. CheckLine then filters the rest and one line is
    /// picked at random, and an empty list makes that index throw.
    /// </summary>
    public Dialogue.Dialogues GetViableLine(Dialogue _dialogue)
    {
        List<Dialogue.Dialogues> _dList = new List<Dialogue.Dialogues>(_dialogue._dialogues);
        currentCharacter = null;

        // If no character's name matches, currentCharacter stays null and only CheckLine filtering
        // applies, so the AddFriendShip calls made later change nothing.
        for (int i = 0; i < GameManager.instance._Characters.Length; i++)
        {
            if (GameManager.instance._Characters[i].name == _dialogue._Name)
            {
                currentCharacter = GameManager.instance._Characters[i];
                HeartSpawn();

                if (currentCharacter.friendShiplevel == 0)
                {
                    return GetStrangerLine(_dialogue);
                }
                else if (currentCharacter.friendShiplevel == 100 && currentCharacter.virginBroke == false)
                {
                    currentCharacter.virginBroke = true;
                    return GetBFFLine(_dialogue);
                }
                else
                {
                    // Removing from the back keeps the remaining indices valid while the loop
                    // runs.
                    for (int j = _dList.Count - 1; j >= 0; j--)
                    {
                        //if not meet frendelevel remove from list
                        if (!ChecFriendship(_dList[j], currentCharacter))
                        {
                            _dList.RemoveAt(j);

                        }
                    }
                }                                
            }
            
        }

        //loop through adn remove all invalid lines
        for (int i = _dList.Count - 1; i >= 0; i--)
        {
            if (!CheckLine(_dList[i]))
            {
                _dList.RemoveAt(i);
            }           
        }

        //random selection of final   
        print("Viable Lines: " + _dList.Count);
        return _dList[Random.Range(0, _dList.Count)];
        
    }


    /// <summary>
    /// Rejects only activity requests for the activity that is already running.
    /// </summary>
    public bool CheckLine(Dialogue.Dialogues _line)
    {
        if(_line._dialogueTypes == Dialogue.Dialogues.DialogueTypes.activityRequest)
        {

            if (_line.nextActivityNum == GameManager.instance.GetCurrentActivity().GetActivityNum())
            {
                return false;
            }

        }

        return true;
    }

    /// <summary>
    /// When _lastTalk is false (AddFriendShip sets it so), only nonrollable lines pass, and when it
    /// is true only rollable ones do. Stranger and BFF lines always fail because other methods pick
    /// them. The level ranges are Acquaintance 1–24, Friend 25–49, GoodFriend 50–74 and BestFriend
    /// 75 and up, so level 30 passes only Friend lines. Any other category passes.
    /// </summary>
    public bool ChecFriendship(Dialogue.Dialogues _line, GameManager.Characters _char)
    {
        //catergory check for character whos last talk was (stop them talking to them in a row.)
        if(_char._lastTalk == false)
        {
            if (_line._dialogueTypes != Dialogue.Dialogues.DialogueTypes.nonrollable)
            {
                return false;
            }
        }
        else
        {
            if (_line._dialogueTypes == Dialogue.Dialogues.DialogueTypes.nonrollable)
            {
                return false;
            }

        }

        if (_line._friendsCatergory == Dialogue.Dialogues.FriendsCatergory.Stranger || _line._friendsCatergory == Dialogue.Dialogues.FriendsCatergory.BestFriendForever)
            return false;

        switch (_line._friendsCatergory)
        {
            case (Dialogue.Dialogues.FriendsCatergory.Acquaintance):
                if(_char.friendShiplevel <= 0 || _char.friendShiplevel >= 25)
                    return false;
                break;
            case (Dialogue.Dialogues.FriendsCatergory.Friend):
                if (_char.friendShiplevel < 25 || _char.friendShiplevel >= 50)
                    return false;
                break;
            case (Dialogue.Dialogues.FriendsCatergory.GoodFriend):
                if (_char.friendShiplevel < 50 || _char.friendShiplevel >= 75)
                    return false;
                break;
            case (Dialogue.Dialogues.FriendsCatergory.BestFriend):
                if (_char.friendShiplevel < 75)
                    return false;
                break;
            default:
                break;
        }


        return true;
    }

    /// <summary>
    /// Returns the first Stranger line in array order. It throws when there is none, so every
    /// character that can reach level 0 needs one.
    /// </summary>
    public Dialogue.Dialogues GetStrangerLine(Dialogue _dialogue)
    {

        for(int i = 0; i < _dialogue._dialogues.Length; i++)
        {
            if(_dialogue._dialogues[i]._friendsCatergory == Dialogue.Dialogues.FriendsCatergory.Stranger)
            {
                return _dialogue._dialogues[i];
            }
        }


        throw new System.Exception("no stranger line!");
    }

    /// <summary>
    /// Takes the line from the character record rather than from the dialogue's own list.
    /// </summary>
    public Dialogue.Dialogues GetBFFLine(Dialogue _dialogue)
    {
        return GetCharacter(_dialogue).bffLine;
    }

    /// <summary>
    /// Matches the character's name against _Name. The first match wins, and the result is null
    /// when nothing matches.
    /// </summary>
    public GameManager.Characters GetCharacter(Dialogue _dialogue)
    {
        for(int i = 0; i < GameManager.instance._Characters.Length; i++)
        {
            if(GameManager.instance._Characters[i].name == _dialogue._Name)
            {
                return GameManager.instance._Characters[i];
            }
        }

        return null;   
    }

    /// <summary>
    /// Adds amount and caps the result at 100, so 99 + 3 gives 100. Clearing _lastTalk makes the
    /// next selection offer only nonrollable lines.
    /// </summary>
    public void AddFriendShip(int amount)
    {
        if(currentCharacter != null)
        {
            currentCharacter.friendShiplevel = currentCharacter.friendShiplevel + amount;

            if (currentCharacter.friendShiplevel > 100)
                currentCharacter.friendShiplevel = 100;

            currentCharacter._lastTalk = false;

        }
    }

    /// <summary>
    /// Maps the level to a sprite: 0 to sprite 0, 1–25 to 1, 26–50 to 2, 51–75 to 3, 76–99 to 4 and
    /// 100 to 5. These bands differ from ChecFriendship's, so level 25 shows sprite 1 but picks
    /// Friend lines. Levels outside 0–100 leave the sprite as it was.
    /// </summary>
    public void HeartSpawn()
    {
        // Heart meter
        _heartIcon.SetActive(true);
        if (currentCharacter.friendShiplevel == 0)
        {
            _heartSourceImage.sprite = _heartSprites[0];
        }
        else if ((currentCharacter.friendShiplevel > 0) && (currentCharacter.friendShiplevel <= 25))
        {
            _heartSourceImage.sprite = _heartSprites[1];
        }
        else if ((currentCharacter.friendShiplevel > 25) && (currentCharacter.friendShiplevel <= 50))
        {
            _heartSourceImage.sprite = _heartSprites[2];
        }
        else if ((currentCharacter.friendShiplevel > 50) && (currentCharacter.friendShiplevel <= 75))
        {
            _heartSourceImage.sprite = _heartSprites[3];
        }
        else if ((currentCharacter.friendShiplevel > 75) && (currentCharacter.friendShiplevel <= 99))
        {
            _heartSourceImage.sprite = _heartSprites[4];
        }

        else if (currentCharacter.friendShiplevel == 100)
        {
            _heartSourceImage.sprite = _heartSprites[5];
        }
    }

    /// <summary>
    /// Spawns the dust prefab 0.35 above and 0.1 behind the character, using this component's
    /// rotation.
    /// </summary>
    public void Poof()
    {
        Instantiate(GameManager.instance._dust, new Vector3(_characterInChat.transform.position.x, _characterInChat.transform.position.y + 0.35f, _characterInChat.transform.position.z + 0.1f), transform.rotation);
    }
    #endregion
}
