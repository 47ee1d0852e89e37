/*
 * Holds the main card's settings. GameInit sets the map seed, using a pending replay seed once and
 * then clearing it, or else drawing a random one from 1 to 99999999, and keeps its text as the
 * map's name.
 */
using UnityEngine;

/// <summary>
/// 主题地图的设置
/// </summary>
public class SetPanel : MonoBehaviour
{
    public int mapSeed;
    public string mapSeedPeek;//地图种子，即记录的名称
    public float startSpeed = 35f;
    public bool isWuDi;//无敌
    public bool isAI;//AI控制蛇头

    public void ShowData(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }

    public void GameInit()
    {
        if (!string.IsNullOrEmpty(CardManager.Instance.rePlaySeed))
        {
            mapSeed = int.Parse(CardManager.Instance.rePlaySeed);
            CardManager.Instance.rePlaySeed = string.Empty;
        }
        else
        {
            mapSeed = new System.Random().Next(1, 100000000);
        }
        mapSeedPeek = mapSeed.ToString();
    }
}
