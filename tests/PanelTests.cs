/*
 * Boots the main game and checks the panels around a run: the end panel and its record, pause, the
 * record list, the load panel's tips and an AI-driven head. FlipIntoTheWall uses seed 3 after a
 * reload, where one press at a fixed frame crashes the head and produces a snake road record.
 * Records opens the record panel and reads each item's type and map name, so tests can check order
 * after each play, restart and delete. Each test starts from Play.Boot with its own data folder,
 * so SaveFile holds only what that test writes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Game over, pause, records, loading and the AI head, through the start
public class PanelTests
{
    /// <summary>
    /// Read on each use, because reloads and going home replace the main card.
    /// </summary>
    static MainCard Main { get { return CardManager.Instance.MainC; } }

    // a pointer drag from (x0, y0) to (x1, y1) in n steps
    static void Drag(float x0, float y0, float x1, float y1, int n)
    {
        // Makes n + 1 evenly spaced points with both ends included; Drag(0, 0, 6, 6, 8) moves 0.75
        // per frame on each axis.
        Play.Drag(Enumerable.Range(0, n + 1).SelectMany(i => new[] { x0 + (x1 - x0) * i / n, y0 + (y1 - y0) * i / n }).ToArray());
    }

    // seed 3 from its reload: one flip sends the head into a wall
    static void FlipIntoTheWall()
    {
        // The press lands at frame 272 and lasts one frame; 210 frames then cover the crash and
        // the end panel.
        Play.Run("frames 272", "press", "frames 1", "release", "frames 210");
    }

    static string[] Records()
    {
        Play.Run("call SaveFilePanel.Show", "frames 1");
        // The map name of a snake road record is its seed.
        return Object.FindObjectsOfType<SaveFileItem>().Select(i => i.mapType.text + " " + i.mapName.text).ToArray();
    }

    [Fact]
    public void TheLastHeadsDeathShowsTheEndPanelAndWritesARecord()
    {
        string data = Play.Boot();
        Directory.CreateDirectory(Path.Combine(data, "SaveFile"));
        File.WriteAllText(Path.Combine(data, "SaveFile", "3.dat"), "not a record"); // written anew
        // The reload picks up rePlaySeed 3.
        Play.Run("set CardManager.rePlaySeed 3", "call MainCard.OnClickReLoadCard");
        FlipIntoTheWall();
        SnakeManager sm = Main.snakeManager;
        Assert.Equal(1, sm.dieCount);
        GameEndPanel end = Main.gameEndPanel;
        Assert.True(end.gameObject.activeSelf);
        Assert.Matches("^[0-9]{8}$", end.playernameT.text);
        // takeTime is formatted as 00.000 after a zero hours-and-minutes prefix.
        Assert.Equal("00:00:" + sm.takeTime.ToString("00.000"), end.timeT.text);
        Assert.Equal("否", end.isDoneT.text);
        Assert.Equal("3", end.mapNameT.text);
        Assert.True(File.Exists(Path.Combine(data, "SaveFile", "3.dat")));
        Assert.Equal(new[] { "蛇道 3" }, Records());
        SaveFileItem item = Play.Get<SaveFileItem>();
        Assert.Equal(end.timeT.text, item.playTime.text);
        // The record carries the end panel's time and the single death.
        Assert.Equal("1", item.headBoom.text);
    }

    [Fact]
    public void EscapePausesGoingOnResumesAndHomeReloadsTheMainScene()
    {
        Play.Boot();
        // Escape after 60 frames sets the time scale to 0, so 30 more frames leave the head in
        // place.
        Play.Run("frames 60", "key Escape", "frames 1");
        Assert.True(Main.pausePanel.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Transform head = Main.snakeManager.topHead.transform;
        Vector3 at = head.position;
        Play.Run("frames 30");
        Assert.Equal(at, head.position);
        Play.Run("call PausePanel.OnClickGoingOn", "frames 30");
        Assert.False(Main.pausePanel.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(at, head.position);

        MainCard old = Main;
        // Home from pause shows the old card's load panel at time scale 1, and 40 frames later a
        // new main card stands.
        Play.Run("key Escape", "frames 1", "call PausePanel.OnClickBlackHome", "frames 30");
        Assert.True(old.loadPanel.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Play.Run("frames 40");
        Assert.NotSame(old, Main);
        Assert.Equal(CardType.Game, CardManager.Instance.cardType);
    }

    [Fact]
    public void RecordsListNewestFirstRestartTheirGameAndAreDeleted()
    {
        string data = Play.Boot();
        Play.Run("set CardManager.rePlaySeed 3", "call MainCard.OnClickReLoadCard");
        FlipIntoTheWall();
        Play.Run("call CardManager.LoadMazeCard", "frames 70");
        Drag(0, 0, 6, 6, 8);
        Play.Run("set CardsSavePanel.nowMapCard m1", "call CardsSavePanel.ClickNowMapCardSave", "call CardsSavePanel.ClickPlay", "frames 70");
        // The maze run m1, played after the crash, is listed first.
        Assert.Equal(new[] { "迷宫 m1", "蛇道 3" }, Records());

        // the maze record plays its map in maze mode
        Play.Run("call SaveFileItem#0.OnClickReStart", "frames 70");
        Assert.Equal(GameType.Maze, CardManager.Instance.gameType);
        Assert.Equal("m1", CardManager.Instance.readCradPassName);
        Assert.Single(Main.pencilManager.pencilLines);

        // the snake road record replays its seed: the same flip meets the same wall
        Assert.Equal("蛇道 3", Records()[1]);
        // Restarting record #1 replays seed 3, so the same flip crashes again.
        Play.Run("call SaveFileItem#1.OnClickReStart");
        FlipIntoTheWall();
        Assert.Equal(GameType.Main, CardManager.Instance.gameType);
        Assert.Equal(3, Main.setPanel.mapSeed);
        // The replay consumes rePlaySeed, while the set panel keeps 3.
        Assert.Empty(CardManager.Instance.rePlaySeed);
        Assert.Equal(1, Main.snakeManager.dieCount);
        // The new run moves road 3 back to the top.
        Assert.Equal(new[] { "蛇道 3", "迷宫 m1" }, Records());

        // Item #1 is now the maze record; deleting it leaves only 3.dat.
        Play.Run("call SaveFileItem#1.OnClickDeleteSaveFile", "frames 1");
        Assert.Equal(new[] { "3.dat" }, Directory.GetFiles(Path.Combine(data, "SaveFile")).Select(Path.GetFileName));
        Assert.Single(Object.FindObjectsOfType<SaveFileItem>());
        Play.Run("call SaveFilePanel.ClearAllData", "frames 1");
        Assert.Empty(Directory.GetFiles(Path.Combine(data, "SaveFile")));
        Assert.Empty(Object.FindObjectsOfType<SaveFileItem>());
    }

    [Fact]
    public void AMazeRecordWithoutItsMapDoesNotRestart()
    {
        Play.Boot();
        Play.Run("frames 1", "call CardManager.LoadMazeCard", "frames 70");
        // Plays a map name that has no file.
        Play.Run("set CardsSavePanel.nowMapCard lost", "call CardsSavePanel.ClickPlay", "frames 70");
        Assert.Equal("是", Main.gameEndPanel.isDoneT.text);
        Records();
        SaveFileItem item = Play.Get<SaveFileItem>();
        Assert.Equal("否", item.mapFun.text);
        MainCard card = Main;
        // A record whose mapFun reads 否 does not restart: the same main card stays and no load
        // panel opens.
        Play.Run("call SaveFileItem.OnClickReStart", "frames 70");
        Assert.Same(card, Main);
        Assert.False(card.loadPanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheLoadPanelFillsAndChangesItsTipEveryFourSecondsOrOnClick()
    {
        Play.Boot();
        // loadTime is set before the reload that uses it.
        Play.Run("frames 1", "set CardManager.loadTime 9", "call MainCard.OnClickReLoadCard", "frames 60");
        LoadPanel load = Main.loadPanel;
        float fill = load.image.fillAmount;
        // The range brackets 1/9, the share of a loadTime of 9 that 60 frames would cover at 60
        // frames a second.
        Assert.InRange(fill, 0.1f, 0.12f);
        string tip = load.text.text;
        Assert.Contains(tip, CardManager.Instance.mainTips);
        // A tip holds through 230 frames and changes within 20 more; a click restarts that count.
        Play.Run("frames 170");
        Assert.Equal(tip, load.text.text);
        Assert.True(load.image.fillAmount > fill);
        Play.Run("frames 20");
        Assert.NotEqual(tip, load.text.text);

        Play.Run("call LoadPanel.OnClickShowNextTip");
        tip = load.text.text;
        Play.Run("frames 230");
        Assert.Equal(tip, load.text.text);
        Play.Run("frames 20");
        Assert.NotEqual(tip, load.text.text);
        Play.Run("frames 50");
        // By 550 frames, Main.loadPanel belongs to a new card.
        Assert.NotSame(load, Main.loadPanel);
    }

    [Fact]
    public void TheAIHeadEatsDrawnLinesAndItsChildGoesOnSteered()
    {
        Play.Boot();
        Play.Run("set SetPanel.mapSeed 3", "set SetPanel.isAI true", "frames 30", "key Z", "frames 30");
        SnakeManager sm = Main.snakeManager;
        PencilManager pm = Main.pencilManager;
        PlayerController head = sm.topHead;
        // After Z, the head sits more than poivtDistance + 2 from its pivot.
        Assert.True(Vector2.Distance(head.transform.position, head.poivt) > head.poivtDistance + 2);

        Drag(8, 5, 12, 11, 12);
        PencilLine line = pm.GetJinPencilLine();
        // The AI head eats the line in its way: after 45 frames, between 1 and 30 of its points
        // remain.
        Play.Run("frames 45");
        int left = line.points.Count;
        Assert.InRange(left, 1, 30);
        Vector3 at = head.transform.position;
        // Pause freezes both the eating and the head.
        Play.Run("key Escape", "frames 20");
        Assert.Equal(left, line.points.Count);
        Assert.Equal(at, head.transform.position);
        Play.Run("call PausePanel.OnClickGoingOn", "frames 40");
        Assert.Empty(pm.pencilLines);
        // Unity objects test false once destroyed, so the eaten line is gone from both the list
        // and the scene.
        Assert.False(line);

        // with no line it moves on
        at = head.transform.position;
        Play.Run("frames 12");
        // Moving 0.7 in 12 frames is the head's free pace.
        Assert.Equal(0.7f, Vector3.Distance(at, head.transform.position), 2);

        // a line back across its tail and one far away: the head dies, both are wiped
        Drag(13, 10, 8, 8.5f, 10);
        Drag(-5, -5, -8, -9, 8);
        PencilLine far = pm.pencilLines[1];
        // The death wipes the far line too and hands control to a new topHead.
        Play.Run("frames 50");
        Assert.Equal(1, sm.dieCount);
        Assert.Empty(pm.pencilLines);
        Assert.False(far);
        PlayerController child = sm.topHead;
        Assert.NotSame(head, child);
        Play.Run("frames 150");
        // After 150 frames the child is AI-controlled and moves at the same 0.7 per 12 frames.
        Assert.True(child.isAIContro && child.eatExperienceOver);
        at = child.transform.position;
        Play.Run("frames 12");
        Assert.Equal(0.7f, Vector3.Distance(at, child.transform.position), 2);
    }
}
