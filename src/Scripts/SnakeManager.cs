/*
 * Owns the snake as a chain of PlayerController segments linked through parent and child, with
 * topHead at the front. It also holds the spawn settings and run statistics that ScoreManager
 * displays. CreateSnakeHead sets up or reuses the head, and CreateSnakeChild appends a segment
 * behind the last one. UpdateNextHead makes a given segment the new front and points the line
 * collider at it. In Study mode Start creates a head with isAIContro off; in Game mode Update
 * counts play time while the head lives and opens the pause panel on Escape.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 蛇管 
/// </summary>
public class SnakeManager : MonoBehaviour
{
    /// <summary>
    /// Front of the chain; every other segment is reached from it by following child.
    /// </summary>
    public PlayerController topHead;
    /// <summary>
    /// 线碰撞器
    /// </summary>
    public LineCollison lineCollison;
    /// <summary>
    /// 方向控制器
    /// </summary>
    public DirController dirController;
    [HideInInspector]
    public Vector3 startPoint = new Vector3(0f,5f,0);
    [HideInInspector]
    public Vector3 startPivot = Vector3.zero;
    [HideInInspector]
    public float startSpeed = 35f;
    [HideInInspector]
    public int rotateDir = 1;
    [HideInInspector]
    public float trailLength = 2f;
    [HideInInspector]
    public float trailLengthChild = 0.5f;
    [HideInInspector]
    public float trailWidth = 2.5f;
    [HideInInspector]
    public float trailWidthChild = 0.5f;
    /// <summary>
    /// 死亡标签
    /// </summary>
    [HideInInspector]
    public List<string> headDieTag = new List<string> { "tail", "wall" };
    /// <summary>
    /// 死亡标签
    /// </summary>
    [HideInInspector]
    public List<string> childDieTag = new List<string> { "wall"};
    /// <summary>
    /// 蛇预制体
    /// </summary>
    public GameObject snakePrefab;
    /// <summary>
    /// 最佳穿宽
    /// </summary>
    [HideInInspector]
    public float bestBodyWidth = 100;
    /// <summary>
    /// 当前宽度
    /// </summary>
    [HideInInspector]
    public float nowBodyWidth;
    /// <summary>
    /// 后代总数
    /// </summary>
    [HideInInspector]
    public int childCount;
    /// <summary>
    /// 尾巴长度
    /// </summary>
    [HideInInspector]
    public float tailLenght;
    /// <summary>
    /// 迁移距离
    /// </summary>
    [HideInInspector]
    private float _walkDistance;
    /// <summary>
    /// Forward and backward moves cancel: 10 with isGenerateUp and then 4 without leaves 6.
    /// </summary>
    public float walkDistance { get{ return Mathf.Abs(_walkDistance); }}
    /// <summary>
    /// 当前速度
    /// </summary>
    [HideInInspector]
    public float speed;
    /// <summary>
    /// 当前方向
    /// </summary>
    [HideInInspector]
    public Vector2 nowDir;
    /// <summary>
    /// 最佳方向
    /// </summary>
    [HideInInspector]
    public Vector2 bestDir;
    /// <summary>
    /// 头陨落数
    /// </summary>
    [HideInInspector]
    public int dieCount;
    /// <summary>
    /// 后陨落数
    /// </summary>
    [HideInInspector]
    public int dieChildCount;
    /// <summary>
    /// 尾部撞击
    /// </summary>
    [HideInInspector]
    public int tailKnockCount;
    /// <summary>
    /// 尾部宽度
    /// </summary>
    [HideInInspector]
    public float tailWidth;
    /// <summary>
    /// 尾部最长长度
    /// </summary>
    [HideInInspector]
    public float tailMaxWidth;
    /// <summary>
    /// 安全性
    /// </summary>
    [HideInInspector]
    public float safeLevel;
    /// <summary>
    /// 近墙距离
    /// </summary>
    [HideInInspector]
    public float nearWall;
    /// <summary>
    /// 豆子被吃数
    /// </summary>
    [HideInInspector]
    public float beanCount;
    [HideInInspector]
    public float takeTime;
    /// <summary>
    /// 更新记步
    /// </summary>
    public void UpdateWalkDistance(float dis)
    {
        // Nothing is added while dirController is unassigned.
        if (dirController)
        {
            _walkDistance += (dirController.isGenerateUp) ? dis : -dis;
        }
    }
    public void UpdateBestBodyWidth(Vector2 _a, Vector2 _b)
    {
        float _currentWidth = Vector2.Distance(_a, _b);
        // Keeps the minimum, while nowBodyWidth always takes the latest reading.
        if (_currentWidth < bestBodyWidth)
        {
            bestBodyWidth = _currentWidth;
        }
        nowBodyWidth = _currentWidth;
        // 计算距离墙的最近值
        float left = Vector2.Distance(_a, topHead.transform.position);
        float right = Vector2.Distance(_b, topHead.transform.position);
        // nearWall is the head's distance to the nearer of the two points.
        nearWall = (left < right) ? left : right;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (CardManager.Instance.cardType == CardType.Study )
        {
            CreateSnakeHead(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // 游戏模式
        if(CardManager.Instance.cardType == CardType.Game&&!topHead.isDied)
        {
            // The timer stops once the head dies or when not in Game mode.
            takeTime += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CardManager.Instance.MainC.pausePanel.ShowPanel();
            }
        }
    }
    /// <summary>
    /// 显示完成了
    /// </summary>
    /// <param name="isDone">Is done.</param>
    public void SnakeHeadFinsh(bool isDone)
    {
        CardManager.Instance.MainC.GameOver(isDone);
    }
    public void InitSnakePosition()
    {
        // 初始化头的位置
        topHead.transform.position = startPoint;
        topHead.poivt = startPivot;
    }
    /// <summary>
    /// 创建蛇头
    /// </summary>
    public void CreateSnakeHead(bool isAIC)
    {
        // The set panel's value overrides the startSpeed field on every call.
        startSpeed = CardManager.Instance.MainC.setPanel.startSpeed;
        // 如果蛇头为空值
        if(topHead == null)
        {
            GameObject go = Instantiate(snakePrefab);
            topHead = go.GetComponent<PlayerController>();
        }
        // 初始化头的位置
        topHead.transform.position = startPoint;
        topHead.poivt = startPivot;
        // 初始化头尾相关信息
        topHead.forwardPower = startSpeed;
        topHead.rotateDir = rotateDir;
        topHead.w_Length = trailLength;
        tailMaxWidth = trailLength;
        topHead.w_Width = trailWidth;
        topHead.isHead = true;
        topHead.isDied = false;
        topHead.babyTime = false;
        topHead.eatExperienceOver = false;
        topHead.isAIContro = isAIC;
        topHead.dieTag = headDieTag;
        topHead.SM = this;
        topHead.poivtDistance = Vector2.Distance(startPoint, startPivot);
        // The pivot distance is cut to two decimals first. With the default start (0,5,0) and
        // pivot zero it is 5, and 5*6.28 is 31.4, so withPoivt is 1.
        topHead.withPoivt = 31.4f / ((int)(Vector2.Distance(startPoint, startPivot) * 100) / 100f * 6.28f);
        topHead.InitSelf();
        // 更新最前沿头到这里
        UpdateNextHead(topHead);
        // 创建好之后，碰撞器开始初始化工作
        if (lineCollison)
        {
            // By now UpdateNextHead has handed the collider this head's trail renderer and
            // collider.
            lineCollison.On();
        }
    }
    /// <summary>
    /// 创建蛇身
    /// </summary>
    public void CreateSnakeChild(Color color)
    {
        // Starts at the front and follows child links to the last segment, so a new segment always
        // joins the tail end.
        PlayerController parent = topHead;
        // 找到最后一个脚
        while (parent.child!=null)
        {
            parent = parent.child;
        }
        // 获得脚的坐标
        PlayerController child;
        // 如果父线段有线段点
        if (parent.bottonlines.Count > 0)
        {
            // Spawns at the value Peek returns from the last segment's bottonlines when it has
            // any, otherwise at that segment's own position.
            child = Instantiate(snakePrefab, parent.bottonlines.Peek(), Quaternion.identity).GetComponent<PlayerController>();

        }
        else
        {
            child = Instantiate(snakePrefab, parent.transform.position, Quaternion.identity).GetComponent<PlayerController>();
        }
        // 设置颜色
        child.head.color = color;
        // 初始化身体相关信息
        child.poivtDistance = parent.poivtDistance;
        // Speed, pivot distance, withPoivt and the AI flag come from the segment ahead; length,
        // width and die tags use the child settings.
        child.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        child.forwardPower = parent.forwardPower;
        child.rotateDir = rotateDir;
        child.w_Length = trailLengthChild;
        child.w_Width = trailWidthChild;
        child.withPoivt = parent.withPoivt;
        child.dieTag = childDieTag;
        // 更新身体关系
        parent.child = child;
        child.parent = parent;
        // 设置属性
        child.isHead = false;
        child.isDied = false;
        // babyTime starts true for children and false for the head.
        child.babyTime = true;
        child.eatExperienceOver = false;
        child.isAIContro = parent.isAIContro;
        child.SM = this;
        childCount++;

        // All links and fields are set before InitSelf is called.
        child.InitSelf();
    }
    public void UpdateNextHead(PlayerController nextSnake)
    {
        topHead = nextSnake;
        // Only this side of the link is cleared; the old parent's child field is left as it is.
        topHead.parent = null;
        topHead.isHead = true;
        topHead.dieTag = headDieTag;
        if (lineCollison)
        {
            lineCollison.trailRenderer = nextSnake.trailRenderer;
            lineCollison.player = topHead.GetComponent<Collider2D>();
        }
    }
}
