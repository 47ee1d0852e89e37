using System;
using UnityEngine;
public static class MRandom
{
    private static int seed = 123456789;
    /// <summary>
    /// 当前索引
    /// </summary>
    public static int Index { get; private set; }
    public static int Value { get; private set; }

    static System.Random r;
    public static System.Random R
    {
        get
        {
            if (r == null)
                r = new System.Random();
            return r;
        }
    }
    /// <summary>
    /// 初始值
    /// </summary>
    public static void InitState(int _seed)
    {
        seed = _seed;
        Index = 0;

        UnityEngine.Random.InitState(seed);
    }
    /// <summary>
    /// 跳跃索引
    /// </summary>
    public static void JumpIndex(int min, int max, int step)
    {

        if (step > 0)
        {
            for (int i = 0; i < step; i++)
            {
                Index++;
                if (Index == 1)
                {
                    UnityEngine.Random.InitState(seed);
                }
                else if (Index < 1)
                {
                    UnityEngine.Random.InitState(-seed);
                    for (int j = 0; j > Index; j--)
                    {
                        UnityEngine.Random.Range(min, max);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < -step; i++)
            {
                Index--;
                if (Index == 0)
                {
                    UnityEngine.Random.InitState(-seed);
                }
                else if (Index > 0)
                {
                    UnityEngine.Random.InitState(seed);
                    for (int j = 1; j < Index; j++)
                    {
                        UnityEngine.Random.Range(min, max);
                    }
                }


            }
        }
    }
    /// <summary>
    /// 跳跃一个index获得一个值
    /// </summary>
    public static int Range(int min, int max, bool dir = true)
    {
        JumpIndex(min, max, dir ? 1 : -1);

        Value = UnityEngine.Random.Range(min, max);

        return Value;
    }

    public static float Range(float min, float max, bool dir = true, int jindu = 4)
    {
        int diject = GetFloat(min, max, 4);
        int min1 = (int) (min * diject);
        int max1 = (int) (max * diject);
        JumpIndex(min1, max1, dir ? 1 : -1);

        Value = UnityEngine.Random.Range(min1, max1);
        float value = (float) Value / (float) diject;
        return value;
    }

    public static void NextInit(int seed = 0)
    {
        r = new System.Random(seed);
    }

    public static float Next(float min, float max)
    {
        int diject = GetFloat(min, max, 4);
        return R.Next((int) (min * diject), (int) (max * diject)) / (float) diject;
    }
    public static int Next(int min, int max)
    {
        return R.Next(min, max);
    }

    /// <summary>
    /// 获得最多的小数点位数转换成Int值
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="jindu"></param>
    /// <returns></returns>
    public static int GetFloat(float min, float max, int jindu = 4)
    {
        string[] ss = min.ToString().Split('.');
        int l = ss.Length > 1 ? ss[1].Length : 0;

        ss = max.ToString().Split('.');
        int r = ss.Length > 1 ? ss[1].Length : 0;
        int ee = 1;
        int len = l > r ? l : r;
        if (len == 0)
        {
            len = jindu;
        }
        for (int i = 0; i < len; i++)
        {
            ee *= 10;
        }
        return ee;
    }
}
