/*
 * Lays out the study field: a camera, a canvas, a SnakeManager that spawns from Prefabs.snake with
 * its tail collider, a StudyCard holding the manager and a hidden load panel, a walled square and
 * three study foods placed by hand.
 */
using UnityEngine;
using static Build;

// Scene 2: the study (教学) field.
public static class StudyScene
{
    public static void Build()
    {
        MainCamera(15);
        Transform canvas = Obj<Canvas>("Canvas").transform;

        SnakeManager sm = Obj<SnakeManager>("SnakeManager");
        sm.snakePrefab = Prefabs.snake;
        sm.lineCollison = TailCollider();
        StudyCard study = Obj<StudyCard>("StudyCard");
        study.snakeManager = sm;
        study.loadPanel = NewLoadPanel(canvas);

        // Five points close the square, since the last repeats the first corner, giving four walls
        // 28 units long.
        Edge(Obj("Walls"), "wall", new Vector2(-14, -14), new Vector2(-14, 14), new Vector2(14, 14), new Vector2(14, -14), new Vector2(-14, -14));
        // the study foods on the snake's first circle round the origin
        StudyFood(FoodBase.DoIt.AddChlid, 5, 0);
        StudyFood(FoodBase.DoIt.AddSelfLength, 0, -5);
        StudyFood(FoodBase.DoIt.BackMainCard, -5, 0);
    }

    static void StudyFood(FoodBase.DoIt doIt, float x, float y)
    {
        FoodBase food = Prefabs.Food(doIt.ToString(), doIt, "Player");
        food.transform.position = new Vector3(x, y, 0);
        food.isStudyUse = true;
    }
}
