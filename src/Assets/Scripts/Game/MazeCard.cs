/// <summary>
/// 迷宫地图绘制
/// </summary>
public class MazeCard : PaintCard
{
    public PaintToolsPanel painToolsPanel;

    void Start()
    {
        CardManager.Instance.MazeCardInit();
        // Maze drawing starts from this card's topHead and topHeadPoivt, after CardManager has set
        // up the maze card.
        PCM.StartInit(pencilManager, topHead, topHeadPoivt);
    }

    public void OnClickToMainCard()
    {
        CardManager.Instance.ReLoadMainCard(loadPanel);
    }
}
