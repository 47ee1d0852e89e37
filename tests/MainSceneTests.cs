/*
 * Drives the game through the Play harness: Play.Boot starts it, Play.Run takes text commands
 * (frames, press, release, key, mouse, set, call, count), Play.Get picks objects by index, and the
 * assertions read live state through CardManager.Instance. Replay, Steer and Nearest are the
 * shared steps. Replay reloads the game on a seed, Steer spaces clicks between runs of frames, and
 * Nearest finds the food of one kind closest to the head. Every test calls Play.Boot before
 * anything else, and most replay seed 1 so that the fixed click timings meet the same corridor.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The snake road (scene 0): boot, replay, steering, streaming, eating and dying. Seed 1's corridor runs down to the right from the head at (21, 4);
// the click timings below were found by playing it.
public class MainSceneTests
{
    /// <summary>
    /// SM is read through CardManager.Instance on each access, so after a replay it still finds the
    /// current snake manager. The boot test checks that the instance survives a replay.
    /// </summary>
    static SnakeManager SM { get { return CardManager.Instance.MainC.snakeManager; } }
    /// <summary>
    /// Head is read fresh each time, so after a death it names whichever snake is now on top, as
    /// the wall test checks when the child takes over.
    /// </summary>
    static PlayerController Head { get { return SM.topHead; } }

    // a new game on a seed, as a record's restart replays it (the load takes about a second)
    static void Replay(int seed, params string[] then)
    {
        // The seed has to be set before the reload is called, or the reload would not use it.
        Play.Run("set CardManager.rePlaySeed " + seed, "call MainCard.OnClickReLoadCard", "frames 70");
        // The extra commands run only after the load frames, so settings such as isWuDi land in
        // the new scene rather than the old one.
        Play.Run(then);
    }

    // runs the frames with a click (press, release) between each run and the next
    static void Steer(params int[] frames)
    {
        // For example, Steer(218, 304, 214) runs 218 frames, a click, 304 frames, a click, then
        // 214 frames. Each click itself takes 2 frames, so the call runs 218 + 2 + 304 + 2 + 214 =
        // 740 frames in all.
        for (int i = 0; i < frames.Length; i++)
        {
            Play.Run("frames " + frames[i]);
            if (i + 1 < frames.Length)
                Play.Run("press", "frames 1", "release", "frames 1");
        }
    }

    static FoodBase Nearest(FoodBase.DoIt doIt)
    {
        // Distances are measured to the current head. If no food of the requested kind exists,
        // First throws, so callers must wait until the game has placed that kind.
        return UnityEngine.Object.FindObjectsOfType<FoodBase>().Where(f => f.doIt == doIt)
            .OrderBy(f => Vector3.Distance(f.transform.position, Head.transform.position)).First();
    }

    [Fact]
    public void BootBuildsTheWallsAndTheHeadCirclesItsPivot()
    {
        Play.Boot();
        CardManager cm = CardManager.Instance;
        Play.Run("frames 120");
        SetPanel set = cm.MainC.setPanel;
        Assert.True(set.gameObject.activeSelf);
        Assert.Equal(set.mapSeed.ToString(), set.mapSeedPeek);
        MapController left = Play.Get<MapController>(0), right = Play.Get<MapController>(1);
        Assert.True(left.lineColl.enabled && right.lineColl.enabled);
        // Each wall's collider holds 12 * 30 + 1 = 361 points, and the right wall's lifePath has
        // 12 entries.
        Assert.Equal(12 * 30 + 1, left.lineColl.pointCount);
        Assert.Equal(12 * 30 + 1, right.lineColl.pointCount);
        Assert.Equal(12, right.lifePath.Length);
        PlayerController head = Head;
        Assert.True(head.trailRenderer.positionCount > 20);
        // The head stays on its circle: its distance to the pivot matches poivtDistance to two
        // decimal places.
        Assert.Equal(head.poivtDistance, Vector2.Distance(head.transform.position, head.poivt), 2);
        Assert.Equal(CardType.Game, cm.cardType);
        Assert.Equal(2f, SM.takeTime, 1);
        ScoreManager score = Play.Get<ScoreManager>();
        Assert.All(score.texts, t => Assert.NotEqual("", t.text));
        Assert.Equal("当前速度:35", score.texts[5].text);
        // Casting to Vector2 drops z. Assert.Equal falls back to Equals, which compares x and y
        // exactly with no tolerance, so the camera must sit exactly over the head.
        Assert.Equal((Vector2)head.transform.position, (Vector2)Camera.main.transform.position);
        Play.Run("set MapController#0.rightLineIs MapController#1"); // the start's set takes the object named
        Assert.Same(right, left.rightLineIs);

        // seed 12345 starts the head at (-52, 43): the 3x3 ground blocks of 75 gather round the camera's block
        Replay(12345);
        // A replay keeps the same CardManager and does not add a second one.
        Assert.Same(cm, CardManager.Instance);
        Assert.Equal("CardManager: 1", Play.Run("count CardManager"));
        Vector3 cam = Camera.main.transform.position;
        // Worked example: with the camera over (-52, 43), -52 / 75 ≈ -0.69 rounds to -1 and 43 /
        // 75 ≈ 0.57 rounds to 1. The centre block is therefore (-75, 75).
        float bx = Mathf.RoundToInt(cam.x / 75) * 75, by = Mathf.RoundToInt(cam.y / 75) * 75;
        Assert.Equal(new Vector2(-75, 75), new Vector2(bx, by));
        // Each of the nine blocks must lie within one block width (75) of the centre on both axes,
        // which keeps them in the 3x3 around it.
        for (int i = 0; i < 9; i++)
        {
            Vector3 b = Play.Get<Block>(i).transform.position;
            Assert.True(Math.Abs(b.x - bx) <= 75 && Math.Abs(b.y - by) <= 75, "block at " + b);
        }
    }

    [Fact]
    public void ReplayingASeedBuildsTheSameWalls()
    {
        Play.Boot();
        Replay(4242);
        Assert.Equal(4242, CardManager.Instance.MainC.setPanel.mapSeed);
        Vector2[] left = Play.Get<MapController>(0).lineColl.points, right = Play.Get<MapController>(1).lineColl.points;
        Replay(4243);
        // A different seed must give a different left wall. Replaying 4242 afterwards must then
        // rebuild both walls point for point, compared exactly.
        Assert.NotEqual(left, Play.Get<MapController>(0).lineColl.points);
        Replay(4242);
        Assert.Equal(left, Play.Get<MapController>(0).lineColl.points);
        Assert.Equal(right, Play.Get<MapController>(1).lineColl.points);
    }

    [Fact]
    public void AClickMirrorsThePivotAndKeysChangeSpeedTailAndChildren()
    {
        Play.Boot();
        Replay(1);
        PlayerController head = Head;
        Vector3 pivot = head.poivt;
        Play.Run("press", "frames 1");
        // A click mirrors the pivot through the head, so the new pivot is 2 * head - old pivot. A
        // pivot 5 units below the head moves to 5 units above it, and the turning direction flips
        // to -1.
        Assert.True(Vector3.Distance(2 * head.transform.position - pivot, head.poivt) < 1e-3f);
        Assert.Equal(-1, head.rotateDir);
        Play.Run("release", "frames 1", "key A", "frames 1");
        // Going from 36 after A to 34 after two S presses shows that each of these keys moves
        // forwardPower by exactly one.
        Assert.Equal(36, head.forwardPower);
        Play.Run("key S", "frames 1", "key S", "frames 1", "key X", "frames 1");
        Assert.Equal(34, head.forwardPower);
        Assert.Equal(2.1f, head.w_Length, 3);
        Play.Run("key Z", "frames 1");
        PlayerController child = head.child;
        Vector3 born = child.transform.position;
        // After 240 frames the child is attached to the head, has moved more than a unit from
        // where it appeared, and sits within 0.1 of the end of the head's trail.
        Play.Run("frames 240");
        Assert.Same(head, child.parent);
        Assert.Equal(1, SM.childCount);
        // the child keeps to the end of its parent's trail
        Assert.True(Vector3.Distance(child.transform.position, head.bottonLinePoint) < 0.1f);
        Assert.True(Vector3.Distance(child.transform.position, born) > 1);
        Assert.Equal(5, Vector3.Distance(head.transform.position, head.poivt), 2);
    }

    [Fact]
    public void NearTheWallsEndNewPointsComeWithFoodAndGoingBackRetracesThem()
    {
        Play.Boot();
        // Invincibility keeps the walls from ending the run while the fixed clicks steer along the
        // corridor.
        Replay(1, "set SetPanel.isWuDi true");
        MapController left = Play.Get<MapController>(0), right = Play.Get<MapController>(1);
        Vector2[] walls = left.lineColl.points.Concat(right.lineColl.points).ToArray();
        Vector2[] middle = right.lifePath.ToArray();
        Vector3 top = left.topLinePosition, bottom = left.bottonLinePosition;
        Steer(218, 304, 214);
        // After the steering the head is still at least distanceWhitPlayer from the bottom end, so
        // nothing has been added yet. One more frame brings it within range and moves both ends.
        Assert.True(Vector3.Distance(Head.transform.position, bottom) >= left.distanceWhitPlayer);
        Assert.Equal(bottom, left.bottonLinePosition);
        Play.Run("frames 1");
        Assert.True(Vector3.Distance(Head.transform.position, bottom) < left.distanceWhitPlayer);
        Assert.NotEqual(top, left.topLinePosition);
        Assert.NotEqual(bottom, left.bottonLinePosition);
        // The lifePath shifts by one. Its old entries 1 to 11 become the first 11, so the oldest
        // entry was dropped and a new one was added at the end, keeping 12.
        Assert.Equal(middle.Skip(1), right.lifePath.Take(11));
        Steer(131, 217);
        Assert.Equal("FoodBase: 1", Play.Run("count FoodBase"));
        // back up past the top end twice: the first walls again
        Steer(432, 304, 303, 303, 303, 303, 303, 76);
        Assert.Equal(walls, left.lineColl.points.Concat(right.lineColl.points));
    }

    [Fact]
    public void FoodGrowsTheSnakeAndABulletShortensTheTailThenDiesAtAWall()
    {
        Play.Boot();
        Replay(1, "set SetPanel.isWuDi true");
        // a short drawn line spends ink (and its press flips the side)
        Play.Run("mouse 21.2 7", "press", "frames 1", "mouse 23.2 7", "frames 1", "mouse 25.2 7", "frames 1",
            "mouse 27.2 7", "frames 1", "mouse 29.2 7", "frames 1", "release", "frames 1");
        UnityEngine.UI.Image ink = CardManager.Instance.MainC.pencilManager.PenCapacity;
        Assert.Equal(0.76f, ink.fillAmount, 3);
        Steer(70, 303, 303, 303, 251, 161);
        // The bullet's position and the food's colour are saved now, before the bullet flies and
        // the food is eaten, so they can be compared later.
        FoodBase bullet = Nearest(FoodBase.DoIt.SelfDie), food = Nearest(FoodBase.DoIt.AddChlid);
        Vector3 shot = bullet.transform.position;
        Color foodColor = food.GetComponent<SpriteRenderer>().color;

        Steer(506, 130);
        // The bullet's hit counts one tail knock and leaves w_Length at 1.7. The bullet still
        // exists and has moved more than 10 units.
        Assert.Equal(1, SM.tailKnockCount);
        Assert.Equal(1.7f, Head.w_Length, 3);
        Assert.True(bullet && Vector3.Distance(shot, bullet.transform.position) > 10);
        Vector3 flown = (bullet.transform.position - shot).normalized; // the bullet's head faces its way, left or right
        // The bullet's head image, turned by its rotation, points along the direction it flew,
        // within 1e-3.
        Assert.True(Vector3.Distance(bullet.headPhoto.rotation * Vector3.up, flown) < 1e-3f);

        Steer(8, 410);
        // Eating the food removes it, adds one child, raises the ink fill from 0.76 to 0.86 and
        // gives the head the food's colour.
        Assert.False(food);
        Assert.NotNull(Head.child);
        Assert.Equal(1, SM.childCount);
        Assert.Equal(0.86f, ink.fillAmount, 3);
        Assert.Equal(foodColor, Head.head.color);
        FoodBase length = Nearest(FoodBase.DoIt.AddSelfLength);
        Color lengthColor = length.GetComponent<SpriteRenderer>().color;

        Steer(512, 256, 129);
        Assert.False(length);
        // The length food raises w_Length from 1.7 to 1.9. The gradient check uses the colour ==
        // operator, which allows a small tolerance.
        Assert.Equal(1.9f, Head.w_Length, 3);
        // the head wears the newest colour, the trail's gradient takes the one before
        Assert.Equal(lengthColor, Head.head.color);
        Assert.Contains(Head.trailRenderer.colorGradient.colorKeys, k => k.color == foodColor);
        // the bullet flew on and died at the left wall, long before its 60 s were up
        Assert.False(bullet);
        Assert.True(Play.Get<MapController>(0).lineColl.points.Min(p => Vector2.Distance(p, bullet.transform.position)) < 0.5f);
    }

    [Fact]
    public void AWallKillsTheHeadAndItsChildTakesOverAlongTheOldPathUnlessInvincible()
    {
        Play.Boot();
        Replay(1, "key Z", "frames 1");
        PlayerController head = Head, child = head.child;
        Steer(304, 258, 150);
        // The path is saved before the fatal frame, because the child that takes over is expected
        // to follow it within 0.1.
        Vector2[] path = SM.lineCollison.edgeCollider.points;
        Assert.Equal(0, SM.dieCount);
        // No death is counted until exactly one more frame has run, and on that frame the old head
        // is destroyed and its child becomes head.
        Play.Run("frames 1");
        Assert.Equal(1, SM.dieCount);
        Assert.False(head);
        Assert.Same(child, Head);
        Assert.True(child.isHead);
        Play.Run("frames 60");
        Assert.True(path.Min(p => Vector2.Distance(p, child.transform.position)) < 0.1f);

        Replay(1, "set SetPanel.isWuDi true", "key Z", "frames 1");
        head = Head;
        // The same clicks are made, but the last run is longer (211 frames instead of 150) to go
        // past the point where the wall killed the head before. With isWuDi on, nothing dies and
        // the head stays the same.
        Steer(304, 258, 211);
        Assert.Equal(0, SM.dieCount);
        Assert.Same(head, Head);
    }

    [Fact]
    public void ATailLongerThanACircleKillsTheHeadUnlessInvincible()
    {
        Play.Boot();
        foreach (bool invincible in new[] { false, true })
        {
            // Each pass replays, and the expected count of 0 on the invincible pass depends on the
            // replay starting dieCount at zero again.
            Replay(1, "set SetPanel.isWuDi " + invincible);
            // X is pressed once per frame, 90 times, because a key counts only in the frame after
            // it is pressed. The 600 frames that follow give the long tail time to reach the head.
            for (int i = 0; i < 90; i++)
                Play.Run("key X", "frames 1");
            Play.Run("frames 600");
            Assert.Equal(invincible ? 0 : 1, SM.dieCount);
        }
    }
}
