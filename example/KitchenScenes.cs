/*
 * Builds the kitchen game's two scenes in code: splash, which loads kitchen when Splash raises
 * onPlay, and kitchen itself. Kitchen first creates the ingredients, each an Ingredient asset tied
 * to its carryable prefab, together with the cookbook. It then builds the score, order and summary
 * UI, the two player prefabs, the stations along the counter and the passers-by. Components are
 * made with Add, which adds the component and passes the remaining arguments to Set as field name
 * and value pairs. This lets references made earlier (score, Cookbook, prefabs) be wired into
 * later components. Each kitchen build refills the static Cookbook and Ingredients.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneFields;

// The kitchen game's scenes, prefabs and assets, as its scene and prefab files would hold them.
public static class KitchenScenes
{
    /// <summary>
    /// These layers serve both as object layers and as bit masks: 1 &lt;&lt; 6 is 64 for
    /// actionables, and 1 &lt;&lt; 7 is 128 for carryables.
    /// </summary>
    public const int ActionableLayer = 6, CarryableLayer = 7;
    // Handles for the tests, set by each kitchen build
    public static Cookbook Cookbook;
    /// <summary>
    /// Keyed by ingredient name. Food writes through the indexer, so a repeated name replaces the
    /// earlier entry instead of throwing.
    /// </summary>
    public static readonly Dictionary<string, Ingredient> Ingredients = new Dictionary<string, Ingredient>();

    public static void Register()
    {
        EngineHost.AddScene("splash", Splash);
        EngineHost.AddScene("kitchen", Kitchen);
    }

    static void Splash()
    {
        var splash = Add<Splash>(Obj("Splash"));
        splash.onPlay.AddListener(() => SceneManager.LoadScene("kitchen"));
        Add<TextMeshProUGUI>(Obj("Title", splash.transform), "text", "Kitchen - press any key");
    }

    static void Kitchen()
    {
        // Ingredients with their items; the cookbook: raw, intermediate and final recipes
        Ingredients.Clear();
        // With the map cleared above, each kitchen build refills it with six ingredients: Plate,
        // Bun, Meat, Steak, Burger and Sauce. Plate is the only container and Sauce the only
        // pouring item.
        var plate = Food("Plate", true);
        Ingredient bun = Food("Bun"), meat = Food("Meat"), steak = Food("Steak"), burger = Food("Burger");
        var sauce = Food("Sauce", false, true);
        // The cookbook Asset returns is kept in the static field. Raw items get recipes with no
        // ingredients; Steak needs Meat and is not final; Burger, the only final recipe, needs
        // Bun, Steak and Sauce.
        Cookbook = EngineHost.Asset(ScriptableObject.CreateInstance<Cookbook>());
        Cookbook.name = "Cookbook";
        Cookbook.recipes = new List<Cookbook.Recipe>
        {
            Recipe(plate, false), Recipe(bun, false), Recipe(meat, false), Recipe(sauce, false),
            Recipe(steak, false, meat), Recipe(burger, true, bun, steak, sauce)
        };

        // UI: score, orders, the summary shown at the round's end
        var canvas = Obj("Canvas").transform;
        // The score text is created first so ScoreManager can sit on the same object and point at
        // it.
        var scoreText = Tmp("Score", canvas, "");
        var score = Add<ScoreManager>(scoreText.gameObject, "scoreText", scoreText);
        // The Ingredient and Order objects are built at the root and registered as prefabs: the
        // ingredient prefab goes into RecipeUI, and the order prefab into OrderManager.
        var ingredientUI = Obj("Ingredient");
        Add<IngredientUI>(ingredientUI, "icon", Add<Image>(ingredientUI));
        var recipeUI = Obj("Order");
        Add<RecipeUI>(recipeUI, "orderIcon", Add<Image>(Obj("Icon", recipeUI.transform)),
            "timeRemainingSlider", Add<Slider>(Obj("Time", recipeUI.transform)),
            "ingredientParent", Obj("Ingredients", recipeUI.transform).transform,
            "IngredientPrefab", EngineHost.Asset(ingredientUI));
        EngineHost.Asset(recipeUI);
        // OrderManager gets the Order prefab, the cookbook, the score manager, an empty order list
        // and two new UnityEvents that listeners can attach to.
        var orders = Add<OrderManager>(Obj("Orders", canvas), "nextOrderCooldown", 20f, "orderTimeLimit", 60f, "maxOrders", 3,
            "nextOrderIn", 1f, "orders", new List<OrderManager.Order>(), "orderUIPrefab", recipeUI, "cookbook", Cookbook,
            "scoreManager", score, "OnOrderFullfilled", new UnityEvent(), "OnOrderMissmatch", new UnityEvent());
        var summary = Obj("Summary", canvas);
        var restart = Obj("PressToRestart", summary.transform);
        // Grades are listed by rising minimalScore: 0 is D, 40 is C, 80 is B and 120 is A.
        Add<Summary>(summary, "scoreManager", score, "scoreTmp", Tmp("FinalScore", summary.transform, ""),
            "gradeTmp", Tmp("Grade", summary.transform, ""), "pressToRestart", Add<TextMeshProUGUI>(restart, "text", "press to restart"),
            "grades", new List<Grade> { Grade(0, "D"), Grade(40, "C"), Grade(80, "B"), Grade(120, "A") });
        // PressToRestart and Summary are both turned off only after Summary holds its references,
        // so the summary starts hidden.
        restart.SetActive(false);
        summary.SetActive(false);

        // Players: two prefabs with their own keys (interact, attack, throw), two spawn points
        var manager = Obj("PlayerInputManager");
        var input = Add<PlayerInputManager>(manager);
        // Each prefab's three keys are interact, attack and throw, in that order: Player1 uses e,
        // space and q, and Player2 uses o, p and i. The spawn points sit at x 0 and x 2, both at z
        // -4.
        Add<PlayerSpawner>(manager, "inputManager", input,
            "prefabs", new List<GameObject> { Player("Player1", "e", "space", "q"), Player("Player2", "o", "p", "i") },
            "spawnPositions", new[] { Obj("SpawnPoint1", null, 0, 0, -4).transform, Obj("SpawnPoint2", null, 2, 0, -4).transform });

        // Stations along z = 0, four apart
        Station("PlateStack", Actionable.ActionType.Create, -12, "createPrefab", plate.prefab);
        Station("BunCrate", Actionable.ActionType.Create, -8, "createPrefab", bun.prefab);
        Station("MeatCrate", Actionable.ActionType.Create, -4, "createPrefab", meat.prefab);
        Station("Table1", Actionable.ActionType.Place, 0);
        var table2 = Station("Table2", Actionable.ActionType.Place, 4);
        // The sauce starts as a bottle on Table2: it is instanced one unit above the table, frozen
        // with FreezeAll, and set as the table's attached carryable.
        table2.attachedCarryable = Object.Instantiate(sauce.prefab, new Vector3(4, 1, 0), Quaternion.identity);
        table2.attachedCarryable.name = "Bottle";
        table2.attachedCarryable.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        // Monster and its Mouth spawner refer to each other. The mouth is created with the monster
        // as its table, and only then does Set give the monster its resultSpawner, which did not
        // exist yet when the monster was made.
        var monster = Station("Monster", Actionable.ActionType.Swallow, 8, "cookbook", Cookbook);
        var mouth = Add<IngridientSpawner>(Obj("Mouth", monster.transform, 0, 1, 0), "table", monster, "spawnInterval", 0.2f);
        Set(monster, "resultSpawner", mouth);
        var swallowed = Obj("SwallowedUI", monster.transform, 0, 2, 0);
        // The three SwallowedUI slots start with their images disabled.
        Add<SwallowedUI>(swallowed, "actionable", monster, "progressSlider", Add<Slider>(Obj("Progress", swallowed.transform)),
            "slots", new List<Image> { Slot("Slot1", swallowed), Slot("Slot2", swallowed), Slot("Slot3", swallowed) });
        // The window receives the OrderManager, and its FulfilledUI sits two units above it.
        var window = Station("Window", Actionable.ActionType.Fulfill, 12, "orderManager", orders);
        var fulfilled = Obj("FulfilledUI", window.transform, 0, 2, 0);
        Add<FulfilledUI>(fulfilled, "actionable", window, "progressSlider", Add<Slider>(Obj("Progress", fulfilled.transform)));
        Station("Trash", Actionable.ActionType.Eat, 16);
        // Logs what lies on the window
        var probe = Obj("DebugProbe", null, 12, 1, 0);
        Add<DetectorDebug>(probe, "detector", Add<Detector>(probe, "radius", 0.3f, "layerMask", (LayerMask)(1 << CarryableLayer)));

        // Passers-by on the street behind the stations; a killed one throws out meat
        var guy = Obj("Guy", null, 0, 0, 0, ActionableLayer);
        Add<Collider>(guy);
        var guyController = Add<GuyController>(guy);
        var kill = Add<Actionable>(guy, "actionType", Actionable.ActionType.Kill, "highlight", Highlight(guy), "progressTime", 0.4f);
        // onSpawned is given a new UnityEvent here, so the ReleaseToPool listener below has an
        // event to attach to.
        var thrower = Add<IngridientSpawner>(guy, "ingridients", new List<Ingredient> { meat }, "spawnInterval", 0.1f, "throwForce", 50f, "onSpawned", new UnityEvent());
        kill.onKilled.AddListener(thrower.Spawn);
        thrower.onSpawned.AddListener(guyController.ReleaseToPool);
        var street = Obj("Street");
        // The start and end points are children of Street at x -10 and x 10, both at z 6.
        Add<GuyPool>(street, "StartTransform", Obj("GuyStart", street.transform, -10, 0, 6).transform,
            "EndTransform", Obj("GuyEnd", street.transform, 10, 0, 6).transform, "GuyPrefabs", new List<GameObject> { EngineHost.Asset(guy) },
            "MinMaxSpawnInterval", new Vector2(4, 8), "SpawnMaxRandomOffset", new Vector3(0, 0, 1), "GuySpeed", 2f);
    }

    // A player: input actions to the detector, its two detectors, a carry slot
    static GameObject Player(string name, params string[] keys)
    {
        // keys must hold at least three entries, or keys[2] throws; each key becomes an input
        // action whose listener calls the matching PlayerActionDetector method.
        var go = Obj(name);
        go.AddComponent<CharacterController>();
        // The Animator is added inline as the playerAnimator value; the carry slot is a child
        // placed 1 up and 0.8 forward.
        var detector = Add<PlayerActionDetector>(go, "actionableDetector", Detector("ActionableDetector", go, ActionableLayer),
            "carryableDetector", Detector("CarryableDetector", go, CarryableLayer), "carrySlot", Obj("CarrySlot", go.transform, 0, 1, 0.8f).transform,
            "playerAnimator", go.AddComponent<Animator>(), "MinMaxThrowSpeed", new Vector2(2, 10), "MaxThrowTime", 1f, "ThrowUpParameter", 0.2f);
        var input = go.AddComponent<PlayerInput>();
        input.AddAction("Interact", keys[0]).AddListener(detector.OnInteract);
        input.AddAction("Attack", keys[1]).AddListener(detector.OnAttack);
        input.AddAction("Throw", keys[2]).AddListener(detector.OnThrow);
        // The finished player is registered as an asset and returned into PlayerSpawner's prefab
        // list.
        return EngineHost.Asset(go);
    }

    static Detector Detector(string name, GameObject player, int layer)
    {
        // Every detector has radius 1.5 and sees only the one layer given; layer 6, for example,
        // gives mask 64.
        return Add<Detector>(Obj(name, player.transform), "radius", 1.5f, "layerMask", (LayerMask)(1 << layer));
    }

    static Actionable Station(string name, Actionable.ActionType type, float x, params object[] fields)
    {
        // Every station stands at (x, 0, 0) on the actionable layer with a Collider and a hidden
        // highlight. Extra fields are applied by a second Set after the base ones.
        var go = Obj(name, null, x, 0, 0, ActionableLayer);
        go.AddComponent<Collider>();
        return Set(Add<Actionable>(go, "actionType", type, "highlight", Highlight(go)), fields);
    }

    // An ingredient and its item prefab (a container, or an item pouring its ingredient)
    static Ingredient Food(string name, bool container = false, bool pours = false)
    {
        var food = ScriptableObject.CreateInstance<Ingredient>();
        // The asset name, visibleName and the icon sprite's name are all the ingredient's name.
        food.name = food.visibleName = name;
        food.icon = new Sprite { name = name };
        var go = Obj(name, null, 0, 0, 0, CarryableLayer);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>().size = Vector3.one * 0.5f;
        // A container's carryable has no ingredient of its own, and a pouring item also names its
        // ingredient as transferable. Plate gets ingredient null and isContainer true; Sauce gets
        // ingredient Sauce and transferable Sauce.
        food.prefab = Add<Carryable>(go, "ingredient", container ? null : food, "isContainer", container,
            "transferableIngerdient", pours ? food : null, "highlight", Highlight(go));
        EngineHost.Asset(go);
        // Both the prefab object and the Ingredient are registered; the Ingredient asset is stored
        // under its name and returned.
        return Ingredients[name] = EngineHost.Asset(food);
    }

    public static Cookbook.Recipe Recipe(Ingredient result, bool final, params Ingredient[] ingredients)
    {
        return new Cookbook.Recipe { result = result, final = final, ingredients = ingredients };
    }

    public static Grade Grade(int minimalScore, string grade)
    {
        return new Grade { minimalScore = minimalScore, grade = grade };
    }

    static Image Slot(string name, GameObject parent)
    {
        var image = Add<Image>(Obj(name, parent.transform));
        image.enabled = false;
        return image;
    }

    static TMP_Text Tmp(string name, Transform parent, string text)
    {
        return Add<TextMeshProUGUI>(Obj(name, parent), "text", text);
    }

    static GameObject Highlight(GameObject owner)
    {
        // The highlight is a child 1.5 above its owner and stays inactive until something turns it
        // on.
        var go = Obj("Highlight", owner.transform, 0, 1.5f, 0);
        go.SetActive(false);
        return go;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, int layer = 0)
    {
        // The layer is set at creation. SetParent(null, false) leaves a root object, and the
        // position is set after parenting, so x, y and z are local.
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Add returns what Set returns, the component, so Add calls can be nested inside other
        // field lists.
        return Set(go.AddComponent<T>(), fields);
    }
}
