/// <summary>
/// 方块的连接方向，A为四周都已连接
/// </summary>
public enum DIR
{
    U,
    D,
    L,
    R,
    A
}
