/*
 * Wraps a grid of floor tiles around a moving point by relocating whole rows or columns. Each
 * Block links to its four neighbours, and SphereLoopMap registers the tiles under its first child
 * by rounded local position. Each FixedUpdate snaps the groundCenter offset to the BlockSize grid
 * and looks up the tile there. If that tile lacks a neighbour on some side, the row or column on
 * the opposite edge moves across next to it. The links and dictionary keys are then rewritten.
 */
using System.Collections.Generic;
using UnityEngine;



public class Block:MonoBehaviour
{
    public Transform Up;
    public Transform Down;
    public Transform Left;
    public Transform Right;
    /// <summary>
    /// True only when all four neighbours are linked, meaning the tile is not on an edge.
    /// </summary>
    public bool IsRounds 
    {
        get
        {
            if(Up && Down && Left && Right)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// 判断后如果没有被连接，那么就往相反方向移动
    /// </summary>
    public DIR NotRound
    {
        // Sides are checked in the order Up, Down, Right, Left, so a corner tile reports its
        // vertical gap first; DIR.A means none is missing.
        get
        {
            if(!Up)
                return DIR.U;
            if(!Down)
                return DIR.D;
            if(!Right)
                return DIR.R;
            if(!Left)
                return DIR.L;
            return DIR.A;
        }
    }

}


public class SphereLoopMap : MonoBehaviour
{
    /// <summary>
    /// 中心点
    /// </summary>
    public Transform groundCenter;

    /// <summary>
    /// 移动速度
    /// </summary>
    [HideInInspector]
    public float speed = 1;


    /// <summary>
    /// Keys are local positions rounded by VectInt. Every move removes the old key and adds the new
    /// one, and Add throws if the target cell is already taken.
    /// </summary>
    public Dictionary<Vector3Int, Transform> dict = new Dictionary<Vector3Int, Transform>();
    // 字典记录位置 和预制体
    public readonly int BlockSize = 75;

    private void Start()
    {
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {

            // Only direct children of the first child are registered.
            dict.Add(VectInt(transform.GetChild(0).GetChild(i).localPosition), transform.GetChild(0).GetChild(i));
        }
    }
    public void UpdateMapBlock()
    {
        Block block = GetBlock(VectToInt(groundCenter.position - transform.position));

        // A null block means the point is over no registered tile, so nothing moves.
        if (block && !block.IsRounds)
        {
            if (block.NotRound == DIR.U || block.NotRound == DIR.D)
            {
                GoVertical(block, block.NotRound);
            }
            // NotRound is read again here, so once a vertical shift has filled the gap, a
            // horizontal one can follow in the same call.
            if (block.NotRound == DIR.R || block.NotRound == DIR.L)
            {
                GoHorizontal(block, block.NotRound);
            }
        }
    }

    private void FixedUpdate()
    {
        UpdateMapBlock();
    }
    /// <summary>
    /// 横向移动地板
    /// </summary>
    private void GoHorizontal(Block block, DIR dir)
    {
        float x;
        // x is the column just past the block on the open side; a block at 150 going right gives
        // 225.
        if (dir == DIR.R)
            x = Mathf.RoundToInt(block.transform.localPosition.x) + BlockSize;
        else
            x = Mathf.RoundToInt(block.transform.localPosition.x) - BlockSize;

        // 获取当前方块竖向列表
        List<Block> blockList = GetVertAll(block);
        // 获得另一个边界的方块
        Block otherDirBlock;
        // The far edge of the block's row supplies the column to move, and the column beside it
        // becomes the new edge.
        if (dir == DIR.R)
            otherDirBlock = GetLastDirBlock(block, DIR.L);
        else
            otherDirBlock = GetLastDirBlock(block, DIR.R);


        // 获得这个边界上面的所有方块列表
        List<Block> otherDirBlockList = GetVertAll(otherDirBlock);
        List<Block> otherDirNotBlockList;
        if (dir == DIR.R)
        {
            // All three columns are gathered from tiles on the block's row, so index i names the
            // same row in each list as long as the grid is rectangular.
            otherDirNotBlockList = GetVertAll(otherDirBlock.Right.GetComponent<Block>());
        }
        else
        {
            otherDirNotBlockList = GetVertAll(otherDirBlock.Left.GetComponent<Block>());
        }


        // 把另一个边界上面的方块往我这个方块移动
        for (int i = 0; i < otherDirBlockList.Count; i++)
        {
            dict.Remove(VectInt(otherDirBlockList[i].transform.localPosition));
            Vector3 afterPos = new Vector3(x, otherDirBlockList[i].transform.localPosition.y, otherDirBlockList[i].transform.localPosition.z);
            otherDirBlockList[i].transform.localPosition = afterPos;
            dict.Add(VectInt(afterPos), otherDirBlockList[i].transform);

            // The moved tile links back to the block's column and has nothing beyond it, while the
            // column left behind drops its link to it.
            if (dir == DIR.R)
            {
                otherDirBlockList[i].GetComponent<Block>().Left = blockList[i].transform;
                otherDirBlockList[i].GetComponent<Block>().Right = null;
                blockList[i].GetComponent<Block>().Right = otherDirBlockList[i].transform;
                otherDirNotBlockList[i].GetComponent<Block>().Left = null;
            }
            else
            {
                otherDirBlockList[i].GetComponent<Block>().Left = null;
                otherDirBlockList[i].GetComponent<Block>().Right = blockList[i].transform;
                blockList[i].GetComponent<Block>().Left = otherDirBlockList[i].transform;
                otherDirNotBlockList[i].GetComponent<Block>().Right = null;
            }
        }
    }

    /// <summary>
    /// 纵向移动地板
    /// </summary>
    private void GoVertical(Block block, DIR dir)
    {
        // Mirrors GoHorizontal on the y axis: the far edge of the block's column moves to just
        // above or below the block's row.
        float y;
        if (dir == DIR.U)
            y = Mathf.RoundToInt(block.transform.localPosition.y) + BlockSize;
        else
            y = Mathf.RoundToInt(block.transform.localPosition.y) - BlockSize;

        // 获取当前方块横向列表
        List<Block> blockList = GetHoriAll(block);

        // 获得另一个边界的方块
        Block otherDirBlock;
        if (dir == DIR.U)
            otherDirBlock = GetLastDirBlock(block, DIR.D);
        else
            otherDirBlock = GetLastDirBlock(block, DIR.U);

        // 获得这个边界上面的所有方块列表
        List<Block> otherDirBlockList = GetHoriAll(otherDirBlock);
        List<Block> otherDirNotBlockList;
        if (dir == DIR.U)
        {
            otherDirNotBlockList = GetHoriAll(otherDirBlock.Up.GetComponent<Block>());
        }
        else
        {
            otherDirNotBlockList = GetHoriAll(otherDirBlock.Down.GetComponent<Block>());
        }
        // 把另一个边界上面的方块往我这个方块移动
        for (int i = 0; i < otherDirBlockList.Count; i++)
        {
            dict.Remove(VectInt(otherDirBlockList[i].transform.localPosition));
            Vector3 afterPos = new Vector3(otherDirBlockList[i].transform.localPosition.x, y, otherDirBlockList[i].transform.localPosition.z);
            otherDirBlockList[i].transform.localPosition = afterPos;
            dict.Add(VectInt(afterPos), otherDirBlockList[i].transform);
            if (dir == DIR.U)
            {
                otherDirBlockList[i].GetComponent<Block>().Down = blockList[i].transform;
                otherDirBlockList[i].GetComponent<Block>().Up = null;
                blockList[i].GetComponent<Block>().Up = otherDirBlockList[i].transform;
                otherDirNotBlockList[i].GetComponent<Block>().Down = null;
            }
            else
            {
                otherDirBlockList[i].GetComponent<Block>().Down = null;
                otherDirBlockList[i].GetComponent<Block>().Up = blockList[i].transform;
                blockList[i].GetComponent<Block>().Down = otherDirBlockList[i].transform;
                otherDirNotBlockList[i].GetComponent<Block>().Up = null;
            }
        }
    }

    /// <summary>
    /// 把Vector3 通过Mathf.RoundToInt转成Vector3Int
    /// </summary>
    Vector3Int VectInt(Vector3 vector)
    {
        // For example, (74.6,-0.4,0) becomes (75,0,0).
        return new Vector3Int(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y), Mathf.RoundToInt(vector.z));
    }
    /// <summary>
    /// 把vector转换到格位坐标
    /// </summary>
    Vector3Int VectToInt(Vector3 vector)
    {
        Vector3 newV;
        // z gets no offset, so any |z| under 75 maps to 0.
        newV.z = vector.z;
        // Offsets by BlockSize / 2, which is 37 in integer division, then truncates toward zero. x
        // 40 gives 77 and cell 75, x 30 gives 67 and cell 0, and x -40 gives -77 and cell -75.
        if (vector.x > 0)
            newV.x = vector.x + BlockSize / 2;
        else
            newV.x = vector.x - BlockSize / 2;
        if (vector.y > 0)
            newV.y = vector.y + BlockSize / 2;
        else
            newV.y = vector.y - BlockSize / 2;

        return new Vector3Int((int)(newV.x / BlockSize), (int)(newV.y / BlockSize), (int)(newV.z / BlockSize)) * BlockSize;
    }
    /// <summary>
    /// 获得方块
    /// </summary>
    Block GetBlock(Vector3Int vector)
    {
        if (dict.ContainsKey(vector))
            return dict[vector].GetComponent<Block>();
        else
            return null;
    }
    /// <summary>
    /// 获得横向所有方块
    /// </summary>
    List<Block> GetHoriAll(Block block)
    {
        // The order is the block, then its left chain outward, then its right chain outward;
        // GetVertAll does the same with up and then down.
        List<Block> list = new List<Block>();
        list.Add(block);
        Block temp = block;
        while (block.Left != null)
        {
            block = block.Left.GetComponent<Block>();
            list.Add(block);
        }
        while (temp.Right != null)
        {
            temp = temp.Right.GetComponent<Block>();
            list.Add(temp);
        }
        return list;
    }
    /// <summary>
    /// 获得竖向所有方块
    /// </summary>
    List<Block> GetVertAll(Block block)
    {
        List<Block> list = new List<Block>();
        list.Add(block);
        Block temp = block;
        while (block.Up != null)
        {
            block = block.Up.GetComponent<Block>();
            list.Add(block);
        }
        while (temp.Down != null)
        {
            temp = temp.Down.GetComponent<Block>();
            list.Add(temp);
        }
        return list;
    }
    /// <summary>
    /// 获得边界方块
    /// </summary>
    Block GetLastDirBlock(Block cur, DIR dir)
    {
        // Follows links until none is left; DIR.A or any other value returns cur unchanged.
        switch (dir)
        {
            case DIR.U:
                while (cur.Up != null)
                    cur = cur.Up.GetComponent<Block>();
                break;
            case DIR.D:
                while (cur.Down != null)
                    cur = cur.Down.GetComponent<Block>();
                break;
            case DIR.R:
                while (cur.Right != null)
                    cur = cur.Right.GetComponent<Block>();
                break;
            case DIR.L:
                while (cur.Left != null)
                    cur = cur.Left.GetComponent<Block>();
                break;

        }
        return cur;
    }
}
