/*
 * Keeps a 2D edge collider matching the trail's path. On starts a loop that, once per frame,
 * copies the trail points outside the player's bounds, drops the last startDis of them and assigns
 * the rest to the collider. Off stops that loop and shrinks the collider to a tiny disabled
 * segment, and OffAfterOn calls On again after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineCollison : MonoBehaviour
{
    public TrailRenderer trailRenderer;
    public EdgeCollider2D edgeCollider;
    public Collider2D player;
    
    /// <summary>
    /// A reused buffer that is cleared after each pass, so points never carry over between frames.
    /// </summary>
    private List<Vector2> vector2s;
    private int currstart;
    /// <summary>
    /// With 15 kept points and a startDis of 10, five points reach the collider.
    /// </summary>
    public int startDis = 10;
    void OnEnable()
    {
        vector2s = new List<Vector2>();


    }
    public void Off()
    {
        StopCoroutine("CollsionLine");
        edgeCollider.enabled = false;
        // Two points are the fewest an edge collider takes, so the old trail shape isn't kept.
        edgeCollider.points = new[]
                    {
                        new Vector2(0, 0), new Vector2(0.1f, 0)
                    };
    }

    public void OffAfterOn(float time)
    {
        Off();
        // The delay uses the scaled deltaTime, so it doesn't advance while timeScale is 0.
        StartCoroutine("OffTime", time);
    }
    private IEnumerator OffTime(float time)
    {
        float now = 0;
        while (now < time)
        {
            now += Time.deltaTime;
            yield return null;
        }
        On();
    }
    public void On()
    {
        currstart = startDis;
        if (trailRenderer.positionCount > 2)
        {
            for (int i = 0; i < trailRenderer.positionCount; i++)
            {
                if (player.bounds.Contains(trailRenderer.GetPosition(i)))
                    continue;
                vector2s.Add(trailRenderer.GetPosition(i));
            }

            // 除去头部添加距离
            while (currstart-- > 0)
            {
                if (vector2s.Count > 0)
                    vector2s.RemoveAt(vector2s.Count - 1);
            }
            // 如果还不为空
            if (vector2s.Count > 1)
            {
                edgeCollider.points = vector2s.ToArray();
            }

            vector2s.Clear();
        }

        edgeCollider.enabled = true;

        // It is started by name so that Off can stop it by the same name.
        StartCoroutine("CollsionLine");
    }
    /// <summary>
    /// 线碰撞
    /// </summary>
    private IEnumerator CollsionLine()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            currstart = startDis;
            if (trailRenderer.positionCount > 2)
            {
                for (int i = 0; i < trailRenderer.positionCount; i++)
                {
                    if (player.bounds.Contains(trailRenderer.GetPosition(i)))
                        continue;
                    vector2s.Add(trailRenderer.GetPosition(i));
                }

                // 除去头部添加距离
                while (currstart-- > 0)
                {
                    if (vector2s.Count > 0)
                        vector2s.RemoveAt(vector2s.Count - 1);
                }
                // 如果还不为空
                if (vector2s.Count > 1)
                {
                    edgeCollider.points = vector2s.ToArray();
                }

                vector2s.Clear();
            }

        }
    }
}
