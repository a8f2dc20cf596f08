/*
 * Shows the in-game day and month from GameManager.CurrentTime each frame; Ready hands over to the
 * diary manager.
 */
using BrunoMikoski.TextJuicer;
using UnityEngine;
using UnityEngine.UI;

public class CalenderUpdate : MonoBehaviour
{
    public Text _day;
    public Text _month;

    public string[] _months;

    // Update is called once per frame
    void Update()

    {
        UpdateCalender();

    }

    public void UpdateCalender()
    {
        _day.text = GameManager.CurrentTime.Day.ToString();
        // Month runs from 1 to 12, so subtracting one indexes _months, which therefore needs
        // twelve names.
        _month.text = $"{_months[GameManager.CurrentTime.Month - 1]}";
    }

    public void Ready()
    {
        UIController.instance.diaryManager.ShowNewDiaryEntry();
    }

    public void SetInactive()
    {
        gameObject.SetActive(false);
    }

}
