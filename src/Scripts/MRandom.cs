/*
 * Keeps a replayable random sequence on top of UnityEngine.Random. Index counts draws: positive
 * indices come from the stream seeded with seed, and indices of zero and below come from the one
 * seeded with -seed. Moving back toward zero reseeds and discards draws, which reproduces an
 * earlier value. Range shifts Index by one before it draws, and the float overload draws scaled
 * integers. Next and NextInit use a separate System.Random that leaves Index alone.
 */
using System;
using UnityEngine;
public static class MRandom
{
    private static int seed = 123456789;
    /// <summary>
    /// 当前索引
    /// </summary>
    public static int Index { get; private set; }
    /// <summary>
    /// Holds the last raw integer draw; after the float Range this is the scaled integer, not the
    /// returned float.
    /// </summary>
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
        // With Index at 0, the next forward step lands on 1 and reseeds, so the sequence restarts
        // from its first value.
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
                // Moving away from zero past 1 just keeps drawing from the live stream. At or
                // below zero it reseeds with -seed and discards |Index| draws: forward to -2
                // discards two, so the caller's draw is the third -seed value, the same one first
                // made at -2.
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
                // Back to 0 restarts the -seed stream. Back to a positive n reseeds with seed and
                // discards n-1 draws, so back to 3 repeats the value first made at 3. Below zero
                // the -seed stream simply advances, and a step of 0 lands here and does nothing.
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

    public static float Range(float min, float max, bool dir = true, int precision = 4)
    {
        // For 0.5 to 2.25 the scale is 100, so an integer in 50..224 is drawn and divided back by
        // 100.
        int scale = GetDecimalScale(min, max, precision);
        int min1 = (int) (min * scale);
        int max1 = (int) (max * scale);
        JumpIndex(min1, max1, dir ? 1 : -1);

        Value = UnityEngine.Random.Range(min1, max1);
        return (float) Value / scale;
    }

    public static void NextInit(int seed = 0)
    {
        r = new System.Random(seed);
    }

    public static float Next(float min, float max)
    {
        int scale = GetDecimalScale(min, max, 4);
        return R.Next((int) (min * scale), (int) (max * scale)) / (float) scale;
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
    /// <param name="precision"></param>
    /// <returns></returns>
    public static int GetDecimalScale(float min, float max, int precision = 4)
    {
        string[] ss = min.ToString().Split('.');
        int minDecimals = ss.Length > 1 ? ss[1].Length : 0;

        ss = max.ToString().Split('.');
        int maxDecimals = ss.Length > 1 ? ss[1].Length : 0;
        int scale = 1;
        int decimals = minDecimals > maxDecimals ? minDecimals : maxDecimals;
        // Whole-number bounds such as 1 and 3 fall back to precision, which gives 10000 for the
        // default of 4.
        if (decimals == 0)
        {
            decimals = precision;
        }
        for (int i = 0; i < decimals; i++)
        {
            scale *= 10;
        }
        return scale;
    }
}
