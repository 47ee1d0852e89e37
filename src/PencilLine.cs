/*
 * Holds one drawn line as a queue of points consumed from the front: PlayerGetPoint drops the
 * first point, redraws the rest and returns the next target through TopPoint. TopPoints can first
 * queue a curved bridge in targetDirPath. While that queue has entries, they are returned ahead of
 * the line's own points and no point is dropped. When the points run out, the line removes itself
 * from pencilManager.pencilLines and destroys its game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PencilLine : MonoBehaviour {

    [HideInInspector]
    public PencilManager pencilManager;
    public LineRenderer lineRenderer;
    public List<Vector3> points = new List<Vector3>();

    private List<Vector3> targetDirPath = new List<Vector3>();

    /// <summary>
    /// Reading this property has side effects: it dequeues a bridge point, or on an empty line
    /// removes and destroys the line and returns Vector3.zero.
    /// </summary>
    public Vector3 TopPoint {
        get {
            if (points.Count > 0) {
                if (targetDirPath.Count > 0) {
                    Vector3 retP = targetDirPath[0];
                    targetDirPath.RemoveAt(0);
                    return retP;
                } else {
                    return points[0];
                }
            }  
            pencilManager.pencilLines.Remove(this);
            Destroy(this.gameObject);
            return Vector3.zero;
        }
    }
    public void TopPoints(Vector3[] point) {
        // Needs more than 20 points because it samples points[20], and point must hold at least
        // two entries. With 20 or fewer points, any earlier queue is kept.
        if (points.Count > 20) {
            targetDirPath.Clear();
            Vector3[] curvePath = MapController.GetCurvePoints(new Vector3[] {
                 point[0], 
                 point[1],
                 points[0],//0
                 points[10],//1
                 points[20],//2
            }, 15);
            #region 从贝塞尔曲线上截取需要的点
            int startIndex = 0;
            int endIndex = curvePath.Length - 1;
            float minDis = float.MaxValue;
            // startIndex is the first curve sample nearest point[1], searched without the last
            // sample. endIndex is the highest sample above startIndex that is nearest points[0].
            // The queued part runs from startIndex up to, but not including, endIndex.
            for (int i = 0; i < curvePath.Length - 1; i++) {
                float dis = Vector3.Distance(point[1], curvePath[i]);
                if (dis < minDis) {
                    minDis = dis;
                    startIndex = i;
                }
            }
            minDis = float.MaxValue;
            for (int i = curvePath.Length - 1; i > startIndex; i--) {
                float dis = Vector3.Distance(points[0], curvePath[i]);
                if (dis < minDis) {
                    minDis = dis;
                    endIndex = i;
                }
            }
            for (int i = startIndex; i < endIndex; i++) {
                targetDirPath.Add(curvePath[i]);
            }
            #endregion
        }
        
    }

    public Vector3 PlayerGetPoint() {        
        if (points.Count > 0) {
            if (targetDirPath.Count == 0) {
                points.RemoveAt(0);
            }
            lineRenderer.SetPositions(points.ToArray());
            return TopPoint;
        }
        else if (points.Count == 0) {
            pencilManager.pencilLines.Remove(this);
            Destroy(this.gameObject);
        }
        return Vector3.zero;
    }

    public void DestSelf() {
        Destroy(this.gameObject);
    }

}
