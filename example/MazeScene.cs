using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// Scene 1: the maze editor (迷宫).
public static class MazeScene
{
    public static void Build()
    {
        MainCamera(15);
        CinemachineVirtualCamera vcam = Obj<CinemachineVirtualCamera>("CM vcam");
        vcam.m_Lens.OrthographicSize = 15;
        Transform canvas = Obj<Canvas>("Canvas").transform;
        Material lineMaterial = new Material(Shader.Find("Sprites/Default"));

        MazeCard maze = Obj<MazeCard>("MazeCard");
        maze.loadPanel = NewLoadPanel(canvas);
        maze.PCM = Obj<PaintCardManager>("PaintCardManager");
        maze.PCM.beanPrefab = Prefabs.bean;
        // the snake's start, disabled and without a collider; its child marks the pivot
        maze.topHead = Snake(null, false);
        maze.topHead.enabled = false;
        maze.topHead.transform.position = new Vector3(0, 5, 0);
        maze.topHeadPoivt = Obj("Poivt", maze.topHead.transform, 0, -5).transform;

        PencilManager pm = Pencil(canvas, lineMaterial, Obj("BeanParent").transform);
        // Unlike the snake road, maze lines here get colliders.
        pm.upLineCollison = true;
        pm.pencilLineCamera = Obj("PencilLineCamera").transform;
        pm.pencilLineMove = LineMove();
        maze.pencilManager = pm;

        PaintToolsPanel tools = Panel<PaintToolsPanel>(canvas);
        tools.cameraChine = vcam;
        // Initial values are set before the listeners are added, so building the scene does not
        // call the PaintSet handlers.
        tools.curveToggle.isOn = true;
        // The range is set before the value. With the default maximum of 1, a value of 15 would be
        // clamped to 1.
        tools.screenSize.minValue = 5;
        tools.screenSize.maxValue = 50;
        tools.screenSize.value = 15;
        tools.curveToggle.onValueChanged.AddListener(v => tools.PaintSetCurve());
        tools.straightToggle.onValueChanged.AddListener(v => tools.PaintSetStraight());
        tools.rubberToggle.onValueChanged.AddListener(v => tools.PaintSetRubber());
        tools.moveToggle.onValueChanged.AddListener(v => tools.PaintSetMove());
        tools.fitToggle.onValueChanged.AddListener(v => tools.PaintSetFit());
        tools.moveScreen.onValueChanged.AddListener(v => tools.PaintSetMoveScreen());
        tools.getPoint.onValueChanged.AddListener(v => tools.PaintSetGetPoint());
        tools.screenSize.onValueChanged.AddListener(v => tools.PaintSetScreenSize());
        tools.beanBtn.onClick.AddListener(tools.PaintSetBean);
        maze.painToolsPanel = tools;

        CardsSavePanel cards = Obj<CardsSavePanel>("CardsSavePanel", canvas);
        cards.rectTransform = Rect("Menu", cards.transform);
        cards.itemContext = Rect("ItemContext", cards.transform);
        Obj("Header", cards.itemContext);
        cards.itemPrefab = Prefabs.mapCardItem;
        Widgets(cards);
        // This is set before its listener is attached, so the panels keep the states set here. The
        // internet panel is hidden explicitly below.
        cards.toggleNav.isOn = true;
        cards.toggleNav.onValueChanged.AddListener(v => cards.ClickShowToggleSelectPanel());
        cards.internetMapPanel.SetActive(false);

        RoomSystem room = Widgets(Obj<RoomSystem>("RoomSystem", cards.internetMapPanel.transform));
        room.roomDD.gameObject.SetActive(false);
        // ColorBlock is a struct: it is copied, changed and assigned back.
        ColorBlock gray = room.JoinRoomBtn.colors;
        gray.normalColor = Color.gray;
        room.JoinRoomBtn.colors = gray;
        // The room controls start non-interactable.
        room.messIF.interactable = room.sendCardBtn.interactable = room.sendMessBtn.interactable = room.exitRoomBtn.interactable = false;
    }

    // hidden until the move tool: its arrows "1", "2" and "3"
    static PencilLineMove LineMove()
    {
        PencilLineMove move = Obj<PencilLineMove>("PencilLineMove");
        move.arrow = Obj("Arrow", move.transform);
        // Arrow "1" sits above the centre and arrow "2" to the right. PencilLineMove parses these
        // names as its axis, and arrows[i] is the arrow for axis i+1.
        Vector2[] at = { new Vector2(0, 1.5f), new Vector2(1.5f, 0), new Vector2(0.6f, 0.6f) };
        for (int i = 0; i < 3; i++)
        {
            GameObject a = Obj((i + 1).ToString(), move.arrow.transform, at[i].x, at[i].y);
            // The "Arrow" tag is how PencilLineMove tells a gizmo arrow apart from a line.
            a.tag = "Arrow";
            Trigger(a, 0.4f);
            move.arrows[i] = a.AddComponent<SpriteRenderer>();
        }
        // Stays hidden until UpLineMove turns it on.
        move.arrow.SetActive(false);
        move.gameObject.SetActive(false);
        return move;
    }
}
