/*
 * Keeps one stats file per map under persistentDataPath/SaveFile and lists those files. SaveFile
 * builds or updates an XML document of the snake's run figures and names the file after the map
 * seed in the Main game type, or after CardManager's readCradPassName otherwise. Every byte is
 * shifted on write, and the read steps in SaveFile and ShowAllSaveFileItem undo the shift before
 * parsing. Show rebuilds the list from disk, newest first, and ClearAllData deletes both the rows
 * and the files.
 */
using System.Xml;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveFilePanel : MonoBehaviour
{
    /// <summary>
    /// Scroll content parent holding one SaveFileItem row per file; its height is resized to fit
    /// the rows.
    /// </summary>
    public Transform context;

    public GameObject itemPrefab;

    public void Show()
    {
        this.gameObject.SetActive(true);
        ShowAllSaveFileItem();
    }

    /// <summary>
    /// Rewrites the file for the current map with the snake's figures. An existing, readable file
    /// has its elements updated in place; otherwise a new UserSaveFiles root is built with every
    /// element.
    /// </summary>
    public void SaveFile(SnakeManager snake)
    {
        //如果已有，修改，如果没有，新建
        string saveFileName = string.Empty;
        string type = string.Empty;
        if (CardManager.Instance.gameType == GameType.Main)
        {
            saveFileName = CardManager.Instance.MainC.setPanel.mapSeedPeek;
            type = "蛇道";
        }
        else
        {
            saveFileName = CardManager.Instance.readCradPassName;
            type = "迷宫";
        }

        // The same map name always gives the same path, so saving twice on one map overwrites one
        // file rather than adding another.
        string path = Application.persistentDataPath + "/SaveFile/" + saveFileName + ".dat";
        print(path);
        FileStream fs = null;
        XmlDocument xmld = new XmlDocument();
        xmld.XmlResolver = null;
        XmlElement nodeSave;
        bool isHave = false;
        // Creating the folder first lets File.Create below succeed on the first save.
        if (!Directory.Exists(Application.persistentDataPath + "/SaveFile"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/SaveFile");
        }
        if (File.Exists(path))
        {
            //读取
            try
            {

                FileStream saveFile = File.Open(path, FileMode.Open);
                byte[] mapBytes = new byte[saveFile.Length];
                saveFile.Read(mapBytes, 0, mapBytes.Length);
                // Undoes the write shift: even-index bytes drop by 1, with 0 wrapping to 255, and
                // odd-index bytes drop by 128 modulo 256. For example, odd 72 becomes 200 and even
                // 1 becomes 0.
                for (int i = 0; i < mapBytes.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        mapBytes[i] = mapBytes[i] - 1 < 0 ? (byte)255 : (byte)(mapBytes[i] - 1);
                    }
                    else
                    {
                        mapBytes[i] = mapBytes[i] - 128 < 0 ? (byte)(mapBytes[i] + 128) : (byte)(mapBytes[i] - 128);
                    }
                }
                saveFile.Close();

                Stream stream = new MemoryStream(mapBytes);//stream中保存文件流
                xmld.Load(stream);
                nodeSave = xmld.DocumentElement;


                if (nodeSave.GetElementsByTagName("UserSaveFiles") == null)
                {
                    nodeSave = xmld.CreateElement("UserSaveFiles");
                }
                // Only a fully decoded and parsed file sets isHave, so the update branch below
                // runs only on a document loaded from disk.
                isHave = true;
            }
            catch
            {
                nodeSave = xmld.CreateElement("UserSaveFiles");
            }
        }
        else
        {
            nodeSave = xmld.CreateElement("UserSaveFiles");
            isHave = false;
        }

        // The update branch reads nodelist[0] for each tag, so it relies on the loaded file
        // holding every element that the create branch writes.
        if (isHave)
        {
            XmlNodeList nodelist = nodeSave.GetElementsByTagName("地图类型");
            nodelist[0].InnerText = type;
            nodelist = nodeSave.GetElementsByTagName("地图名称");
            nodelist[0].InnerText = saveFileName;

            nodelist = nodeSave.GetElementsByTagName("地图完整");
            // The completeness flag for the "迷宫" type depends on a .by file of the same name under
            // Maps; the "蛇道" type is always marked "是".
            string havF = "否";
            if (type == "迷宫")
            {
                if (File.Exists(Application.persistentDataPath + "/Maps/" + saveFileName + ".by"))
                {
                    havF = "是";
                }
            }
            else
            {
                havF = "是";
            }
            nodelist[0].InnerText = havF;

            nodelist = nodeSave.GetElementsByTagName("游玩时间");

            // Same hours:minutes:seconds layout as the end panel; 125.25 s becomes "00:02:05.250".
            float seconds = snake.takeTime % 60;
            int minutes = (int)(snake.takeTime / 60);
            int hours = minutes / 60;
            nodelist[0].InnerText = hours.ToString("00") + ":" + (minutes % 60).ToString("00") + ":" + seconds.ToString("00.000");

            nodelist = nodeSave.GetElementsByTagName("行进速度");
            nodelist[0].InnerText = snake.startSpeed.ToString();
            nodelist = nodeSave.GetElementsByTagName("近墙极限");
            nodelist[0].InnerText = snake.nearWall.ToString();
            nodelist = nodeSave.GetElementsByTagName("最佳穿宽");
            nodelist[0].InnerText = snake.bestBodyWidth.ToString();
            nodelist = nodeSave.GetElementsByTagName("行进路程");
            nodelist[0].InnerText = snake.walkDistance.ToString();
            nodelist = nodeSave.GetElementsByTagName("尾部长度");
            nodelist[0].InnerText = snake.topHead.w_Length.ToString();
            nodelist = nodeSave.GetElementsByTagName("头部撞击");
            nodelist[0].InnerText = snake.dieCount.ToString();
            nodelist = nodeSave.GetElementsByTagName("尾部撞击");
            nodelist[0].InnerText = snake.tailKnockCount.ToString();
            nodelist = nodeSave.GetElementsByTagName("后辈陨落");
            nodelist[0].InnerText = snake.dieChildCount.ToString();
            nodelist = nodeSave.GetElementsByTagName("后辈总数");
            nodelist[0].InnerText = snake.childCount.ToString();



        }
        else
        {
            XmlElement childNode = xmld.CreateElement("地图类型");
            childNode.InnerText = type;
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("地图名称");
            childNode.InnerText = saveFileName;
            nodeSave.AppendChild(childNode);


            childNode = xmld.CreateElement("地图完整");
            string havF = "否";
            if (type == "迷宫")
            {
                if (File.Exists(Application.persistentDataPath + "/Maps/" + saveFileName + ".by"))
                {
                    havF = "是";
                }
            }
            else
            {
                havF = "是";
            }
            childNode.InnerText = havF;
            nodeSave.AppendChild(childNode);


            childNode = xmld.CreateElement("游玩时间");

            float seconds = snake.takeTime % 60;
            int minutes = (int)(snake.takeTime / 60);
            int hours = minutes / 60;

            childNode.InnerText = hours.ToString("00") + ":" + (minutes % 60).ToString("00") + ":" + seconds.ToString("00.000");
            nodeSave.AppendChild(childNode);

            childNode = xmld.CreateElement("行进速度");
            childNode.InnerText = snake.startSpeed.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("近墙极限");
            childNode.InnerText = snake.nearWall.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("最佳穿宽");
            childNode.InnerText = snake.bestBodyWidth.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("行进路程");
            childNode.InnerText = snake.walkDistance.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("尾部长度");
            childNode.InnerText = snake.topHead.w_Length.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("头部撞击");
            childNode.InnerText = snake.dieCount.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("尾部撞击");
            childNode.InnerText = snake.tailKnockCount.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("后辈陨落");
            childNode.InnerText = snake.dieChildCount.ToString();
            nodeSave.AppendChild(childNode);
            childNode = xmld.CreateElement("后辈总数");
            childNode.InnerText = snake.childCount.ToString();
            nodeSave.AppendChild(childNode);


            // Only the create branch attaches the root; in the update branch nodeSave is already
            // the loaded DocumentElement.
            xmld.AppendChild(nodeSave);

        }
        // File.Create truncates any older file at this path, so the file holds just this document.
        fs = File.Create(path);
        // The document is saved to memory first so that its bytes can be shifted before writing.
        Stream stream2 = new MemoryStream();
        xmld.Save(stream2);
        byte[] mapBytes2 = new byte[stream2.Length];
        // Saving leaves the stream position at the end, so it is rewound before the bytes are
        // copied out.
        stream2.Seek(0, SeekOrigin.Begin);
        stream2.Read(mapBytes2, 0, mapBytes2.Length);
        stream2.Close();
        // Even-index bytes gain 1 and odd-index bytes gain 128, both modulo 256. For example, even
        // 255 becomes 0 and odd 200 becomes 72, the exact reverse of the read loop.
        for (int i = 0; i < mapBytes2.Length; i++)
        {
            if (i % 2 == 0)
            {
                mapBytes2[i] = (byte)((mapBytes2[i] + 1) % 256);
            }
            else
            {
                mapBytes2[i] = (byte)((mapBytes2[i] + 128) % 256);
            }
        }
        fs.Write(mapBytes2, 0, mapBytes2.Length);
        fs.Close();
    }


    /// <summary>
    /// Rebuilds the list from scratch: it destroys the old rows, sorts the files newest first,
    /// fills one row per file from its decoded XML, then resizes the content.
    /// </summary>
    public void ShowAllSaveFileItem()
    {
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < context.childCount; i++)
        {
            Destroy(context.GetChild(i).gameObject);
        }

        string filesPath = Application.persistentDataPath + "/SaveFile/";
        if (!Directory.Exists(filesPath))
        {
            Directory.CreateDirectory(filesPath);
        }
        string[] files = Directory.GetFiles(filesPath);
        //排序
        System.DateTime[] dt = new System.DateTime[files.Length];
        for (int i = 0; i < files.Length; i++)
        {
            dt[i] = Directory.GetLastWriteTime(files[i]);
        }
        // For every pair i, j the two entries swap when dt[i] is later, which leaves both arrays
        // sorted newest first; times 1, 3, 2 end as 3, 2, 1. files is swapped alongside dt so each
        // name keeps its own time.
        for (int i = 0; i < dt.Length; i++)
        {
            for (int j = 0; j < dt.Length; j++)
            {
                if (j == i)
                {
                    continue;
                }
                if (dt[i] > dt[j])
                {
                    System.DateTime date = dt[j];
                    string value = files[j];
                    dt[j] = dt[i];
                    files[j] = files[i];
                    dt[i] = date;
                    files[i] = value;
                }
            }
        }
        for (int i = 0; i < files.Length; i++)
        {
            XmlDocument xmld = new XmlDocument();
            xmld.XmlResolver = null;
            XmlElement nodeSave;
            SaveFileItem sfi = Instantiate(itemPrefab).GetComponent<SaveFileItem>();
            sfi.transform.SetParent(context);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting.
            sfi.transform.localScale = Vector3.one;
            // Reading assumes each file decodes to a document holding every tag that SaveFile
            // writes.
            FileStream saveFile = File.Open(files[i], FileMode.Open);
            byte[] mapBytes = new byte[saveFile.Length];
            saveFile.Read(mapBytes, 0, mapBytes.Length);

            for (int j = 0; j < mapBytes.Length; j++)
            {
                if (j % 2 == 0)
                {
                    mapBytes[j] = mapBytes[j] - 1 < 0 ? (byte)255 : (byte)(mapBytes[j] - 1);
                }
                else
                {
                    mapBytes[j] = mapBytes[j] - 128 < 0 ? (byte)(mapBytes[j] + 128) : (byte)(mapBytes[j] - 128);
                }
            }
            saveFile.Close();

            Stream stream = new MemoryStream(mapBytes);//stream中保存文件流
            xmld.Load(stream);

            nodeSave = xmld.DocumentElement;
            XmlNodeList nodelist;
            nodelist = nodeSave.GetElementsByTagName("地图类型");
            sfi.mapType.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("地图名称");
            sfi.mapName.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("地图完整");
            // For "迷宫" rows, the completeness column is recomputed from whether the .by map exists
            // now, rather than taken from the stored value.
            if (sfi.mapType.text == "迷宫")
            {
                if (File.Exists(Application.persistentDataPath + "/Maps/" + sfi.mapName.text + ".by"))
                {
                    sfi.mapFun.text = "是";
                }
                else
                {
                    sfi.mapFun.text = "否";
                }
            }
            else
            {
                sfi.mapFun.text = nodelist[0].InnerText;
            }


            nodelist = nodeSave.GetElementsByTagName("游玩时间");
            sfi.playTime.text = nodelist[0].InnerText;

            nodelist = nodeSave.GetElementsByTagName("行进速度");
            sfi.speed.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("近墙极限");
            sfi.nearWall.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("最佳穿宽");
            sfi.bestGround.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("行进路程");
            sfi.walkDist.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("尾部长度");
            sfi.trailLenght.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("头部撞击");
            sfi.headBoom.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("尾部撞击");
            sfi.trailBoom.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("后辈陨落");
            sfi.childDie.text = nodelist[0].InnerText;
            nodelist = nodeSave.GetElementsByTagName("后辈总数");
            sfi.childCount.text = nodelist[0].InnerText;
        }

        // Each row gets 175 units of height, so 4 files give a content height of 700 while the
        // current width is kept.
        Vector2 v = new Vector2(0, files.Length * 175);
        RectTransform rtf = context.GetComponent<RectTransform>();
        v.x = rtf.sizeDelta.x;

        rtf.sizeDelta = v;


    }

    /// <summary>
    /// Removes the rows and every file in the SaveFile folder. A failing delete is swallowed, and
    /// the files after it in the list are left in place.
    /// </summary>
    public void ClearAllData()
    {
        for (int i = 0; i < context.childCount; i++)
        {
            Destroy(context.GetChild(i).gameObject);
        }
        string filesPath = Application.persistentDataPath + "/SaveFile/";
        if (!Directory.Exists(filesPath))
        {
            Directory.CreateDirectory(filesPath);
        }
        string[] files = Directory.GetFiles(filesPath);
        try
        {
            for (int i = 0; i < files.Length; i++)
            {
                File.Delete(files[i]);
            }
        }
        catch (System.Exception)
        {

        }
    }
}
