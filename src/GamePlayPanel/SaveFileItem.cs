/*
 * A row for one saved play record: restart picks the Main or Maze game type from the map type text
 * and reloads by map name, and delete removes the matching .dat file.
 */
using System.IO;
using UnityEngine.UI;

using UnityEngine;

public class SaveFileItem : MonoBehaviour
{
    public Text mapType;
    public InputField mapName;
    public Text mapFun;
    public Text playTime;
    public Text speed;
    public Text nearWall;
    public Text bestGround;
    public Text walkDist;
    public Text trailLenght;
    public Text headBoom;
    public Text trailBoom;
    public Text childDie;
    public Text childCount;

    public void Init()
    {

    }

    public void OnClickGoChall()
    {
    }

    public void OnClickReStart()
    {
        // The Main branch uses the map name as the replay seed; the Maze branch also needs mapFun
        // to match.
        if (mapType.text == "蛇道")
        {
            CardManager.Instance.gameType = GameType.Main;
            CardManager.Instance.rePlaySeed = mapName.text;
            CardManager.Instance.ReLoadMainCard(CardManager.Instance.MainC.loadPanel);
        }
        if (mapType.text == "迷宫" && mapFun.text == "是")
        {
            CardManager.Instance.gameType = GameType.Maze;
            CardManager.Instance.readCradPassName = mapName.text;
            CardManager.Instance.MainC.OnClickReLoadCard();
        }
    }

    public void OnClickDeleteSaveFile()
    {
        string path = Application.persistentDataPath + "/SaveFile/" + mapName.text + ".dat";
        // The row is destroyed only when the file existed; otherwise nothing changes.
        if (File.Exists(path))
        {
            File.Delete(path);
            Destroy(this.gameObject);
        }
    }







}
