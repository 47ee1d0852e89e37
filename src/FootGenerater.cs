/*
 * Spawns food or projectiles near a given point and slowly cycles a shared line material through
 * random hues. GenerateFoot sweeps directions around the point with circle casts to find nearby
 * obstacles and picks a random spot between the point and one of those hits. It then rolls to
 * spawn one of two food prefabs, a bullet aimed at the farthest hit, or nothing. All randomness
 * goes through MRandom, which is reseeded on each call from the map index plus a random draw.
 * Update runs on its own, easing lineMaterial toward a target color and picking a new one when it
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootGenerater : MonoBehaviour {
    public List<GameObject> footPrefabs = new List<GameObject>();
    public List<GameObject> bulletPrefabs = new List<GameObject>();
    public Material lineMaterial;
    /// <summary>
    /// Lerp factor that Update uses each frame. It climbs by 0.00001 per frame up to 0.005 and
    /// resets to 0 when a target color is reached, so after a reset it takes 500 frames to get back
    /// to full rate.
    /// </summary>
    public float jingdu = 0.005f;
    public Transform beanParent;

    /// <summary>
    /// 根据点生成东西
    /// </summary>
    /// <param name="_point"></param>
    /// <param name="mapIndex"></param>
    public void GenerateFoot(Vector3 _point, int mapIndex) {
        List<Vector3> bestPath_line = new List<Vector3>();

        Vector3 foot = Vector3.up;
        // Bit mask of every layer except layer 8, so the casts ignore colliders on that layer.
        int mask = -1 & ~(1 << 8);
        float angle = 0.175f;

        // Each pass rotates foot counterclockwise by 0.175 rad, so the 36 directions cover about
        // 6.3 rad, just over one turn, starting about 10 degrees from straight up. Each circle
        // cast of radius 1.5 starts one unit out along its direction, and each hit is stored
        // pulled back one unit toward the point.
        for (int i = 0; i < 36; i++) {
            foot = new Vector3(
                        foot.x * Mathf.Cos(angle) - foot.y * Mathf.Sin(angle),
                        foot.x * Mathf.Sin(angle) + foot.y * Mathf.Cos(angle),
                        0).normalized;
            RaycastHit2D cast = Physics2D.CircleCast(_point + foot, 1.5f, foot, 100f, mask);
            if (cast) {
                bestPath_line.Add(cast.point - new Vector2(foot.x, foot.y));
            }
        }
        if (bestPath_line.Count == 0)
            return;
        MRandom.NextInit(mapIndex + MRandom.Next(0, 10000));
        Vector3 bestpoint = bestPath_line[MRandom.Next(0, bestPath_line.Count)];
        // The spawn spot lies a random distance along the line toward the chosen hit. For example,
        // a hit 8 units away gives a spot between 0 and 8 units from _point.
        Vector3 dir = (bestpoint - _point).normalized;
        float ran = MRandom.Next(0, Vector2.Distance(_point, bestpoint));
        bestpoint = _point + dir * ran;

        // The roll is out of 10000: below 2666 spawns food 0, 2666 to 5665 spawns food 1, 5666 to
        // 7665 spawns a bullet, and 7666 or above spawns nothing. That is about 27, 30, 20 and 23
        // percent.
        int roll = MRandom.Next(0, 10000);
        if (roll < 2666) {
            // The zero-length circle cast of radius 3 tests for overlap at the spot, so food is
            // placed only where no collider outside layer 8 lies within 3 units.
            if (!Physics2D.CircleCast(bestpoint, 3, Vector2.zero, 0, mask))
                Instantiate(footPrefabs[0], bestpoint, Quaternion.identity, beanParent)
                    .GetComponent<FoodBase>().Init(60f, Color.HSVToRGB(MRandom.Next(0f, 1f), 0.78431f, 1));
        }
        else if (roll < 5666) {
            if (!Physics2D.CircleCast(bestpoint, 3, Vector2.zero, 0, mask))
                Instantiate(footPrefabs[1], bestpoint, Quaternion.identity, beanParent)
                    .GetComponent<FoodBase>().Init(60f, Color.HSVToRGB(MRandom.Next(0f, 1f), 0.78431f, 1));
        }
        else if (roll < 7666) {
            // The bullet starts at _point itself, not at the chosen spot, and flies toward the
            // stored hit farthest from _point. No overlap check is made for it.
            float maxD = float.MinValue;
            Vector3 vector = bestpoint;
            for (int i = 0; i < bestPath_line.Count; i++) {
                float d = Vector2.Distance(_point, bestPath_line[i]);
                if (d > maxD) {
                    maxD = d;
                    vector = bestPath_line[i];
                }
            }
            FoodBase tempFood = Instantiate(bulletPrefabs[0], _point, Quaternion.identity, beanParent)
                .GetComponent<FoodBase>();
            tempFood.Init(60, Color.HSVToRGB(MRandom.Next(0f, 1f), 0.78431f, 1));
            tempFood.GoDirTarget((vector - _point).normalized);
        }
    }
    private void Start() {
        targetColor = Color.HSVToRGB(MRandom.Next(0f, 1f), 0.78431f, 1);
    }
    Color nowColor;
    Color targetColor;
    private void Update() {
        nowColor = lineMaterial.color;
        if (nowColor != targetColor) {
            if (jingdu < 0.005f)
                jingdu += 0.00001f;
            lineMaterial.color = Color.Lerp(nowColor, targetColor, jingdu);
        }
        else {
            jingdu = 0;
            // When the material color equals the target, a new random hue is chosen with
            // saturation 0.78431 and value 1, the same scheme as the food colors.
            targetColor = Color.HSVToRGB(MRandom.Next(0f, 1f), 0.78431f, 1);
        }
    }

}
