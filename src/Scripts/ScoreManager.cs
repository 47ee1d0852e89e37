/*
 * Mirrors live snake statistics onto a HUD every frame. Each property forwards to the SnakeManager
 * of CardManager.Instance.MainC with nothing cached. Update writes eighteen labels and turns two
 * arrows to show the current and best direction against the camera roll. It then derives a safety
 * value from the angle between those arrows and sets a fill image from it.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
public class ScoreManager : MonoBehaviour
{
    private SnakeManager SM { get { return CardManager.Instance.MainC.snakeManager; } }
    /// <summary>
    /// 最佳穿宽
    /// </summary>
    public float bestBodyWidth { get { return SM.bestBodyWidth; } }
    /// <summary>
    /// 当前宽度
    /// </summary>
    public float nowBodyWidth { get { return SM.nowBodyWidth; } }
    /// <summary>
    /// 后代总数
    /// </summary>
    public int childCount { get { return (SM.dieCount + SM.dieChildCount-1)>=0? SM.dieCount + SM.dieChildCount - 1:0; } }
    /// <summary>
    /// 尾巴长度
    /// </summary>
    public float tailLenght { get { return SM.tailLenght; } }
    /// <summary>
    /// 迁移距离
    /// </summary>
    public float walkDistance { get {return SM.walkDistance; } }
    /// <summary>
    /// 当前速度
    /// </summary>
    public float speed { get {return SM.speed; } }
    /// <summary>
    /// 当前方向
    /// </summary>
    public Vector2 nowDir { get {return SM.nowDir; } }
    public Vector2 bestDir { get { return SM.bestDir; } }
    /// <summary>
    /// 头陨落数
    /// </summary>
    public int dieCount { get {return SM.dieCount; } }
    /// <summary>
    /// 后陨落数
    /// </summary>
    public int dieChildCount { get {return SM.dieChildCount; } }
    /// <summary>
    /// 尾部撞击
    /// </summary>
    public int tailKnockCount { get {return SM.tailKnockCount; } }
    /// <summary>
    /// 尾部宽度
    /// </summary>
    public float tailWidth { get {return SM.tailWidth; } }
    /// <summary>
    /// 近墙距离
    /// </summary>
    private float nearWall { get { return SM.nearWall; } }
    private float takeTime { get { return SM.takeTime; } }
    public Transform nowDirIm;
    public Transform bestDirIm;
    public Transform worldDirIm;
    public Image safeLevelShow;
    /// <summary>
    /// Update writes indices 0 to 17, so the list needs at least eighteen entries.
    /// </summary>
    public List<Text> texts = new List<Text>();
    private int i_Frames = 0;
    private float f_Fps = 0;
    /// <summary>
    /// 计算得出的安全水平
    /// </summary>
    private float safeLevel=0;
    public void InitScore()
    {
    }
    private float cardGameStartTimeP;
    // Start is called before the first frame update
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        texts[0].text = "最佳穿宽:" + bestBodyWidth;
        texts[1].text = "当前宽度:" + nowBodyWidth;
        texts[2].text = "后代总数:" + childCount;
        texts[3].text = "尾巴长度:" + tailLenght;
        texts[4].text = "迁移距离:" + walkDistance;
        texts[5].text = "当前速度:" + speed;
        texts[6].text = "当前方向:" + nowDir;
        texts[7].text = "头陨落数:" + dieCount;
        texts[8].text = "后陨落数:" + dieChildCount;
        texts[9].text = "尾部撞击:" + tailKnockCount;
        texts[10].text = "尾部宽度:" + tailWidth;
        texts[11].text = "最佳方向:" + bestDir;
        // Counts frames until a second of deltaTime has built up, then shows that count and starts
        // over.
        f_Fps += Time.deltaTime;
        if (f_Fps < 1)
        {
            i_Frames++;
        }
        else
        {
            texts[12].text = "润滑程度：" + i_Frames.ToString();
            f_Fps = 0;
            i_Frames = 0;
        }
        texts[13].text = "安全保障:" + safeLevel;
        texts[14].text = "世界角度:" + (int)Camera.main.transform.eulerAngles.z;
        texts[15].text = "近墙距离:" + nearWall;
        // The world arrow follows the camera roll offset by five degrees, and its angle is taken
        // off both direction arrows below.
        worldDirIm.localEulerAngles = new Vector3(0, 0, Camera.main.transform.eulerAngles.z- 5);
        // 计算当前方向的指示角度
        float angle = Vector2.Angle(nowDir, Vector2.up);
        float worldAngle = worldDirIm.localEulerAngles.z;
        // Vector2.Angle is unsigned, so the sign of x picks the side: (-1,0) gives 90 and (1,0)
        // gives 360-90=270, before the world angle is subtracted.
        if (nowDir.x < 0)
        {
            nowDirIm.localEulerAngles = new Vector3(0, 0, angle - worldAngle);
        }
        else
        {
            nowDirIm.localEulerAngles = new Vector3(0, 0, 360 - angle - worldAngle);
        }
        // 计算最佳方向的指示角度
        float bAngle = Vector2.Angle(bestDir, Vector2.up);
        if (bestDir.x < 0)
        {
            bestDirIm.localEulerAngles = new Vector3(0, 0, bAngle - worldAngle);
        }
        else
        {
            bestDirIm.localEulerAngles = new Vector3(0, 0, 360 - bAngle - worldAngle);
        }
        //计算当前安全系数
        safeLevel = Mathf.Abs(90 - Mathf.Abs(Mathf.Abs(nowDirIm.localEulerAngles.z % 180) - Mathf.Abs(bestDirIm.localEulerAngles.z % 180)));
        // 判断显示效果
        safeLevelShow.fillAmount = nearWall>8?safeLevel / 90:safeLevel / 135;
        texts[16].text = "豆子数量:" + SM.beanCount;
        // For 3725.5 seconds this gives 5.5 seconds, 62 minutes and 1 hour, shown as 01:02:05.500.
        float seconds = takeTime % 60f;
        int minutes = (int)(takeTime / 60f);
        int hours = minutes / 60;
        texts[17].text = "消耗时间: " + hours.ToString("00") + ":" + (minutes % 60).ToString("00") + ":" + seconds.ToString("00.000");
    }
}
