/*
 * Checks that after six forward draws from seed 4242, MRandom.Range with false gives back the
 * earlier values in reverse, starting from the fifth, while Index falls by one on each step.
 */
using Xunit;

public class MRandomTests
{
    [Fact]
    public void RangeForwardThenBackReplaysTheSameValues()
    {
        MRandom.InitState(4242);
        int[] forward = new int[6];
        for (int i = 0; i < forward.Length; i++)
            forward[i] = MRandom.Range(-30, 30, true);
        for (int i = forward.Length - 2; i >= 0; i--)
        {
            Assert.Equal(forward[i], MRandom.Range(-30, 30, false));
            Assert.Equal(i + 1, MRandom.Index);
        }
    }
}
