/*
 * Builds and scrolls a pair of boundary lines, each kept as densityV control points and drawn as a
 * Catmull-Rom spline into a LineRenderer and an EdgeCollider2D. The instance with no leftLineIs
 * acts as the left line: MapStartMake fills it from DirController rows and hands the same rows to
 * rightLineIs.MakeStart. The right line keeps the right-hand points plus lifePath, the midpoints
 * between the two lines. In Update the left line watches the snake's top head; when the head nears
 * either end it fetches a new row, shifts its points by one toward that end and forwards the row
 * to the right line through MakeUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Linq;

public class MapController : MonoBehaviour
{
    #region 样条线初始化参数
    [HideInInspector]
    public Vector2[] lifePath;
    /// <summary>
    /// Control points with index 0 at the top and densityV - 1 at the bottom; Update and MakeUpdate
    /// keep this order while scrolling.
    /// </summary>
    Vector3[] lines;

    public Vector3 lineL = new Vector3(-12.5f, 0, 0);
    public float startHight = 12;
    public float endHight = -12;
    public int densityV = 10;
    float step;
    public float curveRange = 5;
    public Vector3 stepVect = new Vector3(0, 0.02f, 0);
    public Canvas canvas;

    public float distanceWhitPlayer = 2;

    float topCurveX;
    float topCurveY;
    Vector3[] vector3s;
    Vector3 mousePosit;
    Vector3 mousePosition;
    public LineRenderer line;
    public EdgeCollider2D lineColl;
    public Vector3 topLinePosition;
    public Vector3 bottonLinePosition;

    public MapController rightLineIs;
    public MapController leftLineIs;
    #endregion

    /// <summary>
    /// Holds the last two move directions, 1 for up and 0 for down; a sum of 1 means the direction
    /// just changed. The array starts all zero, so a first move up counts as a change.
    /// </summary>
    uint[] ischange = new uint[2];

    public DirController dirController;

    Vector2[] points;

    public Vector2 MapStartMake()//初始化不受玩家靠近控制。
    {
        enabled = true;
        if (leftLineIs == null)
        {
            lines = new Vector3[densityV];
            // For example startHight 12, endHight -12 and densityV 10 give 2.4, truncated to 2
            // below.
            step = (startHight - endHight) / (densityV);
            step = (int)step;//去掉暴露出的空气墙问题

            List<Vector2[]> points = new List<Vector2[]>();

            // DirController's replays reset to (0, startHight, 0) and count with densityV, so
            // these are copied over before Init.
            dirController.transform.position = new Vector3(0, startHight, 0);


            dirController.densityV = densityV;
            dirController.startHight = startHight;

            dirController.Init();

            for (int i = 0; i < densityV; i++)
            {

                Vector2[] endPoint = new Vector2[2];
                // Each row holds the left point at [0] and the right point at [1]; this line keeps
                // [0] and passes the full rows on.
                dirController.GetRandomPoints(true, step).CopyTo(endPoint, 0);
                points.Add(endPoint);

                
                lines[i] = points[i][0];
            }

            topLinePosition = lines[0];
            bottonLinePosition = lines[densityV - 1];

            // Logs an error when the two ends lie closer than 2.2 times distanceWhitPlayer;
            // generation continues anyway.
            if(Vector3.Distance(topLinePosition,bottonLinePosition) < Math.Abs(distanceWhitPlayer * 2.2f))
            {
                Debug.LogError("left Top and Botton 过近 " + Vector3.Distance(topLinePosition, bottonLinePosition));
            }

            DrawPathHelper(lines);
            line.GetComponent<Collider2D>().enabled = true;


            // Requires rightLineIs to be set; the returned value is the middle of the right line's
            // lifePath.
            return rightLineIs.MakeStart(points);
        }


        // Right-line instances do nothing here and return zero.
        return Vector2.zero;
    }

    private void Update()
    {
        if (leftLineIs == null)//标记左右线的标志！
        {
            if (Vector3.Distance(CardManager.Instance.MainC.snakeManager.topHead.transform.position, topLinePosition) < distanceWhitPlayer)
            {
                dirController.isGenerateUp = true;

                ischange[1] = ischange[0];
                ischange[0] = 1;

                // For example, after a move down (0, 0), a move up gives (1, 0) with sum 1 and
                // uses the backtracking call; a second move up gives (1, 1) and uses the normal
                // call.
                if (ischange[0] + ischange[1] == 1)
                {
                    // Moving up passes false, the direction DirController treats as stepping
                    // upward.
                    points = dirController.GetRandomPointsForOther(false, step);
                }
                else
                {
                    points = dirController.GetRandomPoints(false, step);
                }

                // Shifting from the bottom end copies each entry before it is overwritten; the old
                // bottom point is dropped to make room at index 0.
                for (int i = densityV - 1; i > 0; i--)
                {
                    lines[i] = lines[i - 1];
                }

                lines[0] = points[0];

                topLinePosition = lines[0];

                bottonLinePosition = lines[densityV - 1];
                DrawPathHelper(lines);

                // In MakeUpdate false inserts at the top, matching the shift just made here.
                rightLineIs.MakeUpdate(points, false);
            }
            else if (Vector3.Distance(CardManager.Instance.MainC.snakeManager.topHead.transform.position, bottonLinePosition) < distanceWhitPlayer)
            {
                dirController.isGenerateUp = false;

                ischange[1] = ischange[0];
                ischange[0] = 0;

                if (ischange[0] + ischange[1] == 1)
                {
                    points = dirController.GetRandomPointsForOther(true, step);
                }
                else
                {
                    points = dirController.GetRandomPoints(true, step);
                }

                // Mirror of the upward case: entries move toward index 0, the top point is dropped
                // and the new row goes to the bottom.
                for (int i = 0; i < densityV - 1; i++)
                {
                    lines[i] = lines[i + 1];
                }
                lines[densityV - 1] = points[0];

                topLinePosition = lines[0];

                bottonLinePosition = lines[densityV - 1];

                DrawPathHelper(lines);

                rightLineIs.MakeUpdate(points, true);
            }
        }
    }

    public Vector2 MakeStart(List<Vector2[]> pL)
    {
        lines = new Vector3[densityV];
        lifePath = new Vector2[densityV];

        step = (startHight - endHight) / (densityV);

        for (int i = 0; i < densityV; i ++)
        {
            lines[i] = pL[i][1];
            // Depends on the left line's lines array already being filled, which MapStartMake does
            // before calling in.
            lifePath[i] = (lines[i]+leftLineIs.lines[i])/2;
        }
        topLinePosition = lines[0];
        bottonLinePosition = lines[densityV - 1];

        if (Vector3.Distance(topLinePosition, bottonLinePosition) < Math.Abs(distanceWhitPlayer * 2.2f))
        {
            Debug.LogError("right Top and Botton 过近");
        }
        DrawPathHelper(lines);
        line.GetComponent<Collider2D>().enabled = true;

        // For densityV 10 this is lifePath[5].
        return lifePath[lifePath.Length / 2];
    }

    public void MakeUpdate(Vector2[] _points, bool isTop)
    {
        if (isTop)
        {
            for (int i = 0; i < densityV - 1; i++)
            {
                lines[i] = lines[i + 1];

                lifePath[i] = lifePath[i + 1];
            }

            lines[densityV - 1] = _points[1];

            // The new midpoint comes from both points of the incoming row, not from the left
            // line's stored array.
            lifePath[densityV - 1] = (_points[0] + _points[1]) / 2;

            topLinePosition = lines[0];

            bottonLinePosition = lines[densityV - 1];
            DrawPathHelper(lines);
        }
        else
        {
            for (int i = densityV - 1; i > 0; i--)
            {
                lines[i] = lines[i - 1];

                lifePath[i] = lifePath[i - 1];
            }

            lines[0] = _points[1];

            lifePath[0] = (_points[0] + _points[1]) / 2;

            topLinePosition = lines[0];

            bottonLinePosition = lines[densityV - 1];

            DrawPathHelper(lines);
        }
    }

    #region 画出的线
    void DrawPathHelper(Vector3[] path)
    {
        // Pads the path with one extrapolated control point at each end so the spline passes
        // through every supplied point.
        vector3s = PathControlPointGenerator(path);

        List<Vector2> linePoints = new List<Vector2>();

        Vector3 vector = Interp(vector3s, 0);
        // Samples 30 points per control point plus the t = 0 sample; for example 10 points give
        // 301 positions, and the collider receives the same list.
        int SmoothAmount = path.Length * 30;
        line.positionCount = SmoothAmount + 1;
        line.SetPosition(0, vector);
        linePoints.Add(vector);
        for (int i = 1; i <= SmoothAmount; i++)
        {
            float pm = (float)i / SmoothAmount;
            Vector3 point = Interp(vector3s, pm);
            line.SetPosition(i, point);
            linePoints.Add(point);
            vector = point;
        }

        lineColl.points = linePoints.ToArray();
    }

    /// <summary>
    /// Widens the points to Vector3, runs the Vector3 overload and narrows the result back,
    /// dropping z.
    /// </summary>
    public static Vector2[] GetCurvePoints(Vector2[] path,int smooth = 30)
    {
        Vector3[] path1 = new Vector3[path.Length];
        for (int i = 0; i < path1.Length; i++)
        {
            path1[i] = path[i];
        }

        path1 = GetCurvePoints(path1,smooth);
        path = new Vector2[path1.Length];
        for (int i = 0; i < path.Length; i++)
        {
            path[i] = path1[i];
        }

        return path;
    }

    public static Vector3[] GetCurvePoints(Vector3[] path, int smooth = 30)
    {
        Vector3[] path1;

        Vector3[] vector3s = PathControlPointGenerator(path);


        Vector3 vector = Interp(vector3s, 0);

        // The result length is path.Length * smooth + 1, one extra for the t = 0 sample.
        int SmoothAmount = path.Length * smooth;
        path1 = new Vector3[SmoothAmount + 1];
        path1[0] = vector;
        for (int i = 1; i <= SmoothAmount; i++)
        {
            float pm = (float)i / SmoothAmount;
            path1[i] = Interp(vector3s, pm);
        }

        return path1;
    }

    static Vector3[] PathControlPointGenerator(Vector3[] path)
    {
        Vector3[] suppliedPath;
        Vector3[] vector3s;

        //create and store path points:
        suppliedPath = path;

        //populate calculate path;
        int offset = 2;

        vector3s = new Vector3[suppliedPath.Length + offset];
        // Supplied points occupy slots 1 to n; each end slot then mirrors its neighbour, for
        // example first = p1 + (p1 - p2).
        Array.Copy(suppliedPath, 0, vector3s, 1, suppliedPath.Length);

        //populate start and end control points:
        vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
        vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

        return (vector3s);
    }

    //找一个离玩家最近的点
    public Vector2 GetLineContextPoint(Vector2 point)
    {
        // Linear scan over lifePath; on equal distances the earlier point is kept. lifePath is
        // only filled by MakeStart.
        Vector2 tempPoint = lifePath[0];
        float distance = Vector2.Distance(point, lifePath[0]);

        for (int i = 1; i < lifePath.Length; i++)
        {
            float tempDis = Vector2.Distance(point, lifePath[i]);
            if (distance > tempDis)
            {
                distance = tempDis;
                tempPoint = lifePath[i];
            }
        }
        return tempPoint;
    }

    //计算样条线的点
    static Vector3 Interp(Vector3[] pts, float t)
    {
        // With n supplied points plus two padding points there are n - 1 sections. For example 12
        // control points give 9 sections, and t = 0.5 gives currPt 4 and u 0.5. At t = 1 currPt is
        // clamped to the last section, with u = 1.
        int numSections = pts.Length - 3;

        int currPt = Mathf.Min(Mathf.FloorToInt(t *
                   numSections), numSections - 1);

        float u = t * numSections - currPt;
        if (currPt >= pts.Length || currPt < 0)
        {
            return Vector3.zero;
        }

        Vector3 a = pts[currPt];

        Vector3 b = pts[currPt + 1];

        Vector3 c = pts[currPt + 2];

        Vector3 d = pts[currPt + 3];

        // Uniform Catmull-Rom form: it yields b at u = 0 and c at u = 1, so consecutive sections
        // join at the supplied points.
        return .5f * (
                    (-a + 3f * b - 3f * c + d) * (u * u * u)
                    + (2f * a - 5f * b + 4f * c - d) * (u * u)
                    + (-a + c) * u
                    + 2f * b
        );
    }
    #endregion

    void OnDrawGizmos()
    {
        if (lifePath != null)
        {
            Gizmos.color = Color.cyan;
            for (int i = 1; i < lifePath.Length; i++)
            {
                Gizmos.DrawLine(lifePath[i - 1], lifePath[i]);
            }

            Gizmos.color = Color.red;
            // Joins the objects tagged "L" in the order FindGameObjectsWithTag returns them, and
            // only while lifePath exists.
            GameObject[] line = GameObject.FindGameObjectsWithTag("L");
            for (int i = 1; i < line.Length; i++)
            {
                Gizmos.DrawLine(line[i - 1].transform.position, line[i].transform.position);
            }
        }
    }
}
