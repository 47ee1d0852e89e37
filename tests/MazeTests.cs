/*
 * Drives the maze editor and maze games the way a player would, using typed commands, pointer
 * drags and key presses through Play. It then checks the resulting scene objects, saved map files
 * and game records. Every test starts from OpenMaze or PlayMaze, which boots a fresh data folder
 * into dir and loads the maze card. Lines are drawn by passing flat x,y arrays to Play.Drag or
 * Play.Press. PlaceHead sets the snake's start and pivot before PaintSetBean plants beans at the
 * head. The name typed into CardsSavePanel.nowMapCard decides which map file save, show and play
 * act on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The maze editor (scene 1) and maze play, driven as a player would.
public class MazeTests
{
    /// <summary>
    /// Data folder of the latest boot; the Maps and SaveFile paths are built under it, so it is
    /// only meaningful after OpenMaze.
    /// </summary>
    static string dir;
    /// <summary>
    /// These are properties rather than fields, so each read follows whichever maze card the latest
    /// boot loaded.
    /// </summary>
    static PencilManager PM { get { return CardManager.Instance.MazeC.pencilManager; } }
    static PaintToolsPanel Tools { get { return CardManager.Instance.MazeC.painToolsPanel; } }

    static void OpenMaze()
    {
        dir = Play.Boot();
        // Waits 5 frames after boot and 90 after loading the maze card before a test touches the
        // editor.
        Play.Run("frames 5", "call CardManager.LoadMazeCard", "frames 90");
    }

    // an arc of radius 4 round the origin from (-4,0), 13 steps of 0.6
    static float[] Arc()
    {
        List<float> xy = new List<float>();
        // The angle is π - 0.15k for k = 0..13, so the path runs clockwise over the top. Each
        // chord is 8·sin(0.075) ≈ 0.599, a figure the ink checks reuse.
        for (int k = 0; k < 14; k++)
            xy.AddRange(new[] { 4 * Mathf.Cos(Mathf.PI - k * 0.15f), 4 * Mathf.Sin(Mathf.PI - k * 0.15f) });
        return xy.ToArray();
    }

    static Vector3[] Points(PencilLine line)
    {
        // Reads what the renderer actually holds, sized by positionCount, so tests compare the
        // smoothed result rather than the pointer path.
        Vector3[] p = new Vector3[line.lineRenderer.positionCount];
        line.lineRenderer.GetPositions(p);
        return p;
    }

    // the snake's start: a move screen drag puts the head 5 above the pointer
    static void PlaceHead(float x, float y)
    {
        // The pointer press becomes the pivot: PlaceHead(3, 3) presses at (3, -2).
        Play.Run("set PaintToolsPanel.moveScreen true");
        Play.Drag(x, y - 5);
    }

    [Fact]
    public void LoadMazeCardOpensTheEditor()
    {
        OpenMaze();
        Assert.Contains("scene 1, cardType Maze", Play.Run("scene"));
        // The editor's maze card must be both MazeC and paintCard, and no main card may be loaded
        // alongside it.
        Assert.Same(Play.Get<MazeCard>(), CardManager.Instance.MazeC);
        Assert.Same(CardManager.Instance.MazeC, CardManager.Instance.paintCard);
        Assert.Null(CardManager.Instance.MainC);
        Play.Run("call CardsSavePanel.ClickNowMapCardClear"); // the paint system answers
    }

    [Fact]
    public void CurvePencilDrawsASmoothedLineAndSpendsInk()
    {
        OpenMaze();
        // Press keeps the pointer down, so the mid-stroke state is visible: time runs at 0.1, and
        // the new line's collider stays off until release.
        Play.Press(Arc());
        Assert.Equal(0.1f, Time.timeScale);
        Assert.False(PM.wall.GetChild(0).GetComponent<EdgeCollider2D>().enabled);
        Play.Run("release", "frames 1");
        Assert.Equal(1f, Time.timeScale);
        PencilLine line = Assert.Single(PM.pencilLines);
        Assert.Same(PM.wall, line.transform.parent);
        Assert.Equal(31, line.lineRenderer.positionCount); // 14 points sampled every 8th, 10 a span
        EdgeCollider2D edge = line.GetComponent<EdgeCollider2D>();
        Assert.True(edge.enabled);
        // The collider's points are the renderer's 31 positions taken as Vector2, so hits follow
        // the smoothed curve.
        Assert.Equal(Points(line).Select(p => (Vector2)p), edge.points);
        float ink = 1 - 12 * 8 * Mathf.Sin(0.075f) / 25; // 12 charged steps of 0.6, refillStep 25
        // 12·0.599/25 ≈ 0.288 is spent, so fill ≈ 0.712 and the label floors this to "71 %".
        Assert.Equal(ink, PM.PenCapacity.fillAmount, 3);
        Assert.Equal(Mathf.FloorToInt(ink * 100) + " %", PM.PenPercent.text);
        // a slow drag adds a point each 0.45 and pays for all of it; below a third the ink bar blends red to yellow
        float[] slow = new float[162];
        // Builds 81 points 0.15 apart along y = -6, from x = -6 to 6, which is 12 units in all.
        for (int i = 0; i < 81; i++)
        {
            slow[2 * i] = -6 + i * 0.15f;
            slow[2 * i + 1] = -6;
        }
        Play.Drag(slow);
        // 25 steps of 0.45 cost 11.25/25 = 0.45, leaving about 0.262.
        Assert.Equal(ink - 25 * 0.45f / 25, PM.PenCapacity.fillAmount, 2);
        // 0.262 is under a third, so the lerp parameter is about 0.79, and the green channel is
        // compared against that blend.
        Assert.Equal(Color.Lerp(Color.red, Color.yellow, PM.PenCapacity.fillAmount * 3).g, PM.PenCapacity.color.g, 3);
    }

    [Fact]
    public void StraightPencilKeepsTwoPointsAlongTheMainAxis()
    {
        OpenMaze();
        // Switching straight on clears the curve toggle.
        Play.Run("set PaintToolsPanel.straightToggle true");
        Assert.False(Tools.curveToggle.isOn);
        // The points (-5,0), (0,0), (4,0.4) span 9 in x but only 0.4 in y, so just the two ends
        // are kept, with the end's y dropped to 0.
        Play.Drag(-5, 0, 0, 0, 4, 0.4f);
        Assert.Equal(new[] { new Vector3(-5, 0, 0), new Vector3(4, 0, 0) }, Points(Assert.Single(PM.pencilLines)));
        // Straight lines leave the ink full.
        Assert.Equal(1f, PM.PenCapacity.fillAmount);
    }

    [Fact]
    public void FitStartsANewLineOnAnExistingLinesPoint()
    {
        OpenMaze();
        Play.Drag(Arc());
        // Point 6 of the smoothed arc, well away from both ends.
        Vector3 near = Points(PM.pencilLines[0])[6];
        Play.Run("set PaintToolsPanel.fitToggle true");
        // The press lands 0.1 right of and 0.2 below that point; with fit on, the new line starts
        // exactly on it.
        Play.Drag(near.x + 0.1f, near.y - 0.2f, -6, 1, -8, 1);
        Assert.Equal(near, Points(PM.pencilLines[1])[0]);
    }

    [Fact]
    public void RubberLightsAndErasesALineAndABean()
    {
        OpenMaze();
        Play.Run("set PaintToolsPanel.straightToggle true");
        Play.Drag(-5, 0, 5, 0);
        PlaceHead(0, 5);
        // A bean is planted at the head's spot (0, 5), then with the rubber on the pointer hovers
        // 0.2 above the line.
        Play.Run("call PaintToolsPanel.PaintSetBean", "set PaintToolsPanel.rubberToggle true", "mouse 0 0.2", "frames 2");
        LineRenderer lr = PM.pencilLines[0].lineRenderer;
        // Hovering near a line lights it cyan; moving away to (0, 3) turns it back to white.
        Assert.Equal(Color.cyan, lr.startColor);
        Play.Run("mouse 0 3", "frames 2");
        Assert.Equal(Color.white, lr.endColor);
        // A click that does not move erases the hovered line, and the count shows the object
        // itself is destroyed.
        Play.Drag(0, 0.2f, 0, 0.2f);
        Assert.Empty(PM.pencilLines);
        Assert.Contains("PencilLine: 0", Play.Run("count PencilLine"));
        // A click 0.2 from the bean removes it.
        Play.Drag(0.2f, 5, 0.2f, 5);
        Assert.Equal(0, PM.beanParent.childCount);
    }

    [Fact]
    public void MoveArrowsShiftTheLineAlongOneAxisOrFreely()
    {
        OpenMaze();
        Play.Run("set PaintToolsPanel.straightToggle true");
        Play.Drag(-5, 0, 5, 0);
        Play.Run("set PaintToolsPanel.moveToggle true");
        PencilLineMove move = PM.pencilLineMove;
        // Move mode activates the move tool and turns straight off.
        Assert.True(move.gameObject.activeSelf && !Tools.straightToggle.isOn);
        // Clicking on the line selects it and shows its arrows.
        Play.Drag(0, 0);
        Assert.True(move.arrow.activeSelf);
        Transform line = PM.pencilLines[0].transform;
        // The press is 1.5 above the line's position and the pointer moves (0.7, 2); the line
        // moves (0, 2).
        Play.Drag(0, 1.5f, 0.7f, 3.5f); // arrow "1": y only
        Assert.Equal(new Vector3(0, 2, 0), line.position);
        // The press is 1.5 right of the line at (0, 2) and the pointer moves (2, 0.8); only the 2
        // in x applies.
        Play.Drag(1.5f, 2, 3.5f, 2.8f); // arrow "2": x only
        Assert.Equal(new Vector3(2, 2, 0), line.position);
        // The press is (0.6, 0.6) off the line at (2, 2), and the full (1, 1) applies.
        Play.Drag(2.6f, 2.6f, 3.6f, 3.6f); // arrow "3": both
        Assert.Equal(new Vector3(3, 3, 0), line.position);
    }

    [Fact]
    public void MoveScreenMovesTheStartAndPlantsABean()
    {
        OpenMaze();
        PlaceHead(3, 3);
        MazeCard maze = CardManager.Instance.MazeC;
        // The head lands where asked and the pivot stays at the pointer, 5 below.
        Assert.Equal(new Vector3(3, 3, 0), maze.topHead.transform.position);
        Assert.Equal(new Vector3(3, -2, 0), maze.topHeadPoivt.position);
        // The label echoes the head's coordinates.
        Assert.Equal("地图位置[3,3]", Tools.mapPosition.text);
        Assert.True(Tools.beanBtn.interactable);
        // A second bean at the same head spot is refused.
        Play.Run("call PaintToolsPanel.PaintSetBean", "call PaintToolsPanel.PaintSetBean");
        Assert.Equal(1, PM.beanParent.childCount); // one bean a place
        Assert.Equal(new Vector3(3, 3, 0), PM.beanParent.GetChild(0).position);
    }

    [Fact]
    public void GetPointSetsTheDrawingOffsetOnTheNextPress()
    {
        OpenMaze();
        Play.Run("set PaintToolsPanel.getPoint true");
        // Arming getPoint clears curve; after one line, getPoint turns itself off and curve comes
        // back.
        Assert.False(Tools.curveToggle.isOn);
        Play.Drag(1, 1, 1, 1);
        Play.Run("mouse 2 1", "frames 1");
        Assert.Empty(PM.pencilLines); // a press before it only arms it
        Play.Drag(4, 4, 4, 6, 4, 8); // pressed at 4,4: the pen stays 2,3 behind
        Assert.False(Tools.getPoint.isOn);
        Assert.True(Tools.curveToggle.isOn);
        Vector3[] p = Points(PM.pencilLines.Last());
        // (4,4) minus (2,3) gives (2,1), and (4,8) minus (2,3) gives (2,5).
        Assert.Equal(new Vector3(2, 1, 0), p[0]);
        Assert.Equal(new Vector3(2, 5, 0), p.Last());
    }

    [Fact]
    public void ScreenSizeSetsTheLens()
    {
        OpenMaze();
        // After one frame the value has reached both the virtual camera's lens and the main
        // camera.
        Play.Run("set PaintToolsPanel.screenSize 30", "frames 1");
        Assert.Equal(30, Tools.cameraChine.m_Lens.OrthographicSize);
        Assert.Equal(30, Camera.main.orthographicSize);
    }

    [Fact]
    public void MapFilesSaveListShowDeleteAndClear()
    {
        OpenMaze();
        Play.Run("set PaintToolsPanel.straightToggle true");
        Play.Drag(-5, 0, 5, 0);
        PlaceHead(2, 4);
        // The map is saved as m1, cleared, then saved again.
        Play.Run("call PaintToolsPanel.PaintSetBean", "set CardsSavePanel.nowMapCard m1", "call CardsSavePanel.ClickNowMapCardSave",
            "call CardsSavePanel.ClickNowMapCardClear", "frames 1", "call CardsSavePanel.ClickNowMapCardSave");
        // The clear puts the head back at (0, 5) and resets the name, so the second save writes
        // the 未命名 file while m1 keeps the line, bean and head.
        Assert.Equal(new Vector3(0, 5, 0), CardManager.Instance.MazeC.topHead.transform.position);
        Assert.True(File.Exists(Path.Combine(dir, "Maps", "未命名.by")));
        SavePencilLine.MLine m = SavePencilLine.GetSaveMapInfo("m1");
        // Line points are stored as a flat x,y list, and the pivot (2, -1) sits 5 below the head.
        Assert.Equal(new[] { -5.0, 0, 5, 0 }, Assert.Single(m.mLines).linePoints);
        Assert.Equal(new[] { 2.0, 4 }, Assert.Single(m.mbeans).points);
        Assert.Equal(new[] { 2.0, 4 }, m.snakePoint);
        Assert.Equal(new[] { 2.0, -1 }, m.snakePoivtPoint);

        Play.Run("call CardsSavePanel.ClickShowNavMenu");
        // Get's index order does not follow names, so each item is picked by its label.
        MapCardItem[] items = { Play.Get<MapCardItem>(0), Play.Get<MapCardItem>(1) };
        MapCardItem m1 = items.Single(i => i.mapName.text == "m1"), empty = items.Single(i => i.mapName.text == "未命名");
        Assert.Equal(m.creater, m1.maperName.text);
        // m1 has no ratings yet and lists five stars.
        Assert.Equal("★★★★★", m1.mapStar.text);
        // The canvas is empty after the clear, and showing m1 brings back its line and head.
        Play.Run("call MapCardItem#" + Array.IndexOf(items, m1) + ".ClickShow");
        Play.Run("frames 1");
        Assert.Single(PM.pencilLines);
        Assert.Equal(new Vector3(2, 4, 0), CardManager.Instance.MazeC.topHead.transform.position);
        // ClickNowMapCardShow reads nowMapCard, so the canvas ends with m1's content instead of
        // the empty map's.
        Play.Run("call MapCardItem#" + Array.IndexOf(items, empty) + ".ClickShow", "frames 1", "set CardsSavePanel.nowMapCard m1", "call CardsSavePanel.ClickNowMapCardShow", "frames 1");
        Assert.Single(PM.pencilLines); // the typed name, not 未命名
        Assert.Equal(1, PM.beanParent.childCount);
        // Deleting the empty map removes both its file and its list item.
        Play.Run("call MapCardItem#" + Array.IndexOf(items, empty) + ".ClickDelete", "frames 1");
        Assert.False(File.Exists(Path.Combine(dir, "Maps", "未命名.by")));
        Assert.Contains("MapCardItem: 1", Play.Run("count MapCardItem"));
        // Turning the nav toggle off swaps the local list for the online panel.
        Play.Run("set CardsSavePanel.toggleNav false");
        CardsSavePanel panel = Play.Get<CardsSavePanel>();
        Assert.True(panel.internetMapPanel.activeSelf && !panel.nativeMapPanel.activeSelf);
    }

    // a map whose snake starts at 2,4 round 2,-1 (clockwise), a bean a quarter and a half turn on
    static void PlayMaze(bool wall)
    {
        OpenMaze();
        Play.Run("set PaintToolsPanel.straightToggle true");
        // With pivot (2, -1) and radius 5, the line x = 4 meets the snake's circle at y ≈ 3.58,
        // inside the wall's 1..5. The line x = -9 is 11 from the pivot and never meets it.
        if (wall)
            Play.Drag(4, 1, 4, 5); // across the first quarter
        else
            Play.Drag(-9, 9, -9, 5);
        // The beans go at (7, -1) and (2, -6), and the head is placed last so the saved start is
        // (2, 4).
        PlaceHead(7, -1);
        Play.Run("call PaintToolsPanel.PaintSetBean");
        PlaceHead(2, -6);
        Play.Run("call PaintToolsPanel.PaintSetBean");
        PlaceHead(2, 4);
        // The 90 frames cover loading the game scene.
        Play.Run("set CardsSavePanel.nowMapCard maze1", "call CardsSavePanel.ClickNowMapCardSave", "call CardsSavePanel.ClickPlay", "frames 90");
    }

    [Fact]
    public void PlayingAMapWinsOnTheLastBeanAndKeepsTheBest()
    {
        PlayMaze(false);
        Assert.Contains("scene 0, cardType Game, gameType Maze", Play.Run("scene"));
        SnakeManager sm = CardManager.Instance.MainC.snakeManager;
        Assert.Equal(new Vector3(2, 4, 0), sm.startPoint);
        Assert.Equal(new Vector3(2, -1, 0), sm.topHead.poivt);
        // Everything the map holds reaches scene 0: the start, the pivot at distance 5, both beans
        // as FoodBase and the single line.
        Assert.Equal(5, Vector2.Distance(sm.topHead.transform.position, sm.topHead.poivt), 2);
        Assert.Contains("FoodBase: 2", Play.Run("count FoodBase"));
        Assert.Single(CardManager.Instance.MainC.pencilManager.pencilLines);
        // 300 frames are enough to eat both beans and show the end panel.
        Play.Run("frames 300");
        GameEndPanel end = CardManager.Instance.MainC.gameEndPanel;
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal("是", end.isDoneT.text);
        Assert.Equal("maze1", end.mapNameT.text);
        // The record file takes the map's name.
        Assert.True(File.Exists(Path.Combine(dir, "SaveFile", "maze1.dat")));
        float best = sm.takeTime;
        string player = end.playernameT.text;
        // Rating 3 a map that listed five stars stores a star of 4, and the run's player and time
        // become the map's best.
        Play.Run("set GameEndPanel.talkIF 好玩", "set GameEndPanel.mapStarS 3", "call GameEndPanel.OnClickClosePanel");
        SavePencilLine.MLine m = SavePencilLine.GetSaveMapInfo("maze1");
        Assert.Equal((player, "好玩", 4, best), (m.bestPlayerName, m.talk, m.star, m.bestTimer));

        // The replay of the same map, with three S presses, ends slower than the best.
        Play.Run("call MainCard.OnClickReLoadCard", "frames 90", "key S", "frames 1", "key S", "frames 1", "key S", "frames 400");
        end = CardManager.Instance.MainC.gameEndPanel;
        Assert.Equal("是", end.isDoneT.text);
        Assert.False(end.winShow[0].activeSelf); // the map's best stands
        Assert.Equal(player, end.bestName.text);
        Assert.True(CardManager.Instance.MainC.snakeManager.takeTime > best);
        Play.Run("call GameEndPanel.OnClickClosePanel");
        // A slower run leaves the stored best time untouched.
        Assert.Equal(best, SavePencilLine.GetSaveMapInfo("maze1").bestTimer);

        Play.Run("call CardManager.LoadMazeCard", "frames 90", "call CardsSavePanel.ClickShowNavMenu");
        MapCardItem item = Play.Get<MapCardItem>();
        Assert.Equal((player, "好玩", "★★★★"), (item.bestName.text, item.bestTalk.text, item.mapStar.text));
        // The best run took under ten seconds, so its time begins "00:00:0".
        Assert.StartsWith("00:00:0", item.bestTime.text);
    }

    [Fact]
    public void BackToTheMainScene()
    {
        OpenMaze();
        Play.Run("call CardsSavePanel.OnClickBackMainCard", "frames 90");
        Assert.Contains("scene 0, cardType Game, gameType Main", Play.Run("scene"));
    }

    [Fact]
    public void RoomButtonsSwitchInputsAndLockTheRoom()
    {
        OpenMaze();
        RoomSystem room = Play.Get<RoomSystem>();
        // In a room, chat, send and exit are live, and every room-choosing control is locked.
        Func<bool> inRoom = () => room.messIF.interactable && room.sendCardBtn.interactable && room.sendMessBtn.interactable
            && room.exitRoomBtn.interactable && !room.roomIF.interactable && !room.roomDD.interactable && !room.CreateRoomBtn.interactable;
        // The first click only switches to the dropdown; the second one joins.
        Play.Run("call RoomSystem.OnClickJoinRoom");
        Assert.True(room.roomDD.gameObject.activeSelf && !room.roomIF.gameObject.activeSelf && !inRoom());
        Play.Run("call RoomSystem.OnClickJoinRoom");
        Assert.True(inRoom());
        Play.Run("call RoomSystem.OnClickExitRoom");
        Assert.True(!room.messIF.interactable && !room.exitRoomBtn.interactable && room.roomDD.interactable && room.JoinRoomBtn.interactable);
        // Create works the same way: the first click shows the input field, the second enters.
        Play.Run("call RoomSystem.OnClickCreateRoom");
        Assert.True(room.roomIF.gameObject.activeSelf && !room.roomDD.gameObject.activeSelf && !inRoom());
        Play.Run("call RoomSystem.OnClickCreateRoom");
        Assert.True(inRoom());
        Play.Run("call RoomSystem.OnClickExitRoom", "call RoomSystem.OnClickJoinRoom"); // exit leaves join chosen
        Assert.True(inRoom());
    }

    [Fact]
    public void LostMazeGameOnAWallKeepsNoBest()
    {
        PlayMaze(true);
        Play.Run("frames 150");
        GameEndPanel end = CardManager.Instance.MainC.gameEndPanel;
        Assert.Equal("否", end.isDoneT.text);
        // The wall ends the game at one death with both beans uneaten.
        Assert.Equal(1, CardManager.Instance.MainC.snakeManager.dieCount);
        Assert.Contains("FoodBase: 2", Play.Run("count FoodBase"));
        Play.Run("call GameEndPanel.OnClickClosePanel");
        // A lost game writes no best player name.
        Assert.Equal("", SavePencilLine.GetSaveMapInfo("maze1").bestPlayerName);
    }

    [Fact]
    public void PencilRules_AClickLeavesNoLineAndDryInkStopsTheLine()
    {
        OpenMaze();
        // A press and release in place adds no child under wall.
        Play.Drag(0, 0);
        Assert.Equal(0, PM.wall.childCount);
        // Builds 57 points 0.5 apart along y = 0, from x = -14 to 14; the ink runs out near -14 +
        // 25 = 11.
        float[] xy = new float[114];
        for (int i = 0; i < 57; i++)
            xy[2 * i] = -14 + i * 0.5f;
        Play.Drag(xy);
        Assert.True(PM.PenCapacity.fillAmount <= 0);
        Assert.InRange(Points(PM.pencilLines[0]).Last().x, 10, 13); // 25 of ink for 28 drawn
        // With the ink spent, the pencil is hidden.
        Assert.False(PM.Pencil.gameObject.activeSelf);
    }

    [Fact]
    public void MissingOrUnreadableMapsOnlyClearTheCanvas()
    {
        OpenMaze();
        Directory.CreateDirectory(Path.Combine(dir, "Maps"));
        // A file that does not parse is still listed under its file name, with empty best fields,
        // and showing it only clears the canvas.
        File.WriteAllText(Path.Combine(dir, "Maps", "bad.by"), "not a map");
        Play.Drag(Arc());
        Play.Run("call CardsSavePanel.ClickShowNavMenu", "call MapCardItem.ClickShow", "frames 1");
        MapCardItem item = Play.Get<MapCardItem>();
        Assert.Equal(("bad", "", ""), (item.mapName.text, item.bestName.text, item.bestTime.text));
        Assert.Empty(PM.pencilLines);
        Play.Drag(Arc());
        // A typed name with no file clears the canvas as well.
        Play.Run("set CardsSavePanel.nowMapCard none", "call CardsSavePanel.ClickNowMapCardShow", "frames 1");
        Assert.Equal(0, PM.wall.childCount);
        // With nowMapCard empty, ClickPlay leaves the editor in place.
        Play.Run("set CardsSavePanel.nowMapCard", "call CardsSavePanel.ClickPlay", "frames 90");
        Assert.Contains("scene 1", Play.Run("scene")); // an empty name plays nothing
    }
}
