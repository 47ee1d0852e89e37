/*
 * Turns mouse or touch drags into drawn lines with optional colliders, plus tools to snap to,
 * highlight, erase and pan. Each frame Update refreshes the UI-hit flag and reads the pointer in
 * world space. It then shifts the pointer by any offset picked with the get-point tool, moves the
 * line camera there, and runs drawing, screen moving and line highlighting in that order. A press
 * builds a GameObject with LineRenderer, PencilLine and optionally a disabled trigger
 * EdgeCollider2D. Drags add points to listPoint in straight or curve mode, and curve mode drains
 * PenCapacity by distance. Release copies the rendered positions into the collider and the
 * PencilLine and stores it in pencilLines, where circle casts filtered by the "tail" tag can later
 * find it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PencilManager : MonoBehaviour
{

    public Color lineColor;
    public Material lineMaterial;
    public Transform Pencil;
    public Image PenCapacity;
    public Text PenPercent;
    /// <summary>
    /// 绘制出线条的消耗比例
    /// </summary>
    public float refillStep = 25;

    /// <summary>
    /// 拐点吸附范围
    /// </summary>
    public float lineFitDistance = 0.5f;


    /// <summary>
    /// Raw points of the line being drawn. Index 0 is the press point, snapped if fitting is on,
    /// and CreateLine clears the list on each new press.
    /// </summary>
    List<Vector2> listPoint = new List<Vector2>();

    /// <summary>
    /// True while no stroke is in progress. A press that starts a line sets it false and release
    /// sets it back to true. IsTouchUI only counts UI hovering while it is true, so dragging over
    /// UI mid-stroke keeps drawing.
    /// </summary>
    bool stopHolding = true;
    /// <summary>
    /// Cleared when the press landed on UI, so the hold and release branches of DrawLine skip that
    /// whole gesture.
    /// </summary>
    bool allowDrawing = true;
    public Transform pencilLineCamera;
    public PencilLineMove pencilLineMove;

    public bool isEndLess;
    public bool upLineCollison;//开启线条碰撞功能
    public bool upLineFit;//开启线条折点吸附功能
    /// <summary>
    /// Unsnapped position of the previous snapped curve sample. Once more than two points exist,
    /// the next sample writes it back over the snapped last point, so only the newest point stays
    /// snapped.
    /// </summary>
    Vector2 lastFitPoint;//记录最新一次线条吸附删除的点
    GameObject currentLine;
    LineRenderer currentLineRenderer;
    EdgeCollider2D edgeCollider2D;
    PencilLine currentPencilLine;
    public bool isCurveline = true;//绘制曲线
    public bool isStraightline;//绘制直线
    public List<PencilLine> pencilLines = new List<PencilLine>();
    public Transform wall;
    public Transform beanParent;
    private Vector3 curMousePosition;
    private Vector3 LastMosPos;
    public bool isRubberLine;//是否开启橡皮工具
    private List<PencilLine> selectLines = new List<PencilLine>();
    /// <summary>
    /// First highlighted line, or null when nothing tagged "tail" is under the pointer.
    /// </summary>
    public PencilLine CurrSelectLine { get { if (selectLines.Count > 0) { return selectLines[0]; } return null; } }
    public Vector2 CurrMousePosit { get { return curMousePosition; } }
    private bool isMoveLine; //是否开启移动线条工具
    private bool isMoveScreen; //是否开启移动屏幕工具
    private bool isGetPoint; //是否开启取点工具
    private bool isGetPointReady;
    public bool isTouchUI; //交互UI时候禁止绘图开关
    /// <summary>
    /// World offset subtracted from the pointer every frame. The get-point tool sets it, and
    /// release of a stroke or switching line moving on resets it to zero.
    /// </summary>
    private Vector3 getPointStep = Vector3.zero;

    /// <summary>
    /// Drawing needs one of the two line modes and is suspended while the get-point tool waits for
    /// its click.
    /// </summary>
    private bool CanDraw { get { return (isCurveline || isStraightline) && !isGetPoint; } }

    void Start()
    {
        Pencil.gameObject.SetActive(false);
    }
    void Update()
    {
        // Must run first, because DrawLine, MoveScreen and highlighting all read isTouchUI this
        // frame.
        IsTouchUI();
        curMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Applies the get-point offset before the camera follows and the stroke reads the
        // position.
        IfGetPointJustRead();
        PencilCameraFollow();
        if (CanDraw && !isTouchUI)
        {
            DrawLine();
        }
        MoveScreen();
        if (upLineCollison && !isTouchUI)
        {
            // Probes the previous frame's pointer, since LastMosPos is only updated on the next
            // line.
            LightCurrSelectLine(LastMosPos);
        }
        // Stores this frame's offset (and, in straight mode, axis-locked) position, so next frame
        // can detect movement and lock the axis.
        LastMosPos = curMousePosition;
    }
    /// <summary>
    /// 检测当前触屏位置是否位于UI上
    /// </summary>
    void IsTouchUI()
    {
        // A touch over UI counts only outside a stroke. If the touch is not over UI, the mouse
        // checks below still decide the flag.
        if (Input.touchCount > 0)
        {
            //如果触碰到UI  
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && this.stopHolding)
            {
                isTouchUI = true;
                return;
            }
        }
        if (EventSystem.current.IsPointerOverGameObject() && this.stopHolding)
        {
            isTouchUI = true;
        }
        else if (Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject != null)
        {
            // This branch ignores stopHolding, so holding the button while any UI element is
            // selected blocks drawing even mid-stroke.
            isTouchUI = true;
        }
        else
        {
            isTouchUI = false;
        }
    }

    /// <summary>
    /// Per-frame state machine over the left button. A press creates a line, a hold extends it, and
    /// a release finalizes or discards it.
    /// </summary>
    void DrawLine()
    {

        //绘图结束时
        if (PenCapacity.fillAmount <= 0.01f || !Input.GetMouseButton(0))
        {
            // Hides the pencil sprite when ink is nearly empty or the button is up.
            // MakePaintRefill shows it again on the next accepted curve segment.
            Pencil.gameObject.SetActive(false);
        }
        //在鼠标按下时生成对象
        if (Input.GetMouseButtonDown(0))
        {
            if (isTouchUI)
            {
                allowDrawing = false;
            }
            else
            {
                allowDrawing = true;
                stopHolding = false;
                CreateLine(curMousePosition);
            }
            // Game time runs at a tenth of normal speed from the press; the release branch sets it
            // back to 1.
            Time.timeScale = 0.1f;
        }
        //鼠标按下并移动 
        else if (Input.GetMouseButton(0) && !stopHolding && allowDrawing && PenCapacity.fillAmount > 0)
        {
            if (LastMosPos != curMousePosition)
            {
                if (isStraightline)
                {
                    // Locks the move to the dominant axis against the last frame's position. For
                    // example, from (0,0) to (3,1) y stays 0, giving (3,0).
                    if (Mathf.Abs(curMousePosition.x - LastMosPos.x) > Mathf.Abs(curMousePosition.y - LastMosPos.y))
                    {
                        curMousePosition.y = LastMosPos.y;
                    }
                    else
                    {
                        curMousePosition.x = LastMosPos.x;
                    }
                }
            }
            else
            {
                //当前鼠标没有移动铅笔不进行旋转
                Pencil.GetComponent<TrignometricRotation>().enabled = false;
            }
            Vector2 mousePosition = curMousePosition;

            // A point already in the list is skipped, so holding still adds nothing.
            if (!listPoint.Contains(mousePosition))
            {
                //直线绘图模式
                if (isStraightline)
                {
                    // The end point only changes when more than 0.4 units from the start.
                    // listPoint holds at most two points here, with index 1 overwritten each
                    // frame. Straight lines never call MakePaintRefill, so they use no ink.
                    if (Vector2.Distance(mousePosition, listPoint[0]) > 0.4f)
                    {
                        //添加线条拐点吸附
                        if (upLineCollison && upLineFit)
                        {
                            mousePosition = FitLinePoint(mousePosition);
                        }
                        //修改直线拐点
                        if (listPoint.Count == 1)
                        {
                            listPoint.Add(mousePosition);
                        }
                        else
                        {
                            listPoint[1] = mousePosition;
                        }

                        currentLineRenderer.positionCount = listPoint.Count;
                        currentLineRenderer.SetPositions(new Vector3[]{
                            listPoint[0],listPoint[1]
                        });
                    }
                }
                //曲线绘图模式
                else if (isCurveline)
                {
                    if (listPoint.Count > 1)
                    {
                        // a is the new move and b the last segment. For example, b (1,0) and a
                        // (-1,0.2) give a dot product of -1, so that sample is dropped.
                        Vector2 a = mousePosition - listPoint[listPoint.Count - 1];
                        Vector2 b = listPoint[listPoint.Count - 1] - listPoint[listPoint.Count - 2];
                        //获取移动点和上两个连线向量的夹角 如果大于90度 为防止扰动丢弃该临时线段
                        //如果开启了吸附模式 因为线段存在突变则不进行销毁
                        //吸附模式下 不会应为线段折转角度太大导致绘制失败
                        if (Vector2.Dot(a, b) > 0 || upLineFit)
                        {
                            // Samples are spaced more than 0.4 units apart; nearer moves are
                            // ignored until the pointer gets far enough.
                            if (Vector2.Distance(mousePosition, listPoint[listPoint.Count - 1]) > 0.4f)
                            {
                                //绘画耗材消耗
                                MakePaintRefill();
                                //添加线条拐点吸附
                                if (upLineCollison && upLineFit)
                                {
                                    // Keeps the unsnapped position so the next sample can restore
                                    // it.
                                    Vector2 tempPoint = mousePosition;
                                    mousePosition = FitLinePoint(mousePosition);
                                    //减少一个点
                                    if (listPoint.Count > 2)
                                    {
                                        listPoint[listPoint.Count - 1] = lastFitPoint;
                                    }
                                    lastFitPoint = tempPoint;
                                }

                                listPoint.Add(mousePosition);

                                List<Vector3> newPoints = new List<Vector3>();//曲线采样点
                                // Every eighth raw point plus the last become control points for
                                // MapController.GetCurvePoints, and its output replaces all
                                // renderer positions. With 20 raw points the controls are indices
                                // 0, 8, 16 and 19.
                                for (int i = 0; i < listPoint.Count; i += 8)
                                {
                                    newPoints.Add(listPoint[i]);
                                }
                                newPoints.Add(listPoint[listPoint.Count - 1]);
                                Vector3[] curvePoints = MapController.GetCurvePoints(newPoints.ToArray(), 10);
                                currentLineRenderer.positionCount = curvePoints.Length;
                                currentLineRenderer.SetPositions(curvePoints);

                            }
                        }
                    }
                    else if (listPoint.Count == 1)
                    {
                        // The second curve point is added without the direction check, ink cost or
                        // snapping, since there is no earlier segment to compare with.
                        if (Vector2.Distance(mousePosition, listPoint[0]) > 0.4f)
                        {
                            listPoint.Add(mousePosition);
                            currentLineRenderer.positionCount = listPoint.Count;
                            currentLineRenderer.SetPositions(new Vector3[]{
                                listPoint[0],listPoint[1]
                            });
                        }
                    }
                }
            }
        }
        //如果鼠标松开
        else if (Input.GetMouseButtonUp(0) && !stopHolding && allowDrawing)
        {
            // Only a release that ends a stroke started by this component reaches here.
            stopHolding = true;

            //记录折线顶点
            if (upLineCollison)
            {
                // The collider gets the rendered, smoothed positions rather than raw listPoint, so
                // snapping and hit tests follow the drawn shape. A single point would not form an
                // edge, hence the count check.
                List<Vector2> newPoints = new List<Vector2>();
                for (int i = 0; i < currentLineRenderer.positionCount; i++)
                {

                    newPoints.Add(currentLineRenderer.GetPosition(i));
                }
                if (newPoints.Count > 1)
                {
                    edgeCollider2D.points = newPoints.ToArray();
                }
            }

            //需要绘制两点以上
            if (currentLineRenderer.positionCount > 1)
            {
                // Only lines with at least two rendered positions are stored; shorter ones are
                // destroyed, so pencilLines holds only lines with at least one segment.
                Vector3[] points = new Vector3[currentLineRenderer.positionCount];
                currentLineRenderer.GetPositions(points);

                List<Vector3> linePoints = new List<Vector3>();
                for (int i = 0; i < points.Length; i++)
                {
                    linePoints.Add(points[i]);
                }

                currentPencilLine.points = linePoints;
                pencilLines.Add(currentPencilLine);
                //启用碰撞 
                if (upLineCollison)
                {
                    // The collider is enabled only after its points are set, so circle casts never
                    // find a line still being drawn.
                    edgeCollider2D.enabled = true;
                }
            }
            else
            {
                Destroy(currentLine);
            }
            // Drops the get-point offset, so the next stroke uses the raw pointer again.
            getPointStep = Vector3.zero;
            Pencil.gameObject.SetActive(false);
            Time.timeScale = 1f;
        }
    }
    /// <summary>
    /// Starts a line at the press point. The first point is snapped whenever fitting is on, even
    /// with collisions off, because FitLinePoint only needs existing colliders.
    /// </summary>
    void CreateLine(Vector2 mousePosition)
    {
        listPoint.Clear();
        //在第一个点实施吸附
        if (upLineFit)
        {
            mousePosition = FitLinePoint(mousePosition);
        }
        listPoint.Add(mousePosition);

        //设置生成对象的类型
        currentLine = new GameObject("Line");
        // Parenting under wall makes the line follow wall, because the renderer uses local
        // positions.
        currentLine.transform.parent = wall;
        currentLine.tag = "tail";
        currentLine.layer = 9;
        currentLineRenderer = currentLine.AddComponent<LineRenderer>();
        //添加碰撞体
        if (upLineCollison)
        {
            edgeCollider2D = currentLine.AddComponent<EdgeCollider2D>();
            edgeCollider2D.isTrigger = true;
            edgeCollider2D.enabled = false;
        }
        // PencilLine keeps back-references to its renderer and this manager, which highlighting
        // and erasing use through the collider.
        currentPencilLine = currentLine.AddComponent<PencilLine>();
        currentPencilLine.lineRenderer = currentLineRenderer;
        currentPencilLine.pencilManager = this;

        currentLineRenderer.sharedMaterial = lineMaterial;
        currentLineRenderer.positionCount = 0;
        currentLineRenderer.startWidth = 0.15f;
        currentLineRenderer.endWidth = 0.15f;
        currentLineRenderer.startColor = lineColor;
        currentLineRenderer.endColor = lineColor;
        currentLineRenderer.useWorldSpace = false;
        currentLineRenderer.numCapVertices = 2;

    }
    /// <summary>
    /// Returns the earliest stored line, or null when none exist.
    /// </summary>
    public PencilLine GetJinPencilLine()
    {
        if (pencilLines.Count > 0)
        {
            return pencilLines[0];
        }
        return null;
    }

    //补充颜料
    public void AddRefillStep(float _value = 0.1f)
    {
        // Adds ink and clamps it at 1; for example 0.95 plus 0.1 gives 1, shown as "100 %".
        _value = PenCapacity.fillAmount + _value > 1 ? 1 : PenCapacity.fillAmount + _value;
        PenCapacity.fillAmount = _value;
        PenPercent.text = Mathf.FloorToInt(PenCapacity.fillAmount * 100) + " %";
    }

    public void SetCurveLine(bool _is)
    {
        isCurveline = _is;
    }
    public void SetStraightLine(bool _is)
    {
        isStraightline = _is;
    }
    public void SetRubberLine(bool _is)
    {
        isRubberLine = _is;
    }
    public void SetMoveLine(bool _is)
    {
        isMoveLine = _is;
        if (isMoveLine)
        {
            pencilLineMove.UpLineMove();
            // Turning line moving on also drops the get-point offset.
            getPointStep = Vector3.zero;
        }
        else
        {
            pencilLineMove.OffLineMove();
        }
    }
    public void SetFitLine(bool _is)
    {
        upLineFit = _is;
    }
    public void SetMoveScreen(bool _is)
    {
        isMoveScreen = _is;
    }
    public void SetGetPoint(bool _is)
    {
        isGetPoint = _is;
        // Resets readiness, so the tool waits for a release before it accepts a pick.
        isGetPointReady = false;
    }

    void IfGetPointJustRead()
    {
        // Two-step pick. With the tool on, the first release off UI arms it. The next press off UI
        // stores the offset and turns the tool and its toggle off.
        if (isGetPoint && !isGetPointReady && Input.GetMouseButtonUp(0) && EventSystem.current.currentSelectedGameObject == null)
        {
            isGetPointReady = true;
        }
        if (isGetPointReady && Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
        {
            // Offset is the click minus the camera position with z zeroed. A click at (5,3) with
            // the camera at (2,1) gives (3,2), so later pointer positions shift by (-3,-2).
            getPointStep = curMousePosition - pencilLineCamera.position;
            getPointStep.z = 0;
            isGetPoint = false;
            isGetPointReady = false;
            CardManager.Instance.MazeC.painToolsPanel.getPoint.isOn = false;
        }
        // Runs every frame, so every later step in Update sees the shifted position.
        curMousePosition = curMousePosition - getPointStep;
    }


    void MoveScreen()
    {
        if (isMoveScreen && Input.GetMouseButton(0) && !isTouchUI)
        {
            // Puts topHead at the pointer minus topHeadPoivt's local position. A pointer at (10,4)
            // with local (2,1) gives (8,3), and the label shows the coordinates truncated to
            // integers.
            Vector2 r = CardManager.Instance.MazeC.topHeadPoivt.localPosition;
            Vector2 f = new Vector2(curMousePosition.x - r.x, curMousePosition.y - r.y);
            CardManager.Instance.MazeC.topHead.transform.position = f;
            CardManager.Instance.MazeC.painToolsPanel.mapPosition.text = "地图位置[" + (int)f.x + "," + (int)f.y + "]";
        }
    }
    /// <summary>
    /// 摄像机跟随绘笔头
    /// </summary>
    void PencilCameraFollow()
    {
        if (pencilLineCamera)
        {
            pencilLineCamera.position = new Vector3(curMousePosition.x, curMousePosition.y, -10);
        }
    }
    /// <summary>
    /// 根据两点间距离进行颜料消耗
    /// </summary>
    void MakePaintRefill()
    {
        // Cost uses the segment about to be added, from the last stored point to the unsnapped
        // pointer. With refillStep 25, a 0.5-unit segment removes 0.02.
        float distance = Vector2.Distance(listPoint[listPoint.Count - 1], curMousePosition);
        // The pencil sprite sits at the previous frame's pointer.
        Pencil.position = new Vector3(LastMosPos.x, LastMosPos.y, 0);
        Pencil.gameObject.SetActive(true);
        Pencil.GetComponent<TrignometricRotation>().enabled = true;
        //无限颜料模式
        if (!isEndLess)
        {
            PenCapacity.fillAmount = PenCapacity.fillAmount - distance / refillStep;
        }
        // The percentage is refreshed even in endless mode, where the fill stays unchanged.
        PenPercent.text = Mathf.FloorToInt(PenCapacity.fillAmount * 100) + " %";
    }


    /// <summary>
    /// Snaps a point within lineFitDistance, trying first the nearest vertex of a hit "tail"
    /// collider and then an earlier point of the current stroke. If neither applies, the point is
    /// returned unchanged.
    /// </summary>
    Vector2 FitLinePoint(Vector2 mousePosition)
    {
        Vector2 point = mousePosition;

        // A zero-distance circle cast works as an overlap test at the point and yields a single
        // hit.
        RaycastHit2D raycastHit = Physics2D.CircleCast(mousePosition, lineFitDistance, Vector2.zero, 0);
        if (raycastHit &&
            raycastHit.collider.tag == "tail")
        {
            EdgeCollider2D edgeCollider = raycastHit.collider.GetComponent<EdgeCollider2D>();
            //查找碰撞线段最近的点
            if (edgeCollider.pointCount > 0)
            {
                float distance = float.MaxValue;
                for (int i = 0; i < edgeCollider.pointCount; i++)
                {
                    float currDistance = Vector2.Distance(mousePosition, edgeCollider.points[i]);
                    if (currDistance < distance)
                    {
                        distance = currDistance;
                        point = edgeCollider.points[i];
                    }
                }
                // 不允许在端点吸附
                if (edgeCollider.pointCount < 3)
                {
                    //计算端点和碰撞直线最近点
                    float tempDis = Vector2.Distance(mousePosition, edgeCollider.points[0]);
                    // For a two-point collider, a point more than lineFitDistance from both ends
                    // is placed by distance ratio instead. With ends (0,0) and (10,0) and a point
                    // at (3,4), distance 5 gives ratio 0.5 and (5,0). Otherwise the nearest
                    // endpoint found above stays.
                    if (tempDis > lineFitDistance && tempDis < Vector2.Distance(edgeCollider.points[0], edgeCollider.points[edgeCollider.pointCount - 1]) - lineFitDistance)
                    {
                        //计算比值，得到吸附点
                        tempDis = tempDis / Vector2.Distance(edgeCollider.points[edgeCollider.pointCount - 1], edgeCollider.points[0]);
                        Vector2 lineDir = edgeCollider.points[edgeCollider.pointCount - 1] - edgeCollider.points[0];
                        point = edgeCollider.points[0] + lineDir * tempDis;
                    }
                }
            }
        }
        //自己线段碰撞
        else if (listPoint.Count > 10)
        {
            List<Vector2> listCheckPoint = new List<Vector2>();// 缓冲区域
            float distance = float.MaxValue;
            //获取落入缓冲区的点
            for (int i = 0; i < listPoint.Count - 5; i++)
            {
                if (lineFitDistance > Vector2.Distance(mousePosition, listPoint[i]))
                {
                    listCheckPoint.Add(listPoint[i]);
                }
            }
            // The nearest earlier point inside the circle wins; with none in range, the input
            // point stays.
            for (int j = 0; j < listCheckPoint.Count; j++)
            {
                float currDistance = Vector2.Distance(mousePosition, listCheckPoint[j]);
                if (distance > currDistance)
                {
                    distance = currDistance;
                    point = listCheckPoint[j];
                }
            }
        }
        return point;
    }
    /// <summary>
    /// Highlights the first hit line in cyan and whitens all highlighted lines when nothing tagged
    /// "tail" is hit. On release with the eraser on, it deletes lines or footprints. Returns every
    /// hit transform, or null if nothing was hit.
    /// </summary>
    public Transform[] LightCurrSelectLine(Vector2 mousePosition)
    {
        Transform[] hitTransform = null;
        RaycastHit2D[] raycastHits = Physics2D.CircleCastAll(mousePosition, lineFitDistance, Vector2.zero, 0);
        RaycastHit2D raycastHit = new RaycastHit2D();
        if (raycastHits != null && raycastHits.Length > 0)
        {
            // Only the first hit decides highlighting and erasing; hitTransform lists all hits.
            raycastHit = raycastHits[0];
            hitTransform = new Transform[raycastHits.Length];
            for (int i = 0; i < raycastHits.Length; i++)
            {
                hitTransform[i] = raycastHits[i].transform;
            }
        }

        // A default RaycastHit2D converts to false, so "no hit" falls through to the reset branch.
        if (raycastHit &&
            raycastHit.collider.tag == "tail")
        {
            PencilLine pencilLine = raycastHit.collider.GetComponent<PencilLine>();
            // selectLines can collect several lines if the first hit changes between frames with
            // no empty frame in between.
            if (!selectLines.Contains(pencilLine))
            {
                pencilLine.lineRenderer.startColor = Color.cyan;
                pencilLine.lineRenderer.endColor = Color.cyan;
                selectLines.Add(pencilLine);
            }
        }
        else if (selectLines.Count > 0)
        {
            for (int i = 0; i < selectLines.Count; i++)
            {
                selectLines[i].lineRenderer.startColor = Color.white;
                selectLines[i].lineRenderer.endColor = Color.white;
            }
            selectLines.Clear();
        }


        //线条橡皮
        if (isRubberLine && Input.GetMouseButtonUp(0) && selectLines.Count == 1)
        {
            // Erasing needs exactly one highlighted line. Removing it from both lists before
            // destroying it leaves no stale reference.
            PencilLine p = selectLines[0];
            pencilLines.Remove(p);
            selectLines.Remove(p);
            Destroy(p.gameObject);
        }
        //擦除脚印
        if (isRubberLine && Input.GetMouseButtonUp(0) && raycastHit && raycastHit.collider.tag == "footcolor")
        {
            // Footprints are matched by the "footcolor" tag of the first hit.
            Destroy(raycastHit.collider.gameObject);
        }
        return hitTransform;
    }

    /// <summary>
    /// 豆子点
    /// </summary>
    public void GreateBean(Vector3 beanPoint, GameObject beanPrefab, bool check = true, bool isPaintCarding = false)
    {
        // With check on, no bean is made if a child of beanParent already sits at the same
        // position, using Vector3's approximate equality.
        bool isCheck = false;
        if (check)
        {
            for (int i = 0; i < beanParent.childCount; i++)
            {
                if (beanPoint == beanParent.GetChild(i).position)
                {
                    isCheck = true;
                    break;
                }
            }
        }

        if (!isCheck)
        {
            GameObject bean = Instantiate(beanPrefab, beanParent);
            if (isPaintCarding)
            {
                // For isPaintCarding the copy loses its FoodBase component.
                Destroy(bean.GetComponent<FoodBase>());
            }
            bean.layer = 9;
            bean.GetComponent<SpriteRenderer>().color = Color.yellow;
            bean.transform.position = beanPoint;
        }
    }
    /// <summary>
    /// 清除所有绘画
    /// </summary>
    public void ClearAllLine()
    {
        // A line still being drawn is not in pencilLines, so it survives the clear.
        for (int i = 0; i < pencilLines.Count; i++)
        {
            Destroy(pencilLines[i].gameObject);
        }
        pencilLines.Clear();
        selectLines.Clear();
    }

    private void OnDrawGizmos()
    {
        // Editor gizmo at the pointer with radius 0.4, the minimum sample spacing used while
        // drawing.
        Gizmos.DrawWireSphere(curMousePosition, 0.4f);
    }
}
