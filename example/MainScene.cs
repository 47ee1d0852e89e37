using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// Scene 0: the snake road (蛇道) and maze play.
public static class MainScene
{
    public static void Build()
    {
        Camera cam = MainCamera(15);
        CinemachineVirtualCamera vcam = Obj<CinemachineVirtualCamera>("CM vcam");
        vcam.m_Lens.OrthographicSize = 15;
        vcam.gameObject.AddComponent<CameraMove>().cameraF = vcam;

        CardManager cm = Obj<CardManager>("CardManager");
        // The tip texts are the on-screen hints for the snake road and maze modes.
        cm.mainTips.AddRange(new[] { "点击屏幕改变旋转方向", "吃到食物会增加后代", "撞到墙或者尾巴蛇头会陨落" });
        cm.mazeTips.AddRange(new[] { "用铅笔画出迷宫的墙", "移动屏幕可以设置蛇的起点", "吃完所有豆子即可通关" });

        Transform canvas = Obj<Canvas>("Canvas").transform;
        Material lineMaterial = new Material(Shader.Find("Sprites/Default"));
        Transform beanParent = Obj("BeanParent").transform;

        SnakeManager sm = Obj<SnakeManager>("SnakeManager");
        sm.snakePrefab = Prefabs.snake;
        sm.topHead = Snake(null, true);
        sm.topHead.SM = sm;
        sm.lineCollison = TailCollider();

        FootGenerater foot = Obj<FootGenerater>("FootGenerater");
        foot.footPrefabs.AddRange(new[] { Prefabs.addChild, Prefabs.addLength });
        foot.bulletPrefabs.Add(Prefabs.bullet);
        foot.lineMaterial = lineMaterial;
        foot.beanParent = beanParent;

        DirController dir = Obj<DirController>("DirController");
        dir.footGenerater = foot;
        dir.left = Obj("left", dir.transform).transform;
        dir.right = Obj("right", dir.transform).transform;
        dir.minDistance = 20;
        dir.maxDistance = 30;
        // Two walls sit at x -12.5 and 12.5, 25 units apart. Each one links to the other.
        MapController left = Map("LeftLine", dir, -12.5f), right = Map("RightLine", dir, 12.5f);
        left.rightLineIs = right;
        right.leftLineIs = left;
        dir.maps = new[] { left, right };
        sm.dirController = dir;

        ScoreManager score = Panel<ScoreManager>(canvas);
        // Text0 to Text17 are added in order, so a position in score.texts is that text's index.
        for (int i = 0; i < 18; i++)
            score.texts.Add(Obj<Text>("Text" + i, score.transform));

        PencilManager pm = Pencil(canvas, lineMaterial, beanParent);
        pm.isCurveline = true;
        pm.upLineCollison = false;

        MainCard main = Obj<MainCard>("MainCard");
        main.snakeManager = sm;
        main.pencilManager = pm;
        main.loadPanel = NewLoadPanel(canvas);
        main.setPanel = Panel<SetPanel>(canvas);
        main.aIPayerController = Obj<AIPayerController>("AIPayerController");
        main.PCM = Obj<PaintCardManager>("PaintCardManager");
        main.PCM.beanPrefab = Prefabs.bean;
        main.pausePanel = Panel<PausePanel>(canvas, false);
        main.pausePanel.lineMaterial = lineMaterial;

        GameEndPanel end = Obj<GameEndPanel>("GameEndPanel", canvas);
        end.winShow = new List<GameObject> { Obj("WinShow0", end.transform), Obj("WinShow1", end.transform) };
        Widgets(end);
        // The star slider runs up to 5. Each change refreshes the star text through
        // SliderStar.Change.
        end.mapStarS.maxValue = 5;
        SliderStar star = end.mapStarS.gameObject.AddComponent<SliderStar>();
        star.s = end.mapStarS;
        star.t = Obj<Text>("Stars", star.transform);
        end.mapStarS.onValueChanged.AddListener(v => star.Change());
        end.talkIF.onValueChanged.AddListener(v => end.UpdateBestTalk());
        // Listeners are attached before the panel is hidden, so they are in place when it is
        // shown.
        end.gameObject.SetActive(false);
        main.gameEndPanel = end;

        SaveFilePanel save = Obj<SaveFilePanel>("SaveFilePanel", canvas);
        save.context = Rect("Context", save.transform);
        save.itemPrefab = Prefabs.saveFileItem;
        save.gameObject.SetActive(false);
        main.saveFilePanel = save;

        SphereLoopMap ground = Obj<SphereLoopMap>("SphereLoopMap");
        ground.groundCenter = cam.transform;
        Transform blocks = Obj("Blocks", ground.transform).transform;
        // This is a 3x3 grid 75 units apart centred on the origin: indices 0, 1 and 2 give offsets
        // -75, 0 and 75.
        Block[,] grid = new Block[3, 3];
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
                grid[x, y] = Obj<Block>("Block", blocks, (x - 1) * 75, (y - 1) * 75);
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
            {
                // Edge blocks have null on their outer side. For example, grid[0,1].Left is null
                // and grid[0,1].Right is grid[1,1].
                grid[x, y].Left = x > 0 ? grid[x - 1, y].transform : null;
                grid[x, y].Right = x < 2 ? grid[x + 1, y].transform : null;
                grid[x, y].Down = y > 0 ? grid[x, y - 1].transform : null;
                grid[x, y].Up = y < 2 ? grid[x, y + 1].transform : null;
            }
    }

    // a wall: its line's object holds the trigger edge tagged "wall"; both wait for MapStartMake
    static MapController Map(string name, DirController dir, float lineX)
    {
        // The controller and its collider both start disabled.
        MapController map = Obj<MapController>(name);
        map.dirController = dir;
        map.lineL = new Vector3(lineX, 0, 0);
        map.startHight = 60;
        map.endHight = -60;
        map.densityV = 12;
        map.distanceWhitPlayer = 20;
        GameObject line = Obj("Line", map.transform);
        map.line = line.AddComponent<LineRenderer>();
        map.lineColl = Edge(line, "wall");
        map.lineColl.enabled = false;
        map.enabled = false;
        return map;
    }
}
