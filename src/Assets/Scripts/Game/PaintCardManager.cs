/*
 * Ties the pencil drawing system to saved maps. The maps can be saved, shown again, deleted or
 * cleared from the scene. StartInit must run first, because every other method uses the
 * SavePencilLine, player and pivot it stores. Showing a map reads an MLine and places the player
 * or its start points. It rebuilds each line as a tagged trigger LineRenderer registered with the
 * pencil manager, then respawns the beans. Clearing removes the lines, resets the player and
 * pivot, and destroys every bean.
 */
using UnityEngine;

public class PaintCardManager : MonoBehaviour
{
    /// <summary>
    /// Created fresh in each StartInit call. Other methods throw a null reference until then.
    /// </summary>
    private SavePencilLine savePencilLine;
    private PlayerController topHead;
    /// <summary>
    /// Optional. Null is allowed, and every use is guarded.
    /// </summary>
    private Transform topHeadPoivt;
    public GameObject beanPrefab;

    public void StartInit(PencilManager pm, PlayerController pc, Transform poivt = null)
    {
        //初始化绘图系统
        savePencilLine = new SavePencilLine();
        savePencilLine.pencilManager = pm;
        topHead = pc;
        topHeadPoivt = poivt;
    }

    /// <summary>
    /// 保存目前绘制地图
    /// </summary>
    ///
    public void SavePaintCardMap(string fileName = "")
    {
        // Uses the "playername" pref, or else a random 8-digit number that is not stored back. Two
        // saves without a name can therefore get different numbers.
        savePencilLine.AddAllLine(PlayerPrefs.GetString("playername", MRandom.Next(10000000, 99999999).ToString()));
        savePencilLine.Save(fileName);
    }

    public void ShowSaveCardMap(string fileName = "")
    {
        // A null result is ignored by SetGameMap. The map is drawn over whatever the scene already
        // holds, because nothing is cleared here.
        SavePencilLine.MLine mLine = SavePencilLine.GetSaveMapInfo(fileName);
        SetGameMap(mLine);
    }

    public void DeleteSaveCardMap(string fileName)
    {
        savePencilLine.Delete(fileName);
        ClearScenceCardMap();
    }

    /// <summary>
    /// 清除画布内容
    /// </summary>
    /// 
    public void ClearScenceCardMap()
    {
        savePencilLine.pencilManager.ClearAllLine();
        // Puts the player back at (0, 5, 0) and the pivot at the origin.
        topHead.transform.position = new Vector3(0, 5, 0);
        if (topHeadPoivt)
        {
            topHeadPoivt.position = Vector3.zero;
        }
        Transform tf = savePencilLine.pencilManager.beanParent;
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is visited.
        for (int i = 0; i < tf.childCount; i++)
        {
            Destroy(tf.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 播种方式
    /// 在主角当前位置，播下豆子，豆子增加了碰撞信息
    /// </summary>
    public void GreatePhotoBean(bool isPaintCarding =false)
    {
        savePencilLine.pencilManager.GreateBean(topHead.transform.position, beanPrefab, isPaintCarding, false);
    }
    public void SetGameMap(SavePencilLine.MLine _mLine)
    {
        if (_mLine == null)
        {
            return;
        }
        // Only the first two entries are read, as x and y, and z is set to 0.
        Vector3 snakeStartPosition = new Vector3((float)_mLine.snakePoint[0], (float)_mLine.snakePoint[1], 0);
        Vector3 pivotStartPosition = new Vector3((float)_mLine.snakePoivtPoint[0], (float)_mLine.snakePoivtPoint[1], 0);
        //设置玩家元素位置
        if (topHead.SM)
        {
            topHead.SM.startPoint = snakeStartPosition;
            topHead.SM.startPivot = pivotStartPosition;
        }
        else
        {
            topHead.transform.position = snakeStartPosition;
            topHead.poivt = pivotStartPosition;
            if (topHeadPoivt)
            {
                // Turns the pivot into an offset from the player. For example, a player at (2, 3)
                // and a pivot at (2, 4) give a local position of (0, 1).
                topHeadPoivt.localPosition = pivotStartPosition - topHead.transform.position;
            }
        }

        //初始化线条
        for (int l = 0; l < _mLine.mLines.Length; l++)
        {
            SavePencilLine.Line line = _mLine.mLines[l];

            double[] storLine = line.linePoints;//线数据
            double[] storCo = line.color;//颜色数据
            double[] storPo = line.position;//位置数据
            // Points are stored flat as x0, y0, x1, y1 and so on. Six values give three points,
            // and an odd trailing value is dropped by the integer division.
            Vector2[] lineNum = new Vector2[storLine.GetLength(0) / 2];
            for (int i = 0, j = 0; i < lineNum.Length; i++, j += 2)
            {
                lineNum[i] = new Vector2((float)storLine[j], (float)storLine[j + 1]);
            }
            // Needs at least four entries, read as RGBA.
            Color color = new Color((float)storCo[0], (float)storCo[1], (float)storCo[2], (float)storCo[3]);
            Vector3 position = new Vector3((float)storPo[0], (float)storPo[1], 0f);

            CreateLine(lineNum, position, color);
        }
        //初始化豆子
        for (int i = 0; i < _mLine.mbeans.Length; i++)
        {
            Vector2 bean = new Vector2((float)_mLine.mbeans[i].points[0], (float)_mLine.mbeans[i].points[1]);
            savePencilLine.pencilManager.GreateBean(bean, beanPrefab, false);
        }
    }
    private void CreateLine(Vector2[] _point, Vector3 posit, Color _color)
    {
        // Each rebuilt line goes under the manager's wall on layer 9 with the tag "tail", with a
        // trigger edge collider. It is added to the manager's pencilLines list.
        GameObject currentLine = new GameObject("Line");

        currentLine.transform.SetParent(savePencilLine.pencilManager.wall);
        currentLine.transform.position = posit;
        currentLine.tag = "tail";

        currentLine.layer = 9;
        LineRenderer currentLineRenderer = currentLine.AddComponent<LineRenderer>();

        EdgeCollider2D edgeCollider2D = currentLine.AddComponent<EdgeCollider2D>();

        edgeCollider2D.isTrigger = true;
        edgeCollider2D.enabled = true;
        // Collider points are local to the object, which matches the renderer's useWorldSpace
        // false, so the collider lies on the drawn line.
        edgeCollider2D.points = _point;

        PencilLine currentPencilLine = currentLine.AddComponent<PencilLine>();
        currentPencilLine.lineRenderer = currentLineRenderer;
        currentPencilLine.pencilManager = savePencilLine.pencilManager;
        currentPencilLine.pencilManager.pencilLines.Add(currentPencilLine);

        currentLineRenderer.sharedMaterial = currentPencilLine.pencilManager.lineMaterial;
        // Has to be set before SetPosition, which only accepts indices below positionCount.
        currentLineRenderer.positionCount = _point.Length;
        currentLineRenderer.startWidth = 0.15f;
        currentLineRenderer.endWidth = 0.15f;
        currentLineRenderer.startColor = _color;
        currentLineRenderer.endColor = _color;
        currentLineRenderer.useWorldSpace = false;
        currentLineRenderer.numCapVertices = 2;

        for (int i = 0; i < _point.Length; i++)
        {
            currentLineRenderer.SetPosition(i, _point[i]);
        }
    }
}
