/*
 * Picks a 1-based interval index at random, weighting each entry by its value in a float array.
 */
using UnityEngine;

/*
 *   左闭右开的区间  根据资料来 exp { 1 10 10 } 
 */
public class RandomController : MonoBehaviour
{
    //单利的实例
    static RandomController mInstance = null; 
    //随机类的实例
    static System.Random rnd = new System.Random();

    public static RandomController GetInstance()
    {
        //如果对象 为空
        if (mInstance == null)
        {
            var monoSingletionRoot = GameObject.Find("MonoSingletionRoot");
            mInstance = monoSingletionRoot.AddComponent<RandomController>();
        }
        return mInstance;
    }

    //传入数组 返回随机的概率
    public int GetRanking(float[] area)
    {
        return Get(area);
    }

    //根据概率数组随机返回落在的区间编号(从1开始)
    private int Get(float[] prob)
    {
        //	1. 产生0～总概率的随机数
        //	2. 查表,  如果 随机数在　0～10 返回１，11～40返回2, 41~70 返回3，71～95返回４    ，96~100返回5 ，表格可以无限大，５不是写死的

        int rank = 0;

        // ArraySum——计算总概率
        int total = (int)(ArraySum(prob) * 1000);

        //获取在0到total数之间的随机数
        float rNum = rnd.Next(0, total) / 1000.0f;
        // Entry i covers the range from the sum of the first i entries up to the sum of the first
        // i+1. With {0.1, 0.3, 0.6}, total is 1000 and rNum lies between 0 and 0.999; a draw of
        // 0.25 falls in [0.1, 0.4), giving rank 2.
        for (int i = 0, max = prob.Length; i < max; i++)
        {
            float low = TakeSum(i, prob);
            float high = TakeSum(i + 1, prob);
            //如果随机数在区域范围之间  满足条件
            if (rNum >= low && rNum < high)
            {
                rank = i + 1;
                break;
            }
        }
        // Stays 0 when no interval matched, as with an empty array. Scaling by 1000 drops any
        // weight detail finer than 0.001.
        return rank;
    }

    //计算总和
    private float ArraySum(float[] prob)
    {
        float sum = 0;

        for (int i = 0, max = prob.Length; i < max; i++)
        {
            sum += prob[i];
        }
        return sum;
    }

    //计算数组前count个元素的和
    private float TakeSum(int count, float[] prob)
    {
        float total = 0.0f;
        for (int i = 0; i < count; i++)
        {
            total += prob[i];
        }
        return total;
    }
}
