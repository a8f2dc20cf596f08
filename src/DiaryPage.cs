/*
 * Records diary entries unlocked by activities and displays them. CheckDiary maps an activity to
 * an entry, and SaveDiary adds it to the save's diarySaves with the current time and marks a diary
 * as pending. ShowNewDiaryEntry later shows the first untriggered save in a pop-up and flags it as
 * triggered. Open builds list rows for all saved entries and refreshes the counter. Saves refer to
 * entries by their index in _diary, so reordering that array changes which entry each save points
 * to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.Analytics;

public class DiaryPage : UIPage
{
    [Serializable]
    public class Diary
    {
        public string name;
        /// <summary>
        /// Serialized data stored under the old field name still loads into this field.
        /// </summary>
        [FormerlySerializedAs("criteria")]
        public int activityNumber;
        public Criteria _criteria; 
        
        [Serializable]
        public enum Criteria
        {
            Day,
            Night,
            Both
        }

        public string _title;
        [TextArea(3, 5)]

        public string _description;
        public Sprite _photo;

        /// <summary>
        /// Holds the list row spawned for this entry at runtime. AddDiaryEntry skips entries that
        /// already have a row, so each entry is listed only once.
        /// </summary>
        public GameObject listItem;
    }
    public Text _diaryList;
    /// <summary>
    /// SaveDiary sets this flag and ShowNewDiaryEntry clears it.
    /// </summary>
    public bool diaryPending;
    /// <summary>
    /// DialogueManager sets this to false when an activity request is accepted.
    /// </summary>
    public bool _DiaryReady;

    public GameObject DiaryPopUp;
    public Animator DiaryPopUpController;
    public Image PopUpIcon;
    public GameObject notification;

    public GameObject _note;
    public Diary[] _diary;
    public GameObject _list;

    [Serializable]
    public class DiarySave
    {
        public int diaryNumber;
        public int activityNumber;
        public DateTime dateAchieved;
        public bool triggered;
    }

    public Text newDiaryTitle;
    public Text newDiaryDescription;

    public Button shareButton;

    /// <summary>
    /// Chooses month/day/year instead of day/month/year for the dates on list rows.
    /// </summary>
    public bool usDateFormat;

    /// <summary>
    /// With 5 saves and 40 defined entries, the counter reads 7/42.
    /// </summary>
    public void DisplayTotalDiaryEntries()
    {
        if(GameManager.instance._save.diarySaves != null)
            _diaryList.text = (GameManager.instance._save.diarySaves.Count + 2) + "/" + (_diary.Length + 2); //Plus 2 for tutorial diaries.
        else
            _diaryList.text = "2/" + (_diary.Length + 2); //Plus 2 for tutorial diaries.
    }
    /// <summary>
    /// Returns false when any save already has this activity number. Otherwise it saves the first
    /// entry for the activity and returns true, or returns false when no entry matches.
    /// </summary>
    public bool CheckDiary(int activityNum)
    {
        if (GameManager.instance._save.diarySaves != null)
        {
            for (int i = 0; i < GameManager.instance._save.diarySaves.Count; i++)
            {
                //If valyue exists
                if (activityNum == GameManager.instance._save.diarySaves[i].activityNumber)
                {
                    return false;
                }
            }
        }

        for (int i = 0; i < _diary.Length; i++)
        {
            if (activityNum == _diary[i].activityNumber)
            {
                SaveDiary(i);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Creates the save list if it is missing and ignores an entry number that is already saved.
    /// </summary>
    public void SaveDiary(int diaryNum)
    {
        if (GameManager.instance._save.diarySaves == null)
            GameManager.instance._save.diarySaves = new List<DiarySave>();

        for (int i = 0; i < GameManager.instance._save.diarySaves.Count; i++)
        {
            //If valyue exists
            if (GameManager.instance._save.diarySaves[i].diaryNumber == diaryNum)
            {
                return;
            }
        }

        //Saves the diary entry. This can be checked from the saved files.
        GameManager.instance._save.diarySaves.Add(new DiarySave
        {
            diaryNumber = diaryNum,
            activityNumber = _diary[diaryNum].activityNumber,
            dateAchieved = GameManager.CurrentTime,
            triggered = false
        });

        diaryPending = true;
    }

    /// <summary>
    /// Shows at most one untriggered save per call, and later ones wait for further calls. Setting
    /// triggered before DelaySave stops the same entry from popping up again.
    /// </summary>
    public void ShowNewDiaryEntry()
    {
        if (GameManager.instance._save.diarySaves != null)
        {
            for (int i = 0; i < GameManager.instance._save.diarySaves.Count; i++)
            {
                if (!GameManager.instance._save.diarySaves[i].triggered)
                {
                    if (GameManager.instance._save.diarySaves[i].diaryNumber == 34) //If tutorial is complete
                    {

                        AnalyticsEvent.TutorialComplete("Tutorial");
                        Debug.LogWarning("TUTORIAL_COMPLETE");
                    }
                    shareButton.interactable = true;
                    PopUpIcon.sprite = GetDiary(GameManager.instance._save.diarySaves[i])._photo;
                    newDiaryTitle.text = GetDiary(GameManager.instance._save.diarySaves[i])._title;
                    newDiaryDescription.text = GetDiary(GameManager.instance._save.diarySaves[i])._description;
                    DiaryPopUpController.SetTrigger("PopIn");

                    GameManager.instance._save.diarySaves[i].triggered = true;
                    GameManager.instance.DelaySave();

                    Notify();
                    notification.gameObject.SetActive(true);
                    diaryPending = false;
                    return; //Once we trigger just one, we are done!
                }
            }
        }
    }

    /// <summary>
    /// Shares the most recently saved entry, which may not be the one shown, and needs at least one
    /// save to exist.
    /// </summary>
    public void Share()
    {
        var diary = GetDiary(GameManager.instance._save.diarySaves[GameManager.instance._save.diarySaves.Count - 1]);
        GameManager.instance.StartCoroutine(GameManager.instance.shareManager.ShareDiary(diary));
    }

    public void FillDiaryEntries()
    {
        if (GameManager.instance._save.diarySaves != null)
        {
            for (int i = 0; i < GameManager.instance._save.diarySaves.Count; i++)
            {
                AddDiaryEntry(GameManager.instance._save.diarySaves[i]);
            }
        }
    }


    /// <summary>
    /// SetAsFirstSibling puts each new row at the top, so later saves appear above earlier ones.
    /// The note prefab needs children named Title, Description, Photo and Date.
    /// </summary>
    private void AddDiaryEntry(DiarySave diarySave)
    {
        var diary = GetDiary(diarySave);

        if (diary.listItem != null)
            return;

        GameObject _notes = Instantiate(_note, _list.transform);
        _notes.transform.SetAsFirstSibling();
        _notes.transform.Find("Title").GetComponent<Text>().text = diary._title;
        _notes.transform.Find("Description").GetComponent<Text>().text = diary._description;
        _notes.transform.Find("Photo").GetComponent<Image>().sprite = diary._photo;

        if (usDateFormat)
        {
            // The day and month are written without zero padding.
            _notes.transform.Find("Date").GetComponent<Text>().text = diarySave.dateAchieved.Month + "/" + diarySave.dateAchieved.Day + "/" + diarySave.dateAchieved.Year;        }
        else
        {
            _notes.transform.Find("Date").GetComponent<Text>().text = diarySave.dateAchieved.Day + "/" + diarySave.dateAchieved.Month + "/" + diarySave.dateAchieved.Year;
        }
        diary.listItem = _notes;
    }
    private Diary GetDiary(DiarySave save)
    {
        return _diary[save.diaryNumber];
    }

    /// <summary>
    /// Returns the index of the first entry for the activity, or -1 for a negative or unknown
    /// activity number.
    /// </summary>
    public int GetDiaryNumFromActivity(int activityNum)
    {
        if (activityNum < 0)
            return -1;

        for (int i = 0; i < _diary.Length; i++)
        {
            if (activityNum == _diary[i].activityNumber)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Adds rows for entries that are missing them, hides the notification badge and refreshes the
    /// counter.
    /// </summary>
    public override void Open()
    {
        base.Open();

        FillDiaryEntries();

        notification.gameObject.SetActive(false);
        DisplayTotalDiaryEntries();
    }
}
