/*
 * Walks a transform through a seeded random sequence to produce one pair of horizontal end points
 * per row of a path. GetRandomPoint turns the walker by a random angle and moves it one step. When
 * travel reverses, it instead resets to the start height and replays the seeded sequence a counted
 * number of steps. GetEndPoint then picks two x offsets, places the left and right child
 * transforms, reads back their world positions and may ask the foot generator for a footprint.
 * Init reseeds from the map seed and must run before stepping.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class DirController : MonoBehaviour
{
    public FootGenerater footGenerater;

    public Transform left;
    public Transform right;
    public float minDistance;
    public float maxDistance;
    /// <summary>
    /// GetEndPoint reads densityV and lineL from maps[0] and maps[1], so both entries must be
    /// assigned.
    /// </summary>
    public MapController[] maps = new MapController[2];

    #region 前期除错使用
    public int angle;
    public int angleAdd = 30;

    public GameObject text;
    public List<Vector3> havText = new List<Vector3>();

    #endregion
    /// <summary>
    /// Set by GetOther so the next GetRandomPoint replays the walk from the start instead of taking
    /// one step; it is cleared in the branches that replay in the reverse direction.
    /// </summary>
    private bool isBack;
    /// <summary>
    /// Chooses the replay length: one step past MRandom.Index when set, a whole densityV past it
    /// when not.
    /// </summary>
    private bool isBackEach;


    public bool isGenerateUp = true;
    [HideInInspector]
    public int densityV = 20;
    [HideInInspector]
    public float startHight = 100;

    public void Init()
    {
        // Reseeding here is what lets every replay below retrace the angles of the first walk from
        // the start height.
        MRandom.InitState(CardManager.Instance.MainC.setPanel.mapSeed);
        angle = 0;
    }
    public Vector2[] GetRandomPoints(bool isAddDir,float _step)
    {
        GetRandomPoint(isAddDir, _step);
        return GetEndPoint();
    }

    public Vector2[] GetRandomPointsForOther(bool isAddDir, float _step)
    {
        GetOther(isAddDir, _step);
        return GetEndPoint();
    }

    private Vector3 GetRandomPoint(bool isAddDir, float _step)
    {
        #region 初始化用的函数，随机控制初始化的角度变化。
        if (!isBack)
        {
             // The rotation is set from the accumulated angle each time, so heading drifts by the
             // sum of all draws rather than each draw alone.
             angle += MRandom.Range(-angleAdd, angleAdd, isAddDir);
            transform.rotation = Quaternion.Euler(0, 0, angle);

            Vector3 dir = transform.rotation * Vector3.down;
            Vector3 pos = (isAddDir ? dir : -dir) * _step;
            // Each component is cast to int, truncating toward zero; for example a step of (2.7,
            // -4.9, 0) moves by (2, -4, 0), so positions stay on whole units.
            transform.position += new Vector3((int)pos.x, (int)pos.y, (int)pos.z);
        }
        #endregion
        #region 用来走回头路的
        else
        {
            int count = 0;
            if(isBackEach)
            {
                count = MRandom.Index + (isAddDir ? 1 : -1);
            }
            else
            {
                // For example Index 5, densityV 20 and isAddDir false give count 5 - 20 = -15,
                // which falls to the else-if branch and replays 15 upward steps.
                count = MRandom.Index + densityV * (isAddDir ? 1 : -1);  //方向和 L R是反着判断的。
            }
            // For isAddDir false the sign of count picks the replay: positive replays downward
            // steps and keeps backtracking with isBackEach, otherwise it replays upward steps and
            // ends backtracking.
            if (!isAddDir && count > 0)
            {
                angle = 0;

                Init();
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(0, startHight, 0);

                // The loop rebuilds the position from (0, startHight, 0); this only lands on the
                // same row because Init reseeded just before.
                for (int i = 0; i < Mathf.Abs(count); i++)
                {
                    angle += MRandom.Range(-angleAdd, angleAdd, true);
                    transform.rotation = Quaternion.Euler(0, 0, angle);

                    Vector3 dir = transform.rotation * Vector3.down;
                    Vector3 pos = dir * _step;
                    transform.position += new Vector3((int)pos.x, (int)pos.y, (int)pos.z);
                }
                isBackEach = true;
            }
            else if(!isAddDir)
            {
                angle = 0;

                Init();
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(0, startHight, 0);

                for (int i = 0; i < Mathf.Abs(count); i++)
                {
                    angle += MRandom.Range(-angleAdd, angleAdd, false);
                    transform.rotation = Quaternion.Euler(0, 0, angle);

                    Vector3 dir = transform.rotation * Vector3.down;
                    Vector3 pos = -dir * _step;
                    transform.position += new Vector3((int)pos.x, (int)pos.y, (int)pos.z);
                }

                isBack = false;
                isBackEach = false;
            }
            
            // Mirror of the isAddDir false case: a negative count replays upward steps, otherwise
            // downward steps end backtracking.
            if (isAddDir && count < 0)
            {
                angle = 0;

                Init();
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(0, startHight, 0);

                for (int i = 0; i < Mathf.Abs(count); i++)
                {
                    angle += MRandom.Range(-angleAdd, angleAdd, false);
                    transform.rotation = Quaternion.Euler(0, 0, angle);

                    Vector3 dir = transform.rotation * Vector3.down;
                    Vector3 pos = -dir * _step;
                    transform.position += new Vector3((int)pos.x, (int)pos.y, (int)pos.z);
                }
                isBackEach = true;
            }
            else if(isAddDir)
            {
                angle = 0;

                Init();
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(0, startHight, 0);

                for (int i = 0; i < Mathf.Abs(count); i++)
                {
                    angle += MRandom.Range(-angleAdd, angleAdd, true);
                    transform.rotation = Quaternion.Euler(0, 0, angle);

                    Vector3 dir = transform.rotation * Vector3.down;
                    Vector3 pos = dir * _step;
                    transform.position += new Vector3((int)pos.x, (int)pos.y, (int)pos.z);
                }

                isBack = false;
                isBackEach = false;
            }
        }
        #endregion
        return transform.position;
    }

    private Vector3 GetOther(bool dir,float _step)
    {
        isBack = true;
        isBackEach = false;
        return GetRandomPoint(dir,_step);
    }

    Vector2[] GetEndPoint()
    {
        Vector2[] points = { Vector2.zero, Vector2.zero };
        MRandom.NextInit(MRandom.Value);
        // Both x values start at zero, so the loop runs at least once, and it repeats until left
        // is strictly less than right and they are at least minDistance apart.
        while (Vector2.Distance(points[0], points[1]) < minDistance || points[0].x >= points[1].x)
        {
            points[0].x = MRandom.Next(-maxDistance, maxDistance);
            points[1].x = MRandom.Next(-maxDistance, maxDistance);

        }
        // Matches the five indices from half of maps[0].densityV minus two to plus two. There each
        // point is pushed outward and offset by its map's lineL; for example x = -3 with
        // maxDistance 6 gives -(3 / 1.5) - 3 = -5.
        if (MRandom.Index == maps[0].densityV/2+2 || MRandom.Index == maps[0].densityV / 2 - 2 || MRandom.Index == maps[0].densityV / 2 + 1 || MRandom.Index == maps[0].densityV / 2 || MRandom.Index == maps[0].densityV / 2 - 1)
        {
            points[0] = new Vector3(-Mathf.Abs(points[0].x / 1.5f) - maxDistance / 2, 0, 0) + maps[0].lineL;//中转补偿
            points[1] = new Vector3(Mathf.Abs(points[1].x / 1.5f) + maxDistance / 2, 0, 0) + maps[1].lineL;
        }
        else
        {
            points[0] = new Vector3(points[0].x, 0, 0);
            points[1] = new Vector3(points[1].x, 0, 0);
        }
        // Points are set locally and read back in world space, so the returned pair includes the
        // walker's position and rotation.
        left.localPosition = points[0];
        right.localPosition = points[1];
        points[0] = left.position;
        points[1] = right.position;
        // lastPoint stays zero on the first call, which the check below uses to skip a footprint.
        lastPoint = nowPoint;
        nowPoint = (points[0] + points[1]) / 2;
        if (lastPoint != Vector3.zero)
        {
            // A footprint is placed only for indices outside 1..densityV and beyond the furthest
            // index already reached in that direction, so revisited rows get none.
            if (MRandom.Index > densityV || MRandom.Index <= 0)
            {
                if (MRandom.Index > walkButtonIndex || MRandom.Index < walkTopIndex)
                {
                    footGenerater.GenerateFoot(lastPoint, MRandom.Value);//生成脚印
                }
            }
        }
        // Records the furthest positive and negative index reached, which the footprint check
        // above compares against.
        if (MRandom.Index > 0 && MRandom.Index > walkButtonIndex)
        {
            walkButtonIndex = MRandom.Index;
        }
        else if (MRandom.Index < 0 && MRandom.Index < walkTopIndex)
        {
            walkTopIndex = MRandom.Index;
        }
        return points;
    }



    void OnDrawGizmos()
    {

    }


    /// <summary>
    /// Both extremes start at 1, so the first negative index is always below walkTopIndex.
    /// </summary>
    private int walkTopIndex = 1;
    private int walkButtonIndex = 1;
    Vector3 nowPoint = Vector3.zero;
    Vector3 lastPoint = Vector3.zero;

}
