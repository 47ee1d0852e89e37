/*
 * A row for one saved map card; each button passes the shown map name to the owning panel to show,
 * save or delete that card.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCardItem : MonoBehaviour
{
    public Text bestTalk;
    public Text bestName;
    public Text bestTime;
    public Text maperName;
    public Text mapName;
    public Text mapStar;

    [HideInInspector]
    public CardsSavePanel cardsSavePanel;

    public void ClickShow()
    {
        cardsSavePanel.ClickNowMapCardShow(mapName.text);
    }
    public void ClickSave()
    {
        cardsSavePanel.ClickNowMapCardSave(mapName.text);
    }



    public void ClickDelete()
    {
        cardsSavePanel.ClickDeleteSaveCardMap(mapName.text);
        // The row removes itself after the panel has handled the deletion.
        Destroy(this.gameObject);
    }

}
