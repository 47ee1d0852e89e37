/*
 * Shows the end-of-run summary for one map and decides whether this run becomes the map's record.
 * ShowPanel activates the panel and fills it through ShowData. ShowData compares the run time with
 * the saved best from SavePencilLine and sets isBest, which UpdateBestTalk and SaveData both read
 * later. Closing the panel calls SaveData, which writes the run only when isBest is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEndPanel : MonoBehaviour
{
    public Text playernameT;
    public Text timeT;
    public Text isDoneT;
    public Text mapNameT;
    public Slider mapStarS;
    public InputField talkIF;
    public List<GameObject> winShow = new List<GameObject>();

    public Text bestName;

    public Text bestTalk;
    public Text bestTime;

    float gameTime;
    bool isDone;
    /// <summary>
    /// Star rating from the saved map info, or 5 when the map has none; SaveData averages it with
    /// the slider.
    /// </summary>
    int bestStar = 5;



    bool isBest;
    public void ShowPanel(string _name, float _time, bool _isDone, string _mapName)
    {
        this.gameObject.SetActive(true);
        ShowData(_name, _time, _isDone, _mapName);
    }



    public void OnClickClosePanel()
    {
        SaveData();
        this.gameObject.SetActive(false);
    }


    void ShowData(string _name, float _time, bool _isDone, string _mapName)
    {
        gameTime = _time;
        isDone = _isDone;

        playernameT.text = _name;

        // Example: 3725.5 s gives seconds 5.5, minutes 62 and hours 1, shown as "01:02:05.500".
        float seconds = gameTime % 60;
        int minutes = (int)(gameTime / 60);
        int hours = minutes / 60;
        timeT.text = hours.ToString("00") + ":" + (minutes % 60).ToString("00") + ":" + seconds.ToString("00.000");

        isDoneT.text = isDone ? "是" : "否";
        mapNameT.text = _mapName;

        SavePencilLine.MLine ml = SavePencilLine.GetSaveMapInfo(_mapName);
        // A saved bestTimer of 0 counts as no record. A nonzero record faster than this run is
        // shown and blocks a new one, while an equal or faster finished run becomes the record.
        if (ml != null && ml.bestTimer != 0f && ml.bestTimer < _time)
        {
            bestName.text = ml.bestPlayerName;
            bestTalk.text = ml.talk;
            float bestSeconds = ml.bestTimer % 60;
            int bestMinutes = (int)(ml.bestTimer / 60);
            int bestHours = bestMinutes / 60;
            bestTime.text = bestHours.ToString("00") + ":" + bestMinutes.ToString("00") + ":" + bestSeconds.ToString("00.000");

            isBest = false;


            for (int i = 0; i < winShow.Count; i++)
            {
                winShow[i].SetActive(false);
            }
        }
        else if (isDone)
        {
            for (int i = 0; i < winShow.Count; i++)
            {
                winShow[i].SetActive(true);
            }
            isBest = true;
            bestName.text = _name;
            bestTalk.text = talkIF.text;
            bestTime.text = timeT.text;
        }
        else
        {
            bestTime.text = string.Empty;
            bestTalk.text = string.Empty;
            bestName.text = string.Empty;
            isBest = false;
        }
        if (ml != null)
        {
            mapStarS.value = bestStar = ml.star;
        }



    }

    public void UpdateBestTalk()
    {
        if (isBest)
        {
            bestTalk.text = talkIF.text;
        }
    }

    void SaveData()
    {
        CancelInvoke("UpdateBestTalk");

        if (isBest)
        {
            SavePencilLine sPl = new SavePencilLine();

            // The saved stars are the rounded mean of the slider and bestStar, and
            // Mathf.RoundToInt rounds halves to even: 4 and 5 give 4.5 and save 4, while 3 and 4
            // give 3.5 and save 4.
            sPl.UpdateMapChallInfo(mapNameT.text, playernameT.text, talkIF.text, Mathf.RoundToInt((mapStarS.value + bestStar) / 2), gameTime);
        }

    }
}
