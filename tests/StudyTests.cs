/*
 * Boots the game, loads the study card and advances frames to check the study scene's snake: it
 * circles its poivt, its food adds a child, and the main scene loads after either the back food or
 * the second death. OpenStudy starts every test, and AssertMainSceneLoads checks the scene switch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The study scene, opened from the main scene through the start
public class StudyTests
{
    static SnakeManager OpenStudy()
    {
        Play.Boot();
        Play.Run("frames 10", "call CardManager.loadStudyCard", "frames 65");
        // Gives tests the study card's snake manager, from which they read topHead and dieCount.
        return CardManager.Instance.StudyC.snakeManager;
    }

    static void AssertMainSceneLoads()
    {
        // The card type must still be Main just before the 70 frames and Game after them.
        Assert.Equal(CardType.Main, CardManager.Instance.cardType);
        Play.Run("frames 70");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(CardType.Game, CardManager.Instance.cardType);
    }

    [Fact]
    public void LoadStudyCardOpensTheStudySceneWithACirclingSnake()
    {
        SnakeManager sm = OpenStudy();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(CardType.Study, CardManager.Instance.cardType);
        PlayerController head = sm.topHead;
        Vector3 at = head.transform.position;
        Play.Run("frames 60");
        Assert.NotEqual(at, head.transform.position);
        // Precision 2 makes xUnit round both values to two decimals, so the distance must round to
        // 5.00.
        Assert.Equal(5, Vector2.Distance(head.transform.position, head.poivt), 2);
    }

    [Fact]
    public void StudyFoodGrowsTheSnakeComesBackAndTheBackFoodLoadsTheMainScene()
    {
        SnakeManager sm = OpenStudy();
        FoodBase food = Play.Get<FoodBase>();
        Assert.Equal(FoodBase.DoIt.AddChlid, food.doIt);
        Play.Run("frames 160");
        Assert.NotNull(sm.topHead.child);
        Collider2D collider = food.GetComponent<Collider2D>();
        // The collider is off after the food is eaten and on again 180 frames later.
        Assert.False(collider.enabled);
        Play.Run("frames 180");
        Assert.True(collider.enabled);
        Assert.Equal(0, sm.dieCount);
        Play.Run("frames 140");
        AssertMainSceneLoads();
        Assert.Equal(0, sm.dieCount);
    }

    [Fact]
    public void TheStudySnakesLastDeathLoadsTheMainScene()
    {
        SnakeManager sm = OpenStudy();
        // after the child food, a flip sends the head into the wall; its child takes over
        Play.Run("frames 185", "press", "frames 1", "release", "frames 320");
        Assert.Equal(1, sm.dieCount);
        Assert.Equal(CardType.Study, CardManager.Instance.cardType);
        // The surviving child is now a head with no child, so its own death ends the study.
        Assert.True(sm.topHead.isHead && sm.topHead.child == null);
        Play.Run("frames 110");
        Assert.Equal(2, sm.dieCount);
        AssertMainSceneLoads();
    }
}
