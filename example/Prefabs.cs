/*
 * Builds every prefab once with Engine.prefabMode set, so the new objects stay out of the scene's
 * object list until copied, and clears the flag afterwards; the static fields hold them. Make has
 * to run before code that reads them, such as StudyScene.Build reading snake.
 */
using UnityEngine;

// The prefabs: kept out of the scene for Instantiate to copy.
public static class Prefabs
{
    public static GameObject snake, addChild, addLength, bullet, bean, mapCardItem, saveFileItem;

    public static void Make()
    {
        Engine.prefabMode = true;
        snake = Build.Snake(null, true).gameObject;
        addChild = Food("AddChild", FoodBase.DoIt.AddChlid, "Player").gameObject;
        addLength = Food("AddLength", FoodBase.DoIt.AddSelfLength, "Player").gameObject;
        FoodBase b = Food("Bullet", FoodBase.DoIt.SelfDie, "Player", "tail");
        b.headPhoto = Build.Obj("HeadPhoto", b.transform).transform;
        bullet = b.gameObject;
        bean = Food("Bean", FoodBase.DoIt.None, "Player").gameObject;
        bean.tag = "footcolor";
        mapCardItem = Build.Widgets(Build.Obj<MapCardItem>("MapCardItem")).gameObject;
        saveFileItem = Build.Widgets(Build.Obj<SaveFileItem>("SaveFileItem")).gameObject;
        Engine.prefabMode = false;
    }

    public static FoodBase Food(string name, FoodBase.DoIt doIt, params string[] hitTags)
    {
        GameObject go = Build.Obj(name);
        go.AddComponent<SpriteRenderer>();
        Build.Trigger(go, 0.5f);
        FoodBase food = go.AddComponent<FoodBase>();
        food.doIt = doIt;
        // The tags are added to the component's own list; the bullet, for one, gets both "Player"
        // and "tail".
        food.hitTag.AddRange(hitTags);
        return food;
    }
}
