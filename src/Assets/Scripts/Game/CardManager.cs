/*
 * Keeps one CardManager alive across scene loads and uses it to switch between the main, maze and
 * study scenes behind a loading panel. Awake destroys any extra copy and binds the main card found
 * in the starting scene. Each Load method sets cardType, shows the matching tips, and starts an
 * async load with activation held back. The LoadCarding coroutine then fills the panel's bar over
 * loadTime seconds and activates the scene only once the load has also finished. MainCardInit and
 * MazeCardInit rebind paintCard to whichever card the current scene holds and clear the other one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CardManager : MonoBehaviour
{
	private static CardManager _instance;
	public CardType cardType;
    public GameType gameType;
    public string readCradPassName;//迷宫地图文件名称
    public string rePlaySeed;//需要重玩的游戏种子
	private MainCard mainCard;
	private MazeCard mazeCard;
    private StudyCard studyCard;
    /// <summary>
    /// Holds whichever of mainCard or mazeCard was bound last; StudyCardInit leaves it unchanged.
    /// </summary>
    public PaintCard paintCard;
    /// <summary>
    /// The minimum time in seconds that the bar takes to fill, even when the scene is ready sooner.
    /// With 0, the first frame makes the progress value infinite, so only the real load holds the
    /// loop.
    /// </summary>
    public float loadTime = 1;
    public List<string> mainTips = new List<string>();//游戏小贴士
    public List<string> mazeTips = new List<string>();//游戏小贴士
    public static CardManager Instance
	{
		get { return _instance; }
	}
    public MainCard MainC
    {
        get { return mainCard; }
    }
	public MazeCard MazeC
	{
		get { return mazeCard; }
	}
    public StudyCard StudyC
    {
        get { return studyCard; }
    }
	void Awake()
	{
        Input.multiTouchEnabled = false;
        // The result includes this object. A copy in a reloaded scene destroys its own GameObject,
        // so the first instance survives.
        CardManager[] Instances = FindObjectsOfType<CardManager>();
		if (Instances.Length > 1)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);
        // Needs a MainCard in the starting scene, or mainCard stays null and the setPanel calls
        // throw.
        MainCardInit();
    }
    //重载主题地图
    public void ReLoadMainCard(LoadPanel load)
    {
        // Differs from LoadMainCard only in leaving gameType unchanged.
        cardType = CardType.Main;
        LoadScene loads = new LoadScene();
        loads.load = load;
        // Uses Unity's object check, so a null or destroyed panel means the load runs with no UI.
        if (loads.load)
        {
            loads.load.ShowPanel(mainTips);
        }
        var sceneAsync = SceneManager.LoadSceneAsync(0);
        // With activation off, progress stops at 0.9 until LoadCarding allows activation.
        sceneAsync.allowSceneActivation = false;
        loads.asyncOperation = sceneAsync;
        // Starts the coroutine by its string name, so it must match the method name exactly.
        StartCoroutine("LoadCarding", loads);
    }

    //读取主题地图
    public void LoadMainCard(LoadPanel load)
    {
        cardType = CardType.Main;
        gameType = GameType.Main;
        LoadScene loads = new LoadScene();
        loads.load = load;
        if (loads.load)
        {
            loads.load.ShowPanel(mainTips);
        }
        var sceneAsync = SceneManager.LoadSceneAsync(0);
        sceneAsync.allowSceneActivation = false;
        loads.asyncOperation = sceneAsync;
        StartCoroutine("LoadCarding", loads);
    }
    
    public void MainCardInit()
    {
        paintCard = mainCard = FindObjectOfType<MainCard>();
        mazeCard = null;

        //清空绘制地图内容
        mainCard.setPanel.ShowData(true);
        mainCard.setPanel.GameInit();
    }
    public void StudyCardInit()
    {
        studyCard = FindObjectOfType<StudyCard>();
    }

    public void loadStudyCard(LoadPanel load)
    {
        cardType = CardType.Study;
        LoadScene loads = new LoadScene();
        loads.load = load;
        if (loads.load)
        {
            loads.load.ShowPanel(mazeTips);
        }
        // Build index 2 loads the study scene. It reuses the maze tips.
        var sceneAsync = SceneManager.LoadSceneAsync(2);
        sceneAsync.allowSceneActivation = false;
        loads.asyncOperation = sceneAsync;
        StartCoroutine("LoadCarding", loads);
    }



    //读取迷宫地图界面
    public void LoadMazeCard(LoadPanel load)
    {
        cardType = CardType.Maze;
        LoadScene loads = new LoadScene();
        loads.load = load;
        if (loads.load)
        {
            loads.load.ShowPanel(mazeTips);
        }
        var sceneAsync = SceneManager.LoadSceneAsync(1);
        sceneAsync.allowSceneActivation = false;
        loads.asyncOperation = sceneAsync;
        StartCoroutine("LoadCarding", loads);
    }

    public void MazeCardInit()
    {
        paintCard = mazeCard = FindObjectOfType<MazeCard>();
        mainCard = null;
    }
	IEnumerator LoadCarding(LoadScene loads)
	{
		float pros = 0;
		// Loops while either condition still holds. At loadTime 1 and 60 fps, pros grows by about
		// 0.0167 per frame, so the bar takes about 60 frames. Values above 1 can reach SetProcess
		// when the load is slower.
		while (loads.asyncOperation.progress < 0.9f || pros < 1)
		{
			pros += Time.deltaTime / loadTime;
			if (loads.load)
			{
				loads.load.SetProcess(pros);
			}
			yield return null;
		}
		loads.asyncOperation.allowSceneActivation = true;
	}
}
