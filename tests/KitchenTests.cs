/*
 * Drives the kitchen game through an engine host and asserts on players, carried items, recipes,
 * orders, scoring and passers-by. Kitchen resets and seeds the host and loads the kitchen scene,
 * and OnePlayer adds a first player. Go, NextTo and Press move that player or press keys through
 * Runner.Run scripts. The station constants give the x of each station on z = 0, so placing a
 * player at z = -1 puts it in front of one. Private fields are reached through SceneFields, and
 * the Cookbook and ingredients come from KitchenScenes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class KitchenTests
{
    /// <summary>
    /// Name of the first player's instance, which placement scripts use to target it.
    /// </summary>
    const string P1 = "Player1(Clone)";
    // Station x along z = 0
    const int PlateStack = -12, BunCrate = -8, MeatCrate = -4, Table1 = 0, Table2 = 4, Monster = 8, Window = 12, Trash = 16;
    /// <summary>
    /// Ingredients by name, compared by reference against plate contents and recipe results.
    /// </summary>
    static Dictionary<string, Ingredient> I => KitchenScenes.Ingredients;

    static void Kitchen()
    {
        EngineHost.Reset();
        // A fixed seed makes seeded random choices repeat between runs.
        EngineHost.Seed(1);
        KitchenScenes.Register();
        SceneManager.LoadScene("kitchen");
    }

    static PlayerActionDetector OnePlayer()
    {
        Kitchen();
        // A single join creates the first player, whose PlayerActionDetector tracks what is
        // selected and carried.
        Runner.Run("1 join");
        return Find<PlayerActionDetector>(P1);
    }

    // Walks up to a spot and lets the detectors settle
    static void Go(float x, float z = -1, string who = P1)
    {
        // Three steps at the spot let detection settle. For x = 4, the script is "3
        // place=Player1(Clone):4,0,-1".
        Runner.Run("3 place=" + who + ":" + F(x) + ",0," + F(z));
    }

    static void NextTo(GameObject target, string keys = "")
    {
        // Places the player 1.2 units on the -z side of the target in the same step as any keys,
        // so repeated calls follow a target that moves.
        Runner.Run("1 " + keys + " place=" + P1 + ":" + F(target.transform.position.x) + ",0," + F(target.transform.position.z - 1.2f));
    }

    static void Press(string key)
    {
        Runner.Run("1 " + key);
        Runner.Run("1");
    }

    /// <summary>
    /// The invariant culture keeps '.' as the decimal separator, so -1.2 is written -1.2 and not
    /// -1,2 in other locales.
    /// </summary>
    static string F(float v) => v.ToString(CultureInfo.InvariantCulture);
    static T Find<T>(string name) => Runner.FindAny(name).GetComponent<T>();
    /// <summary>
    /// A component counts as marked when its Highlight child is active.
    /// </summary>
    static bool Marked(Component c) => c.transform.Find("Highlight").gameObject.activeSelf;
    static string Score => Find<TMP_Text>("Score").text;

    [Fact]
    public void Splash()
    {
        EngineHost.Reset();
        KitchenScenes.Register();
        // The same splash flow is checked for keyboard, mouse and pad. A press after 30 steps
        // leaves the splash scene in place, while a press after 10 more steps loads the kitchen.
        foreach (var key in new[] { "space", "mouse0", "pad_a" })
        {
            SceneManager.LoadScene(0);
            Runner.Run("30");
            Press(key);
            Assert.Equal("splash", SceneManager.GetActiveScene().name);
            Runner.Run("10");
            Press(key);
            Assert.Equal("kitchen", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void PlayersJoining()
    {
        Kitchen();
        // Up to four players; once the prefabs run out the last one is reused
        Assert.DoesNotContain("Error", Printed.By(() => Runner.Run("1 join join join join")));
        Assert.Equal(new[] { P1, "Player2(Clone)", "Player2(Clone)", "Player2(Clone)" }, PlayerInput.all.Select(p => p.name));
        // Spawn positions alternate between (0, 0, -4) and (2, 0, -4), so the third and fourth
        // players start where the first two did.
        Assert.Equal(new[] { new Vector3(0, 0, -4), new Vector3(2, 0, -4), new Vector3(0, 0, -4), new Vector3(2, 0, -4) }, PlayerInput.all.Select(p => p.transform.position));
    }

    [Fact]
    public void Selecting()
    {
        var p = OnePlayer();
        // At Table2, the table is the current actionable and is highlighted, and its bottle is the
        // current carryable.
        Go(Table2);
        Assert.Equal("Table2", p.currentActionable.name);
        Assert.True(Marked(p.currentActionable));
        var bottle = p.currentCarryable;
        Assert.Equal("Bottle", bottle.name);
        // Of several in reach the nearest is taken, whichever came first
        var bun = I["Bun"].prefab;
        // This bun lies 1.6 from the player, farther than the bottle, and the second table at x +
        // 1.5 is farther than Table2, so neither replaces the selection.
        UnityEngine.Object.Instantiate(bun, new Vector3(Table2, 0, -2.6f), Quaternion.identity);
        UnityEngine.Object.Instantiate(Find<Actionable>("Table2"), new Vector3(Table2 + 1.5f, 0, 0), Quaternion.identity);
        Runner.Run("3");
        Assert.Equal("Table2", p.currentActionable.name);
        Assert.Equal("Bottle", p.currentCarryable.name);
        // A bun at the player's own x and z is nearest, so it is selected and the highlight moves
        // off the bottle.
        bun = UnityEngine.Object.Instantiate(bun, new Vector3(Table2, 0.5f, -1), Quaternion.identity);
        Runner.Run("3");
        Assert.Same(bun, p.currentCarryable);
        Assert.True(Marked(bun));
        Assert.False(Marked(bottle));
        // A passer-by is selected empty-handed, not while carrying
        var guy = Runner.FindAny("Guy(Clone)");
        NextTo(guy);
        NextTo(guy);
        Assert.Same(guy.GetComponent<Actionable>(), p.currentActionable);
        // Fetching a bun from the crate fills the hands, after which the guy is no longer
        // selected.
        Go(BunCrate);
        Press("space");
        NextTo(guy);
        NextTo(guy);
        Assert.NotNull(p.carrySlotCarryable);
        Assert.Null(p.currentActionable);
    }

    [Fact]
    public void Carrying()
    {
        var p = OnePlayer();
        var window = Find<Actionable>("Window");
        Go(Table2);
        // Picking up moves the bottle under CarrySlot and clears the table's attachedCarryable.
        Press("space");
        var bottle = p.carrySlotCarryable;
        Assert.Equal("CarrySlot", bottle.transform.parent.name);
        Assert.Null(Find<Actionable>("Table2").attachedCarryable);
        Go(Window);
        // Placing the bottle on the window snaps it to (12, 1, 0), and a second press takes it
        // back.
        Press("space");
        Assert.Same(bottle, window.attachedCarryable);
        Assert.Equal(new Vector3(Window, 1, 0), bottle.transform.position);
        Assert.Null(p.carrySlotCarryable);
        Press("space");
        Assert.Same(bottle, p.carrySlotCarryable);
        Assert.Null(window.attachedCarryable);
        // Another player takes it out of the first one's hands with its own key
        Go(0, -4);
        // The first player now stands at (0, 0, -4). The second joins and is placed at (1, 0, -4).
        Runner.Run("1 join");
        var p2 = PlayerInput.all[1].GetComponent<PlayerActionDetector>();
        Go(1, -4, "Player2(Clone)");
        // Space acts only for the first player, who keeps the bottle. p is the second player's key
        // and moves the bottle into that player's carry slot.
        Press("space");
        Assert.Same(bottle, p.carrySlotCarryable);
        Press("p");
        Assert.Null(p.carrySlotCarryable);
        Assert.Same(bottle, p2.carrySlotCarryable);
        Assert.Same(p2.carrySlot, bottle.transform.parent);
    }

    [Fact]
    public void Containers()
    {
        var p = OnePlayer();
        Go(PlateStack);
        Press("space");
        var plate = p.carrySlotCarryable;
        Go(Table1);
        // The plate is put on Table1. A bun brought to it goes inside, so the bun object is
        // destroyed and the hands are empty.
        Press("space");
        Go(BunCrate);
        Press("space");
        var bun = p.carrySlotCarryable;
        Go(Table1);
        Press("space");
        Assert.Null(p.carrySlotCarryable);
        Assert.True(bun == null);
        Go(Table2);
        Press("space");
        var bottle = p.carrySlotCarryable;
        Go(Table1);
        // Pressing e with the bottle adds Sauce to the plate while the bottle stays in the hand,
        // giving Bun, Sauce.
        Press("e");
        Assert.Same(bottle, p.carrySlotCarryable);
        Assert.Equal(new[] { I["Bun"], I["Sauce"] }, plate.ingredientsInside);
        // Full at three: the bottle itself is not put in
        Press("e");
        Press("space");
        Assert.Same(bottle, p.carrySlotCarryable);
        Assert.Equal(new[] { I["Bun"], I["Sauce"], I["Sauce"] }, plate.ingredientsInside);
    }

    [Fact]
    public void Create()
    {
        var p = OnePlayer();
        Go(BunCrate);
        Press("space");
        Assert.Equal("Bun(Clone)", p.carrySlotCarryable.name);
        Assert.Same(p.carrySlot, p.carrySlotCarryable.transform.parent);
        Assert.True(p.carrySlotCarryable.GetComponent<Collider>().isTrigger);
    }

    [Fact]
    public void Swallow()
    {
        var p = OnePlayer();
        var monster = Find<Actionable>("Monster");
        Go(MeatCrate);
        Press("space");
        Go(Monster);
        // Giving meat to the monster shows it in Slot1, while Slot2 stays empty.
        Press("space");
        var slot = Find<Image>("Slot1");
        Assert.True(slot.enabled);
        Assert.Equal("Meat", slot.sprite.name);
        Assert.False(Find<Image>("Slot2").enabled);
        // Holding e for 25 steps fills half of the progress, and 40 more finish it. The meat turns
        // into a Steak that is frozen on the monster, and the slot and progress are hidden.
        Runner.Run("25 e");
        var progress = Runner.FindAny("SwallowedUI").transform.Find("Progress").GetComponent<Slider>();
        Assert.True(progress.gameObject.activeSelf);
        Assert.Equal(0.5f, progress.value, 2);
        Runner.Run("40 e");
        Runner.Run("1");
        Assert.Equal("Steak(Clone)", monster.attachedCarryable.name);
        Assert.Equal(RigidbodyConstraints.FreezeAll, monster.attachedCarryable.GetComponent<Rigidbody>().constraints);
        Assert.False(slot.enabled);
        Assert.False(progress.gameObject.activeSelf);
        Press("space");
        // The steak is taken and then put back before three meats are offered in turn.
        Assert.Equal("Steak(Clone)", p.carrySlotCarryable.name);
        // Three slots: the steak and two meats fill them, a third stays in the hand
        Press("space");
        for (int i = 0; i < 3; i++)
        {
            Go(MeatCrate);
            Press("space");
            Go(Monster);
            Press("space");
        }
        Assert.True(Find<Image>("Slot3").enabled);
        Assert.Equal("Meat(Clone)", p.carrySlotCarryable.name);
    }

    [Fact]
    public void Eat()
    {
        var p = OnePlayer();
        Go(BunCrate);
        Press("space");
        Go(Trash);
        // The trash takes the bun, leaving the hand empty and no Bun(Clone) in the scene.
        Press("space");
        Assert.Null(p.carrySlotCarryable);
        Assert.Null(Runner.FindAny("Bun(Clone)"));
    }

    [Fact]
    public void Kill()
    {
        var p = OnePlayer();
        var guy = Runner.FindAny("Guy(Clone)");
        // Presses e next to the guy for up to 40 steps, stopping once it is inactive.
        for (int i = 0; i < 40 && guy.activeSelf; i++)
        {
            NextTo(guy, "e");
        }
        Assert.True(p.GetComponent<Animator>().GetBool("KarateChop"));
        Assert.False(guy.activeSelf);
        Runner.Run("1");
        // The dropped meat moves along the guy's forward direction at speed 1.
        var meat = Find<Rigidbody>("Meat(Clone)");
        Assert.Equal(1f, Vector3.Dot(meat.velocity, guy.transform.forward), 3);
    }

    [Fact]
    public void Throw()
    {
        var p = OnePlayer();
        Go(BunCrate);
        Press("space");
        var bun = p.carrySlotCarryable;
        // Holding q for 25 steps, then one more step, throws the bun: it leaves the carry slot and
        // its collider stops being a trigger.
        Runner.Run("25 q");
        Runner.Run("1");
        Assert.Null(p.carrySlotCarryable);
        Assert.Null(bun.transform.parent);
        Assert.False(bun.GetComponent<Collider>().isTrigger);
        // Half of MaxThrowTime: halfway from 2 to 10, forward and a little up
        var v = bun.GetComponent<Rigidbody>().velocity;
        Assert.Equal(6f, v.magnitude, 3);
        Assert.Equal(0.2f, v.y / v.z, 3);
    }

    [Fact]
    public void Orders()
    {
        var p = OnePlayer();
        // After 55 steps the first order shows a burger made of Bun, Steak and Sauce, with its
        // time slider still near full.
        Runner.Run("55");
        var order = Runner.FindAny("Order(Clone)").transform;
        Assert.Equal("Burger", order.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "Bun", "Steak", "Sauce" }, order.Find("Ingredients").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        Assert.InRange(order.Find("Time").GetComponent<Slider>().value, 0.95f, 1f);
        // A burger on a plate, delivered at the window
        Go(PlateStack);
        Press("space");
        var plate = p.carrySlotCarryable;
        // Ingredients are added in a different order from the order's icons, and they still match
        // the burger.
        plate.ingredientsInside.AddRange(new[] { I["Sauce"], I["Bun"], I["Steak"] });
        Go(Window);
        Press("space");
        // Holding e fills delivery halfway in 25 steps. After 30 more, the score is 10 and the
        // order, the plate and the window's attached item are gone.
        Runner.Run("25 e");
        var progress = Runner.FindAny("FulfilledUI").transform.GetChild(0).GetComponent<Slider>();
        Assert.Equal(0.5f, progress.value, 2);
        Runner.Run("30 e");
        Assert.Equal("10", Score);
        Assert.True(order == null);
        Assert.True(plate == null);
        Assert.Null(Find<Actionable>("Window").attachedCarryable);
    }

    [Fact]
    public void CookbookRules()
    {
        Kitchen();
        var book = KitchenScenes.Cookbook;
        Assert.Same(I["Burger"], book.GetResultFromIngredients(new List<Ingredient> { I["Steak"], I["Sauce"], I["Bun"] }));
        // With the flag true, no recipe for Steak is found. With the flag false, its recipe holds
        // a single Meat.
        Assert.Null(book.GetRecipe(I["Steak"], true));
        Assert.Same(I["Meat"], book.GetRecipe(I["Steak"], false).ingredients.Single());
        Assert.Same(I["Burger"], book.GetRecipe(I["Burger"], true).result);
        // Ten draws must all give Burger.
        for (int i = 0; i < 10; i++)
        {
            Assert.Same(I["Burger"], book.GetRandomFinalRecipe().result);
        }
    }

    [Fact]
    public void ScoreAndSummary()
    {
        OnePlayer();
        Find<ScoreManager>("Score").RaiseScore(10);
        Assert.Equal("10", Score);
        // Activating the Summary shows score 10 and grade C and sets Time.timeScale to 0.
        Runner.Run("1 activate=Summary");
        Assert.Equal("10", Find<TMP_Text>("FinalScore").text);
        Assert.Equal("C", Find<TMP_Text>("Grade").text);
        Assert.Equal(0, Time.timeScale);
        var restart = Runner.FindAny("PressToRestart");
        // The restart prompt is still hidden after 125 steps and shown after 130.
        Runner.Run("125");
        Assert.False(restart.activeSelf);
        Runner.Run("5");
        Assert.True(restart.activeSelf);
        // Space restarts the game: time runs again, the score reads 0, the Summary is hidden and
        // every player is removed.
        Press("space");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0", Score);
        Assert.False(Runner.FindAny("Summary").activeSelf);
        Assert.Empty(PlayerInput.all);
    }

    [Fact]
    public void PassersBy()
    {
        Kitchen();
        Runner.Run("1");
        var guy = Runner.FindAny("Guy(Clone)");
        var start = guy.transform.position;
        // A guy starts 10 units to one side and slightly off z = 6, and covers 2 units in 50
        // steps. It goes inactive after 440 to 460 steps at the mirrored x, 20 units from its
        // start.
        Assert.Equal(10f, Math.Abs(start.x), 3);
        Assert.InRange(Math.Abs(start.z - 6), 0.01f, 1f);
        Runner.Run("50");
        Assert.Equal(2f, (guy.transform.position - start).magnitude, 2);
        int frames = 0;
        for (; guy.activeSelf && frames < 1000; frames++)
        {
            Runner.Run("1");
        }
        Assert.InRange(frames, 440, 460);
        Assert.Equal(-start.x, guy.transform.position.x, 3);
        // Both ways over a while, the few guys reused from the pool
        var ways = new HashSet<int>();
        // Over 2000 steps, guys walk both ways, and only 2 to 4 guy objects exist in all.
        for (int i = 0; i < 2000; i++)
        {
            Runner.Run("1");
            foreach (var g in EngineHost.Roots.Where(g => g.name == "Guy(Clone)" && g.activeSelf))
            {
                ways.Add(Math.Sign(g.transform.forward.x));
            }
        }
        Assert.Equal(2, ways.Count);
        Assert.InRange(EngineHost.Roots.Count(g => g.name == "Guy(Clone)"), 2, 4);
    }

    [Fact]
    public void IngredientSpawner()
    {
        Kitchen();
        Runner.Run("1");
        var guy = Runner.FindAny("Guy(Clone)");
        var thrower = guy.GetComponent<IngridientSpawner>();
        // Bun is added after what the list already holds. onEachSpawned fires once per ingredient
        // and onSpawned once when the list is done, giving (1, 0) after 6 steps and (2, 1) after 5
        // more.
        thrower.ingridients.Add(I["Bun"]);
        int each = 0, done = 0;
        // A new UnityEvent is assigned before a listener is added, while onSpawned is used as it
        // is.
        thrower.onEachSpawned = new UnityEvent();
        thrower.onEachSpawned.AddListener(() => each++);
        thrower.onSpawned.AddListener(() => done++);
        thrower.Spawn();
        Runner.Run("6");
        Assert.Equal((1, 0), (each, done));
        // The first thrown ingredient, a Meat, moves along the guy's forward direction at speed 1.
        Assert.Equal(1f, Vector3.Dot(Find<Rigidbody>("Meat(Clone)").velocity, guy.transform.forward), 3);
        Runner.Run("5");
        Assert.Equal((2, 1), (each, done));
        Assert.NotNull(Runner.FindAny("Bun(Clone)"));
        // With a table: the first ingredient set on it, frozen
        var mouth = Find<IngridientSpawner>("Mouth");
        // The mouth spawner targets the Monster. Its first ingredient, Meat, is set on the Monster
        // at the mouth's position and frozen.
        mouth.ingridients.AddRange(new[] { I["Meat"], I["Bun"] });
        mouth.Spawn();
        Runner.Run("11");
        var set = Find<Actionable>("Monster").attachedCarryable;
        Assert.Equal("Meat(Clone)", set.name);
        Assert.Equal(mouth.transform.position, set.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeAll, set.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void DetectorDebug()
    {
        Kitchen();
        UnityEngine.Object.Instantiate(I["Bun"].prefab, new Vector3(Window, 1, 0), Quaternion.identity);
        // With a bun at the window, one step prints a line that is exactly Bun(Clone).
        Assert.Contains("Bun(Clone)", Printed.By(() => Runner.Run("1")).Split(Environment.NewLine));
    }

    [Fact]
    public void Cookbook_Matching()
    {
        EngineHost.Reset();
        Ingredient a = ScriptableObject.CreateInstance<Ingredient>(), b = ScriptableObject.CreateInstance<Ingredient>();
        Ingredient ab = ScriptableObject.CreateInstance<Ingredient>(), aab = ScriptableObject.CreateInstance<Ingredient>();
        var book = ScriptableObject.CreateInstance<Cookbook>();
        // Four recipes: a with no ingredients; ab from a and b; aab, flagged true, from a, a and
        // b; and b from b and a.
        book.recipes = new List<Cookbook.Recipe>
        {
            KitchenScenes.Recipe(a, false), KitchenScenes.Recipe(ab, false, a, b),
            KitchenScenes.Recipe(aab, true, a, a, b), KitchenScenes.Recipe(b, false, b, a)
        };
        Ingredient Cook(params Ingredient[] i) => book.GetResultFromIngredients(i.ToList());
        // Matching ignores order but counts repeats. b, a gives ab, which comes before b's recipe
        // in the list; a, b, a gives aab; a, b, b and a, b, a, a match nothing.
        Assert.Same(ab, Cook(b, a));
        Assert.Same(aab, Cook(a, b, a));
        Assert.Null(Cook(a, b, b));
        // The recipe with no ingredients matches neither a lone a nor an empty list.
        Assert.Null(Cook(a));
        Assert.Null(Cook(a, b, a, a));
        Assert.Null(Cook());
    }

    [Fact]
    public void Orders_ClosestToExpiryMismatchExpired()
    {
        Kitchen();
        var manager = Find<OrderManager>("Orders");
        // A 0.2 cooldown and a 2 time limit produce three orders within 100 steps. Raising the
        // cooldown to 100 afterwards stops new ones.
        SceneFields.Set(manager, "nextOrderCooldown", 0.2f, "orderTimeLimit", 2f);
        int fulfilled = 0, mismatched = 0;
        ((UnityEvent)SceneFields.Get(manager, "OnOrderFullfilled")).AddListener(() => fulfilled++);
        ((UnityEvent)SceneFields.Get(manager, "OnOrderMissmatch")).AddListener(() => mismatched++);
        Runner.Run("100");
        var orders = (List<OrderManager.Order>)SceneFields.Get(manager, "orders");
        Assert.Equal(3, orders.Count);
        SceneFields.Set(manager, "nextOrderCooldown", 100f);
        // The oldest order is for something else; the burger closest to expiry is taken
        var other = orders[0];
        other.recipe = KitchenScenes.Recipe(I["Bun"], true);
        var newest = orders[2];
        var plate = UnityEngine.Object.Instantiate(I["Plate"].prefab);
        plate.ingredientsInside.AddRange(new[] { I["Bun"], I["Steak"], I["Sauce"] });
        // orders[0] now has a Bun recipe, so the burger plate takes orders[1], the older of the
        // two burger orders. It scores 10 and leaves other and newest.
        manager.OnOrderCarryableRecived(plate);
        Assert.Equal(new[] { other, newest }, orders);
        Assert.Equal((1, 0, "10"), (fulfilled, mismatched, Score));
        // Contents that make nothing, or nothing ordered, are a mismatch
        plate.ingredientsInside.Clear();
        // An empty plate and a plate holding only Meat each count as a mismatch and add nothing to
        // the score.
        manager.OnOrderCarryableRecived(plate);
        plate.ingredientsInside.Add(I["Meat"]);
        manager.OnOrderCarryableRecived(plate);
        Assert.Equal((1, 2, "10"), (fulfilled, mismatched, Score));
        // The oldest expires first and costs its score
        Runner.Run("55");
        // After 55 more steps the oldest order has expired. Its UI is destroyed and the score
        // falls from 10 to 5, while newest remains.
        Assert.DoesNotContain(other, orders);
        Assert.Contains(newest, orders);
        Assert.True(other.UI == null);
        Assert.Equal("5", Score);
    }

    [Fact]
    public void Summary_GradeByScoreAndPlayers()
    {
        // Thresholds 0 D, 40 C, 80 B, 120 A divided by 5 - players, floored
        foreach (var (players, score, grade) in new[] { (1, 9, "D"), (1, 10, "C"), (2, 12, "D"), (2, 13, "C"), (4, 119, "B"), (4, 120, "A") })
        {
            Kitchen();
            // With one player, the thresholds are divided by 4: 40 / 4 = 10, so 9 gives D and 10
            // gives C. With two players, 40 / 3 floors to 13, so 12 is D. With four, the divisor
            // is 1, so 119 is B and 120 is A.
            Runner.Run("1 " + string.Join(" ", Enumerable.Repeat("join", players)));
            Find<ScoreManager>("Score").RaiseScore(score);
            Runner.Run("1 activate=Summary");
            Assert.Equal(grade, Find<TMP_Text>("Grade").text);
        }
    }
}
