/*
 * Drives the saved-maps panel: it slides the panel open and shut, lists every file in the Maps
 * folder under persistentDataPath as a card item, and passes show, save, clear, delete and play
 * clicks to the pencil-map controller reached through CardManager.Instance.MazeC. The list reuses
 * the card children already under itemContext before it instantiates new ones, skips child 0 every
 * time, and sizes the content rect at 85 units per card. The text in nowMapCard is the shared
 * current-map name: show writes it, clear and delete empty it, and save and play read it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CardsSavePanel : MonoBehaviour {
    public GameObject itemPrefab;
    public Transform itemContext;
    /// <summary>
    /// Panel whose top offset is 0 when closed and 550 when open; ClickShowNavMenu reads the
    /// current value to decide which way to move it.
    /// </summary>
    public RectTransform rectTransform;
    public InputField nowMapCard;
    public GameObject nativeMapPanel;
    public GameObject internetMapPanel;
    public Toggle toggleNav;

    public void ClickShowNavMenu() {
        // Only an exact 0 counts as closed, and any other offset collapses the panel. Opening
        // rebuilds the card list so that files saved since the last view appear.
        if(rectTransform.offsetMax.y == 0) {
            rectTransform.offsetMax = new Vector2(0, 550);
            ShowAllMapCardItem();
        } else {
            rectTransform.offsetMax = new Vector2(0, 0);
            toggleNav.isOn = true;
        }


    }

    /// <summary>
    /// Exactly one of the two map panels is shown: the local one when the toggle is on, the other
    /// one otherwise.
    /// </summary>
    public void ClickShowToggleSelectPanel() {
        if (toggleNav.isOn) {
            nativeMapPanel.SetActive(true);
            internetMapPanel.SetActive(false);
        }
        else {
            nativeMapPanel.SetActive(false);
            internetMapPanel.SetActive(true);
        }
    }

    void ShowAllMapCardItem() {
        // A missing folder is created and the method returns at once. The existing card children
        // are then left as they were, and the content size is not recomputed.
        if (!Directory.Exists(Application.persistentDataPath + "/Maps")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/Maps");
            return;
        }

        string[] files = Directory.GetFiles(Application.persistentDataPath + "/Maps/");

        // Child 0 of itemContext is not a card, so the reusable cards are children 1 to
        // childCount-1, reached with GetChild(i + 1). For example, 4 children give 3 cards to
        // reuse.
        int currChildCount = itemContext.childCount - 1;
        int i = 0;
        //先用缓存的
        for (; i < files.Length && i < currChildCount; i++) {
            MapCardItem mci = itemContext.GetChild(i + 1).GetComponent<MapCardItem>();
            mci.transform.SetParent(itemContext);
            // The card name is the last '/'-separated segment with every '.by' removed, so
            // .../Maps/castle.by shows castle, which is also the key GetSaveMapInfo expects.
            string[] currFileP = files[i].Split('/');
            string fileName = currFileP[currFileP.Length - 1];
            fileName = fileName.Replace(".by", string.Empty);
            mci.mapName.text = fileName;
            SavePencilLine.MLine ml = SavePencilLine.GetSaveMapInfo(fileName);
            // Null means the file is missing or failed to deserialize. The card's text fields are
            // then blanked so that nothing from its previous map remains.
            if(ml!=null) {
                mci.bestName.text = ml.bestPlayerName;
                mci.bestTalk.text = ml.talk;
                string strstar = string.Empty;
                // One filled star is added per rating point, so a rating of 0 or less gives an
                // empty string.
                for (int j = 1; j <= ml.star; j++) {
                    strstar += "★";
                }
                mci.mapStar.text = strstar;
                mci.maperName.text = ml.creater;
                // A best time of 0 means there is no record. Otherwise the time is split up:
                // 3725.5 gives second 5.5, minute 62 and hour 1, shown as 01:02:05.500.
                if(ml.bestTimer!=0) {
                    float second = ml.bestTimer % 60;
                    int minute = (int)(ml.bestTimer / 60);
                    int hour = minute / 60;
                    mci.bestTime.text = hour.ToString("00") + ":" + (minute % 60).ToString("00") + ":" + second.ToString("00.000");
                } else {
                    mci.bestTime.text =string.Empty;
                }
            } else {
                mci.bestName.text = string.Empty;
                mci.bestTalk.text = string.Empty;
                mci.bestTime.text = string.Empty;
                mci.mapStar.text = string.Empty;
                mci.maperName.text = string.Empty;
            }
            mci.gameObject.SetActive(true);
        }
        //实例化新的预制件体
        for (; i < files.Length; i++) {
            // Files beyond the cached cards get new instances. Only these need cardsSavePanel set,
            // and their scale is reset to one after they are parented under the container.
            MapCardItem mci = Instantiate(itemPrefab).GetComponent<MapCardItem>();
            mci.cardsSavePanel = this;
            mci.transform.SetParent(itemContext);
            mci.transform.localScale = Vector3.one;
            string[] currFileP = files[i].Split('/');
            string fileName = currFileP[currFileP.Length - 1];
            fileName = fileName.Replace(".by", string.Empty);
            mci.mapName.text = fileName;
            SavePencilLine.MLine ml = SavePencilLine.GetSaveMapInfo(fileName);
            if (ml != null) {
                mci.bestName.text = ml.bestPlayerName;
                mci.bestTalk.text = ml.talk;
                string strstar = string.Empty;
                for (int j = 1; j <= ml.star; j++) {
                    strstar += "★";
                }
                mci.mapStar.text = strstar;
                mci.maperName.text = ml.creater;
                if (ml.bestTimer != 0) {
                    float second = ml.bestTimer % 60;
                    int minute = (int)(ml.bestTimer / 60);
                    int hour = minute / 60;
                    mci.bestTime.text = hour.ToString("00") + ":" + (minute % 60).ToString("00") + ":" + second.ToString("00.000");
                } else {
                    mci.bestTime.text = string.Empty;
                }
            } else {
                mci.bestName.text = string.Empty;
                mci.bestTalk.text = string.Empty;
                mci.bestTime.text = string.Empty;
            }
        }
        //禁用多余的
        for (; i < currChildCount; i++) {
            itemContext.GetChild(i + 1).gameObject.SetActive(false);
        }
        // Height is 40 plus 85 per file and the width is kept: 3 files give 40 + 255 = 295.
        Vector2 currConSize = new Vector2(0, 40 + files.Length * 85);
        RectTransform currContextRect = itemContext.GetComponent<RectTransform>();
        currConSize.x = currContextRect.sizeDelta.x;
        currContextRect.sizeDelta = currConSize;

    }

    /// <summary>
    /// An empty argument falls back to the name in nowMapCard. It is captured before
    /// ClickNowMapCardClear empties the field.
    /// </summary>
    public void ClickNowMapCardShow(string path = "") {
        if (path == string.Empty)
            path = nowMapCard.text;
        ClickNowMapCardClear();
        // This branch runs only when both the argument and the field were empty. The field has
        // just been cleared, so an empty name is passed on.
        if (path == string.Empty)
            CardManager.Instance.MazeC.PCM.ShowSaveCardMap(nowMapCard.text);
        else {
            CardManager.Instance.MazeC.PCM.ShowSaveCardMap(path);
            // The shown name is written back so that save, delete and play act on this map.
            nowMapCard.text = path;
        }
    }

    public void ClickNowMapCardSave(string path = "") {
        if (path == string.Empty)
            CardManager.Instance.MazeC.PCM.SavePaintCardMap(nowMapCard.text);
        else {
            CardManager.Instance.MazeC.PCM.SavePaintCardMap(path);
        }

        // Relists the folder so that a newly saved file appears as a card.
        ShowAllMapCardItem();
    }

    public void ClickNowMapCardClear() {
        nowMapCard.text = string.Empty;
        CardManager.Instance.MazeC.PCM.ClearScenceCardMap();
    }

    public void ClickDeleteSaveCardMap(string path="") {
        nowMapCard.text = string.Empty;
        CardManager.Instance.MazeC.PCM.DeleteSaveCardMap(path);
        // The count leaves out the non-card child 0 and one more for the deleted card: 5 children
        // give 40 + 3 * 85 = 295.
        Vector2 currConSize = new Vector2(0, 40 + (itemContext.childCount - 2) * 85);
        RectTransform currContextRect = itemContext.GetComponent<RectTransform>();
        currConSize.x = currContextRect.sizeDelta.x;
        currContextRect.sizeDelta = currConSize;
    }

    public void ClickPlay() {
        // Play needs a map name, so nothing happens while the field is empty.
        if (nowMapCard.text == string.Empty)
            return;
        CardManager.Instance.gameType = GameType.Maze;
        CardManager.Instance.readCradPassName = nowMapCard.text;
        CardManager.Instance.MazeC.OnClickToMainCard();

    }

    /// <summary>
    /// 重新加载本地保存的地图到铅笔画界面
    /// </summary>
    public void OnClickBackMainCard() {
        CardManager.Instance.ReLoadMainCard(CardManager.Instance.MazeC.loadPanel);
    }

}
