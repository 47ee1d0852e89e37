using UnityEngine;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void BootBuildsTheWallsAndTheHeadCirclesItsPivot()
    {
        Play.Boot();
        Play.Run("frames 120");
        MapController left = Play.Get<MapController>(0), right = Play.Get<MapController>(1);
        Assert.True(left.lineColl.enabled && right.lineColl.enabled);
        Assert.Equal(12 * 30 + 1, right.lineColl.pointCount);
        Assert.Equal(12, right.lifePath.Length);
        PlayerController head = CardManager.Instance.MainC.snakeManager.topHead;
        Assert.True(head.trailRenderer.positionCount > 20);
        Assert.Equal(head.poivtDistance, Vector2.Distance(head.transform.position, head.poivt), 2);
        Assert.Equal(CardType.Game, CardManager.Instance.cardType);
        Assert.Equal(2f, CardManager.Instance.MainC.snakeManager.takeTime, 1);
    }
}
