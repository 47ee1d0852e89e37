using UnityEngine;

/// <summary>
/// 当前所在的卡片场景
/// </summary>
public enum CardType
{
    Main,
    Maze,
    Study,
    Game
}

/// <summary>
/// 游戏模式：蛇道或迷宫
/// </summary>
public enum GameType
{
    Main,
    Maze
}

/// <summary>
/// 异步读取场景时的加载界面和进度
/// </summary>
public class LoadScene
{
    public LoadPanel load;
    public AsyncOperation asyncOperation;
}
