/*
 * Holds the references the main, maze and study cards share; UpdateNextHead just swaps topHead,
 * which the maze card hands to PCM.StartInit when it starts.
 */
using UnityEngine;

/// <summary>
/// 卡片场景的基类：主题、迷宫和教学
/// </summary>
public class PaintCard : MonoBehaviour
{
    public LoadPanel loadPanel;
    public SnakeManager snakeManager;
    public PencilManager pencilManager;
    public PaintCardManager PCM;
    public PlayerController topHead;
    public Transform topHeadPoivt;

    /// <summary>
    /// 更新最前沿的蛇头
    /// </summary>
    public void UpdateNextHead(PlayerController head)
    {
        topHead = head;
    }
}
