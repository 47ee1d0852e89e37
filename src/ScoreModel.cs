using UnityEngine;
/// <summary>
/// 分数模型ScoreModel
/// </summary>
public class ScoreModel {

    public int childCount;

    /// <summary>
    /// 长度大小：每个珠子长度叠加
    /// </summary>
    public float tailLenght;

    /// <summary>
    /// 自身宽度大小：自身宽度小于 bestBodyWidth ，随着size增加而增加，大于则使用bestBodyWidth
    /// size越大自身宽度越小
    /// </summary>
    public float tailWidth;
    /// <summary>
    /// Upper limit for tailWidth described in the summary above.
    /// </summary>
    public float bestBodyWidth = 100f;

    /// <summary>
    /// 行走距离大小：从出生到活动时走过的距离 
    /// </summary>
    public float walkDistance;

    /// <summary>
    /// 死亡：自身宽度，长度，行走距离  计数器清0
    /// </summary>
    public int dieCount;

    /// <summary>
    /// 死亡个数：每次死亡size个数叠加 计数器清0 出生对体重以及长度无影响
    /// </summary>
    public int dieChildCount;
    /// <summary>
    /// 撞击：自身宽度，长度  计数器清0
    /// </summary>
    public int tailKnockCount;


}
