/*
 * Starts a round when the main card loads: it has CardManager set the card up again if its MainC
 * is not this card, sets the snake's start from the saved maze or from the first map, creates the
 * head and marks the card as Game. GameOver shows the end panel and saves the file.
 */
using UnityEngine;

/// <summary>
/// 主题地图：蛇道和迷宫游玩
/// </summary>
public class MainCard : PaintCard
{
    public SetPanel setPanel;
    public PausePanel pausePanel;
    public AIPayerController aIPayerController;
    public GameEndPanel gameEndPanel;
    public SaveFilePanel saveFilePanel;

    void Start()
    {
        // 重载的主题地图
        if (CardManager.Instance.MainC != this)
        {
            CardManager.Instance.MainCardInit();
        }
        if (CardManager.Instance.gameType == GameType.Maze)
        {
            // 迷宫地图设置蛇的起点、墙和豆子
            PCM.StartInit(pencilManager, snakeManager.topHead);
            PCM.ShowSaveCardMap(CardManager.Instance.readCradPassName);
        }
        else
        {
            // The pivot keeps its offset to the start point: start (0,0,0) and pivot (0,-2,0) with
            // a new start of (10,5,0) give a pivot of (10,3,0).
            Vector3 offset = snakeManager.startPoint - snakeManager.startPivot;
            snakeManager.startPoint = snakeManager.dirController.maps[0].MapStartMake();
            snakeManager.startPivot = snakeManager.startPoint - offset;
        }
        snakeManager.CreateSnakeHead(setPanel.isAI);
        CardManager.Instance.cardType = CardType.Game;
    }

    public void GameOver(bool isDone)
    {
        string mapName = CardManager.Instance.gameType == GameType.Maze ? CardManager.Instance.readCradPassName : setPanel.mapSeedPeek;
        gameEndPanel.ShowPanel(PlayerPrefs.GetString("playername", MRandom.Next(10000000, 99999999).ToString()), snakeManager.takeTime, isDone, mapName);
        saveFilePanel.SaveFile(snakeManager);
    }

    public void OnClickReLoadCard()
    {
        CardManager.Instance.ReLoadMainCard(loadPanel);
    }
}
