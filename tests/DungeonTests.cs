/*
 * Drives the dungeon game's scenes through an engine host and asserts on the resulting objects,
 * with one behaviour per test method. Most tests start from Play, which resets the host, seeds it,
 * registers the scenes and loads the gameplay scene so that its first step builds the dungeon.
 * Later steps come from Runner.Run scripts: a leading count followed by keys, mouse buttons and UI
 * actions. Rooms, Cell and Near rebuild the grid of placed rooms from the room names so that
 * layout assertions can reason about cells. Hearts, Arrows and LastSound read the UI and audio
 * state that the combat tests check. Settings tests clear PlayerPrefs first, because host resets
 * leave them in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DungeonTests
{
    /// <summary>
    /// Grid offsets to the four neighbouring cells, in the order Near reports them: +z, +x, -z, -x.
    /// The same (x, z) pairs appear in the names of InvalidExit walls, for example
    /// InvalidExit[0,-1].
    /// </summary>
    static readonly (int x, int z)[] Sides = { (0, 1), (1, 0), (0, -1), (-1, 0) };

    // Starts the GamePlay scene and runs its first frame, which generates the dungeon.
    static GameObject Play(int seed = 1)
    {
        // The reset comes before seeding, so the new seed governs the generation that the step
        // below runs.
        EngineHost.Reset();
        EngineHost.Seed(seed);
        DungeonScenes.Register();
        SceneManager.LoadScene(1);
        EngineHost.Step();
        // GameObject.Find returns null if no object is named Player, and callers use the result
        // without a check.
        return GameObject.Find("Player");
    }

    static string Scene => SceneManager.GetActiveScene().name;

    // The generated rooms by their Room(x,z) cell.
    static Dictionary<(int x, int z), GameObject> Rooms()
    {
        // Children of the Rooms object whose names are not exactly Room(x,z) with digits only are
        // skipped. For example, "Room(7,7)" becomes key (7,7), while a name with a space or a
        // minus sign does not match.
        var rooms = new Dictionary<(int, int), GameObject>();
        foreach (Transform r in GameObject.Find("Rooms").transform)
        {
            Match m = Regex.Match(r.name, @"^Room\((\d+),(\d+)\)$");
            if (m.Success)
            {
                // A later child with the same cell name overwrites an earlier one, so each cell
                // maps to exactly one room.
                rooms[(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))] = r.gameObject;
            }
        }
        return rooms;
    }

    /// <summary>
    /// Returns the cell of the first room whose roomType equals type, and LINQ First throws
    /// InvalidOperationException when no room has that type. In these tests, type 1 is the start
    /// room, 3 is the room where the boss appears and 4 is the room holding the key.
    /// </summary>
    static (int x, int z) Cell(Dictionary<(int x, int z), GameObject> rooms, int type) =>
        rooms.First(r => r.Value.GetComponent<RoomContents>().roomType == type).Key;

    /// <summary>
    /// Keeps only the neighbouring cells that hold a placed room. For c = (7,7) with rooms at (7,8)
    /// and (6,7), the result is [(7,8), (6,7)] in Sides order. Walls and blocked paths do not
    /// affect the result.
    /// </summary>
    static List<(int x, int z)> Near(Dictionary<(int x, int z), GameObject> rooms, (int x, int z) c) =>
        Sides.Select(d => (c.x + d.x, c.z + d.z)).Where(rooms.ContainsKey).ToList();

    /// <summary>
    /// Returns the sprite names of every Image under the Hearts Container, in hierarchy order. With
    /// three hearts and 2.5 health, the tests expect Full, Full, Half.
    /// </summary>
    static string[] Hearts() => GameObject.FindWithTag("Hearts Container").GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();

    static GameObject Spawn(string path, Vector3 at) => (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), at, Quaternion.identity);

    /// <summary>
    /// Counts only root objects named Arrow(Clone), so an arrow parented under another object is
    /// not included.
    /// </summary>
    static int Arrows() => EngineHost.Roots.Count(g => g.name == "Arrow(Clone)");

    /// <summary>
    /// Throws NullReferenceException while nothing has been played yet, which is why RangedEnemy
    /// checks lastPlayed for null directly.
    /// </summary>
    static string LastSound() => GameObject.FindWithTag("Audio Manager").GetComponent<AudioSource>().lastPlayed.name;

    // Spawned in the room farthest from the player and halting short of each patrol point (stopping
    // distance 0.5), the enemy still moves on to the next.
    static void KeepsPatrolling(string path, GameObject player)
    {
        // Sorting by distance in ascending order and taking Last gives the room centre farthest
        // from the player.
        Vector3 far = Rooms().Values.Select(r => r.transform.position).OrderBy(p => Vector3.Distance(p, player.transform.position)).Last();
        GameObject enemy = Spawn(path, far + Vector3.up);
        enemy.GetComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        // The first run gives the enemy time to reach patrol points. Its position must still
        // change during the next 50, so an enemy parked at a point with stopping distance 0.5
        // fails the assertion.
        Runner.Run("150");
        Vector3 later = enemy.transform.position;
        Runner.Run("50");
        Assert.NotEqual(later, enemy.transform.position);
        // The enemy is destroyed so that the calling test's own enemy and health checks start
        // without it.
        UnityEngine.Object.Destroy(enemy);
    }

    [Fact]
    public void MenusAndSceneFlow()
    {
        EngineHost.Reset();
        DungeonScenes.Register();
        SceneManager.LoadScene(0);
        // Scene 0 is the main menu, and clicking Play there loads GamePlay.
        Runner.Run("1 click=Play");
        Assert.Equal("GamePlay", Scene);
        // GameOver and Victory are called directly on the Level Manager, so only the scene each
        // one loads is checked.
        GameObject.Find("Level Manager").GetComponent<LevelManager>().GameOver();
        Assert.Equal("GameOver", Scene);
        Runner.Run("1 click=Play_Again");
        // The Level Manager is looked up again after Play_Again, because a single-mode scene load
        // replaces the objects of the previous scene.
        GameObject.Find("Level Manager").GetComponent<LevelManager>().Victory();
        Assert.Equal("Victory", Scene);
        Runner.Run("1 click=Main_Menu");
        Assert.Equal("MainMenu", Scene);
        // Quitting is checked through the printed output, which Printed.By captures during the
        // click and which must contain Application.Quit.
        Assert.Contains("Application.Quit", Printed.By(() => Runner.Run("1 click=Quit")));
    }

    [Fact]
    public void SoundSettings()
    {
        // Clears saved preferences so that slider values from earlier tests do not carry into this
        // one.
        PlayerPrefs.DeleteAll();
        EngineHost.Reset();
        DungeonScenes.Register();
        SceneManager.LoadScene(0);
        Runner.Run("1");
        Runner.Run("1 slide=Music:0.5 slide=Effects:0.25");
        // The music slider sets the camera's AudioSource and the effects slider sets the Audio
        // Manager's, and the music value is saved as MusicPref.
        Assert.Equal(0.5f, Camera.main.GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, GameObject.Find("Audio Manager").GetComponent<AudioSource>().volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicPref"));
        // Both volumes are read again after loading GamePlay, so they must carry over from the
        // menu scene.
        Runner.Run("2 click=Play");
        Assert.Equal(0.5f, Camera.main.GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, GameObject.Find("Audio Manager").GetComponent<AudioSource>().volume);
        // Effect index 3 is expected to be the Shoot clip.
        GameObject.Find("Audio Manager").GetComponent<AudioManager>().PlaySoundEffect(3);
        Assert.Equal("Shoot", LastSound());
    }

    [Fact]
    public void DungeonGeneration()
    {
        GameObject player = null;
        // Play runs inside Printed.By so that the generation log can be searched: it must mention
        // Layout Map and contain no Error text.
        string log = Printed.By(() => player = Play(3));
        Assert.Contains("Layout Map", log);
        Assert.DoesNotContain("Error", log);
        var rooms = Rooms();
        // Cell (7,7) holds the start room for seed 3. The player and camera are compared on x and
        // z only, because their heights differ from the room's (the camera sits at y = 15).
        Transform start = rooms[(7, 7)].transform, camera = Camera.main.transform;
        Assert.Equal(1, rooms[(7, 7)].GetComponent<RoomContents>().roomType);
        Assert.Equal((start.position.x, start.position.z), (player.transform.position.x, player.transform.position.z));
        Assert.Equal((start.position.x, start.position.z), (camera.position.x, camera.position.z));
        // The start, the chain to the boss, ExtraRooms - 1 extra rooms (all placed for this seed) and the key room.
        Assert.Equal(DungeonScenes.RoomsToExit + DungeonScenes.ExtraRooms + 1, rooms.Count);
        // The key must lie over the centre of the type 4 room on x and z.
        Vector3 key = GameObject.FindWithTag("Key").transform.position, keyRoom = rooms[Cell(rooms, 4)].transform.position;
        Assert.Equal((keyRoom.x, keyRoom.z), (key.x, key.z));
        int paths = 0, blocked = 0;
        foreach (var (c, room) in rooms)
        {
            int type = room.GetComponent<RoomContents>().roomType;
            // Types 2 and 3 are the rooms that start dark: they use the DarkFloor material and
            // carry a Fog child, while the start and key rooms are lit.
            bool dark = type == 2 || type == 3;
            Assert.Equal(dark ? "DarkFloor" : "Floor", room.GetComponent<Renderer>().material.name);
            Assert.Equal(dark, room.transform.Find("Fog(Clone)") != null);
            Vector3 p = room.transform.position;
            // Each room centre must lie within 0.5 of the baked nav mesh.
            Assert.True(NavMesh.SamplePosition(p, out _, 0.5f, NavMesh.AllAreas));
            // Rooms share x down a column and z along a row, and none overlap.
            foreach (var (o, other) in rooms.Where(r => r.Key != c))
            {
                // Exact float equality is used, so rooms in one column must share x precisely, and
                // rooms in different columns must not.
                Assert.Equal(o.x == c.x, other.transform.position.x == p.x);
                Assert.Equal(o.z == c.z, other.transform.position.z == p.z);
                Assert.False(other.GetComponent<Renderer>().bounds.Intersects(room.GetComponent<Renderer>().bounds));
            }
            // Each adjacency is counted from both rooms, so two neighbouring rooms add 2, and the
            // Paths object must hold one Path( child per direction.
            paths += Near(rooms, c).Count;
            // A side without a neighbour needs either an InvalidExit wall or a BlockedPath. For
            // example, a room with one neighbour and one wall expects 4 - 1 - 1 = 2 BlockedPath
            // objects.
            blocked += Sides.Count(d => !rooms.ContainsKey((c.x + d.x, c.z + d.z)) && room.transform.Find("InvalidExit[" + d.x + "," + d.z + "]") == null);
        }
        Transform all = GameObject.Find("Paths").transform;
        Assert.Equal(paths, all.Cast<Transform>().Count(t => t.name.StartsWith("Path(")));
        Assert.Equal(blocked, all.Cast<Transform>().Count(t => t.name == "BlockedPath(Clone)"));
    }

    [Fact]
    public void PlayerControls()
    {
        GameObject player = Play();
        Transform camera = Camera.main.transform;
        float x = player.transform.position.x;
        // Holding d for 26 steps moves the player about 3 units along +x, turns it to a y angle of
        // 90 degrees and sets the Animator's isMoving.
        Runner.Run("26 d mouse=600,300");
        float walked = player.transform.position.x - x;
        Assert.InRange(walked, 2.9f, 3.1f);
        // Assert.Equal with precision 1 rounds both values to one decimal place before comparing.
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Assert.True(GameObject.Find("Model").GetComponent<Animator>().GetBool("isMoving"));
        // With the right mouse button held, the same 26 steps gain only about 1 unit and the
        // Shield is shown. After 30 idle steps it is hidden again.
        Runner.Run("26 d mouse1");
        Assert.InRange(player.transform.position.x - x - walked, 0.9f, 1.2f);
        Assert.True(Runner.FindAny("Shield").activeSelf);
        Runner.Run("30");
        Assert.False(Runner.FindAny("Shield").activeSelf);
        // The camera follows the player on x and stays at height 15.
        Assert.True(Math.Abs(player.transform.position.x - camera.position.x) < 0.1f);
        Assert.Equal(15, camera.position.y);

        GameObject sword = Runner.FindAny("Sword");
        // The sword appears only after a delay. It is still hidden 11 steps after the click, shown
        // by step 13 with the Swing sound, and hidden again 6 steps later.
        Runner.Run("1 mouse0");
        Runner.Run("10");
        Assert.False(sword.activeSelf);
        Runner.Run("2");
        Assert.True(sword.activeSelf);
        Assert.Equal("Swing", LastSound());
        Runner.Run("6");
        Assert.False(sword.activeSelf);

        // Escape sets Time.timeScale to 0, shows the Pause Menu, hides the Game UI and stops d
        // from moving the player. A second Escape restores all of these.
        Runner.Run("1 escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Runner.FindAny("Pause Menu").activeSelf);
        Assert.False(Runner.FindAny("Game UI").activeSelf);
        x = player.transform.position.x;
        Runner.Run("10 d");
        Assert.Equal(x, player.transform.position.x);
        Runner.Run("1 escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Runner.FindAny("Pause Menu").activeSelf);
        Assert.True(Runner.FindAny("Game UI").activeSelf);
    }

    [Fact]
    public void EnteringARoom()
    {
        GameObject player = Play(2);
        var rooms = Rooms();
        (int x, int z) cell = Cell(rooms, 2);
        // The first type 2 room is entered by moving the player straight onto its centre.
        Transform room = rooms[cell].transform, enemies = GameObject.Find("Enemies").transform, doors = GameObject.Find("Doors").transform;
        GenerateLayout layout = GameObject.Find("Layout").GetComponent<GenerateLayout>();
        // The Spawner children are counted before entry, and each one is expected to yield exactly
        // one enemy.
        int spawners = room.Cast<Transform>().Count(t => t.CompareTag("Spawner"));
        // SceneFields.Set writes the wispRerollChance field. With it at 1, no Wisp appears among
        // the spawned enemies.
        SceneFields.Set(room.GetComponent<RoomContents>(), "wispRerollChance", 1f);
        player.transform.position = room.position + new Vector3(0, 1, 0);
        // After entry, a door appears for each neighbouring room, layout.enemyCount matches the
        // spawners, and the room loses its fog and dark floor.
        EngineHost.Step(3);
        Assert.Equal(spawners, enemies.childCount);
        Assert.DoesNotContain(enemies.Cast<Transform>(), t => t.name == "Wisp(Clone)");
        Assert.Equal(spawners, layout.enemyCount);
        Assert.Equal(Near(rooms, cell).Count, doors.Cast<Transform>().Count(t => t.CompareTag("Door")));
        Assert.Equal("Floor", room.GetComponent<Renderer>().material.name);
        Assert.Null(room.Find("Fog(Clone)"));
        // Staying in the room longer spawns no further enemies.
        EngineHost.Step(3);
        Assert.Equal(spawners, enemies.childCount);
        // All but one enemy are counted off, and the doors stay until the last decrement. After
        // that every Door goes and only the Locked Door remains.
        for (int i = 1; i < spawners; i++)
        {
            layout.decrementEnemyCount();
        }
        EngineHost.Step();
        Assert.Equal(Near(rooms, cell).Count, doors.Cast<Transform>().Count(t => t.CompareTag("Door")));
        layout.decrementEnemyCount();
        EngineHost.Step();
        Assert.Equal(0, doors.Cast<Transform>().Count(t => t.CompareTag("Door")));
        Assert.Single(doors.Cast<Transform>(), t => t.CompareTag("Locked Door"));

        // Entering the boss room spawns the boss and closes a single door, because that room has
        // one entrance.
        player.transform.position = rooms[Cell(rooms, 3)].transform.position + new Vector3(0, 1, 0);
        EngineHost.Step(3);
        Assert.Equal("Boss Enemy(Clone)", GameObject.FindWithTag("Boss").name);
        Assert.Single(doors.Cast<Transform>(), t => t.CompareTag("Door"));
    }

    [Fact]
    public void MeleeEnemy()
    {
        GameObject player = Play();
        KeepsPatrolling("Enemies/Melee Enemy", player);
        Vector3 at = player.transform.position, off = at + new Vector3(-14, 0, 0);
        // Far off the nav mesh it finds no patrol point, so beyond detectionRange it stands still.
        GameObject enemy = Spawn("Enemies/Melee Enemy", off);
        Runner.Run("40");
        // With precision 3, the enemy may drift less than about 0.0005 from where it was placed.
        Assert.Equal(0, Vector3.Distance(off, enemy.transform.position), 3);
        // Moved to 5, 0, 5 from the player, the enemy must move. The hearts stay full because it
        // has not struck yet.
        enemy.transform.position = at + new Vector3(5, 0, 5);
        Runner.Run("40");
        Assert.NotEqual(at + new Vector3(5, 0, 5), enemy.transform.position);
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Full Heart" }, Hearts());

        // Placed three units away, the enemy closes to between 0.5 and 2.5 of the player and lands
        // one hit costing half a heart.
        enemy.transform.position = at + new Vector3(0, 0, 3);
        Runner.Run("50");
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 0.5f, 2.5f);
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());
        Vector3 before = player.transform.position;
        // With the shield held for 40 steps, no further health is lost, yet the player's position
        // still changes.
        Runner.Run("40 mouse1");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());
        Assert.NotEqual(before, player.transform.position);
    }

    [Fact]
    public void RangedEnemy()
    {
        GameObject player = Play();
        KeepsPatrolling("Enemies/Ranged Enemy", player);
        Vector3 at = player.transform.position;
        // A layer-8 wall in the line holds its fire; once the wall is gone it shoots.
        GameObject enemy = Spawn("Enemies/Ranged Enemy", at + new Vector3(0, 0, 5)), wall = Spawn("BlockedPath", at + new Vector3(0, 0, 2.5f));
        // lastPlayed stays null while the wall stands, meaning no sound at all was played,
        // including Shoot.
        Runner.Run("40");
        Assert.Null(GameObject.FindWithTag("Audio Manager").GetComponent<AudioSource>().lastPlayed);
        UnityEngine.Object.Destroy(wall);
        // After the wall is removed, the enemy holds its place about 5 units away and fires
        // exactly one arrow.
        Runner.Run("30");
        Assert.Equal(5, enemy.transform.position.z - at.z, 2);
        Assert.Equal(1, Arrows());
        Assert.Equal("Shoot", LastSound());
        // Within 10 steps the arrow costs half a heart and is gone. With the shield held for the
        // next 60 steps, nothing more is lost.
        Runner.Run("10");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());
        Assert.Equal(0, Arrows());
        Runner.Run("60 mouse1");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());

        // Placed 2 units from the player, the enemy backs off beyond 2.5 within 20 steps.
        enemy.transform.position = player.transform.position + new Vector3(0, 0, 2);
        Runner.Run("20 mouse1");
        Assert.True(Vector3.Distance(enemy.transform.position, player.transform.position) > 2.5f);
        UnityEngine.Object.Destroy(enemy);
        Runner.Run("30 mouse1");
        Runner.Run("1");

        GameObject door = Spawn("Door", at + new Vector3(-6, 0, 0));
        // Copies an object tagged Arrow onto the door's position, and puts a trigger Bullet with
        // damage 1 on the player.
        GameObject arrow = (GameObject)UnityEngine.Object.Instantiate(GameObject.FindWithTag("Arrow"), door.transform.position, Quaternion.identity);
        var bullet = new GameObject("Bullet", typeof(Rigidbody), typeof(Collider), typeof(Bullet));
        bullet.GetComponent<Collider>().isTrigger = true;
        bullet.GetComponent<Bullet>().damage = 1;
        bullet.transform.position = player.transform.position;
        Runner.Run("2");
        // Unity's overloaded == reports destroyed objects as null, so both must be gone. Health
        // drops from 2.5 to 1.5, shown as Full, Half, Empty.
        Assert.True(arrow == null && bullet == null);
        Assert.Equal(new[] { "Full Heart", "Half Heart", "Empty Heart" }, Hearts());
    }

    [Fact]
    public void Wisp()
    {
        GameObject player = Play();
        KeepsPatrolling("Enemies/Wisp", player);
        GenerateLayout layout = GameObject.Find("Layout").GetComponent<GenerateLayout>();
        GameObject wisp = Spawn("Enemies/Wisp", player.transform.position + new Vector3(4, 0, 4));
        // enemyCount is set to 1 so that removing the wisp shows up as a drop to 0.
        layout.enemyCount = 1;
        Runner.Run("30");
        Assert.NotEqual(player.transform.position + new Vector3(4, 0, 4), wisp.transform.position);
        // Health goes from 3 to 1.5. Touching the wisp removes it, plays Pickup and restores 1,
        // giving 2.5: Full, Full, Half.
        player.GetComponent<HealthSystem>().TakeDamage(1.5f);
        wisp.transform.position = player.transform.position;
        Runner.Run("2");
        Assert.True(wisp == null);
        Assert.Equal(0, layout.enemyCount);
        Assert.Equal("Pickup", LastSound());
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());
    }

    [Fact]
    public void HealthAndDeath()
    {
        GameObject player = Play();
        GenerateLayout layout = GameObject.Find("Layout").GetComponent<GenerateLayout>();
        GameObject enemy = Spawn("Enemies/Melee Enemy", player.transform.position + new Vector3(0, 0, 2));
        layout.enemyCount = 1;
        // 100 steps of left clicks with the mouse held at 400,420 kill the melee enemy two units
        // away.
        Runner.Run("100 mouse0 mouse=400,420");
        Assert.True(enemy == null);
        Assert.Equal(0, layout.enemyCount);

        // The boss is placed 30 units off. 6 damage is expected to kill it, after which the Goal
        // stands at its position.
        GameObject boss = Spawn("BossRoom/Boss Enemy", player.transform.position + new Vector3(30, 0, 0));
        Runner.Run("1");
        boss.GetComponent<HealthSystem>().TakeDamage(6);
        Runner.Run("1");
        Assert.Equal(boss.transform.position, GameObject.FindWithTag("Goal").transform.position);

        // 3 damage empties the player's health. Movement is disabled, the Death Screen shows, and
        // the key and heart UI are hidden. The scene stays GamePlay for 90 steps and turns to
        // GameOver within 20 more.
        player.GetComponent<HealthSystem>().TakeDamage(3);
        Runner.Run("1");
        Assert.False(player.GetComponent<PlayerMovement>().enabled);
        Assert.True(Runner.FindAny("Death Screen").activeSelf);
        Assert.False(Runner.FindAny("Key UI").activeSelf);
        Assert.False(Runner.FindAny("Hearts Container").activeSelf);
        Runner.Run("90");
        Assert.Equal("GamePlay", Scene);
        Runner.Run("20");
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void KeyLockedDoorGoal()
    {
        GameObject player = Play(4);
        PlayerCollision collision = player.GetComponent<PlayerCollision>();
        GameObject locked = GameObject.FindWithTag("Locked Door"), key = GameObject.FindWithTag("Key");
        // Without the key, standing on the Locked Door leaves it in place.
        player.transform.position = locked.transform.position;
        Runner.Run("3");
        Assert.True(locked != null);
        // Touching the key destroys it, sets hasKey, shows the Key UI and plays Pickup. The Locked
        // Door then opens and uses the key up.
        player.transform.position = key.transform.position;
        Runner.Run("2");
        Assert.True(key == null && collision.hasKey);
        Assert.True(Runner.FindAny("Key UI").activeSelf);
        Assert.Equal("Pickup", LastSound());
        player.transform.position = locked.transform.position;
        Runner.Run("2");
        Assert.True(locked == null);
        Assert.False(collision.hasKey || Runner.FindAny("Key UI").activeSelf);

        GameObject enemy = Spawn("Enemies/Wisp", player.transform.position + new Vector3(3, 0, 0));
        // Movement is disabled so that only the knockback moves the wisp. 15 steps push it more
        // than 4.5 units past the player, and the next 10 leave it exactly where it stopped.
        enemy.GetComponent<WispMovement>().enabled = false;
        Runner.Run("1");
        enemy.GetComponent<Knockback>().DoKnockback(player);
        Runner.Run("15");
        Assert.True(enemy.transform.position.x > player.transform.position.x + 4.5f);
        Vector3 stopped = enemy.transform.position;
        Runner.Run("10");
        Assert.Equal(stopped, enemy.transform.position);

        // Standing on the Goal loads Victory.
        player.transform.position = GameObject.FindWithTag("Goal").transform.position;
        Runner.Run("2");
        Assert.Equal("Victory", Scene);
    }

    [Fact]
    public void Helpers()
    {
        Play();
        Runner.Run("1");
        Transform key = GameObject.FindWithTag("Key").transform;
        // The key is turned to match the camera's rotation exactly.
        Assert.True(key.rotation == Camera.main.transform.rotation);
        var far = new Vector3(500, 0, 500);
        // A room placed at 500, 0, 500 has no nav mesh within 1 unit until NavMeshBaker.bake
        // builds its surface.
        var surface = Spawn("Rooms/Room1", far).GetComponent<NavMeshSurface>();
        Assert.False(NavMesh.SamplePosition(far, out _, 1, NavMesh.AllAreas));
        GameObject.Find("Layout").GetComponent<NavMeshBaker>().bake(surface);
        Assert.True(NavMesh.SamplePosition(far, out _, 1, NavMesh.AllAreas));
    }

    [Fact]
    public void LayoutRules()
    {
        int chainRoomsWithTwoBranches = 0;
        // Twelve seeds are checked, each through a fresh Play.
        for (int seed = 1; seed <= 12; seed++)
        {
            Play(seed);
            var rooms = Rooms();
            (int x, int z) boss = Cell(rooms, 3), start = (7, 7);
            // Each room joined exactly one placed room: the rooms form a tree reachable from the boss.
            var dist = new Dictionary<(int x, int z), int> { [boss] = 0 };
            // Breadth-first search over placed neighbours, starting from the boss room. dist holds
            // each reached cell's step count, so dist[start] is the length of the path from the
            // start.
            var queue = new Queue<(int x, int z)>(new[] { boss });
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                foreach (var n in Near(rooms, c).Where(n => !dist.ContainsKey(n)))
                {
                    dist[n] = dist[c] + 1;
                    queue.Enqueue(n);
                }
            }
            // Reaching every room means the layout is connected. The summed neighbour counts,
            // halved, must equal one fewer than the room count, which rules out cycles. For
            // example, three rooms in a line have counts 1, 2, 1, and 4 / 2 = 2 = 3 - 1.
            Assert.Equal(rooms.Count, dist.Count);
            Assert.Equal(rooms.Count - 1, rooms.Keys.Sum(c => Near(rooms, c).Count) / 2);
            Assert.Equal(DungeonScenes.RoomsToExit, dist[start]);
            Assert.True(dist[Cell(rooms, 4)] >= DungeonScenes.KeyDistance);
            // Walks from the start to the boss by stepping each time to a neighbour one step
            // closer; in a tree that neighbour is unique.
            var chain = new List<(int x, int z)> { start };
            while (chain[^1] != boss)
            {
                chain.Add(Near(rooms, chain[^1]).First(n => dist[n] == dist[chain[^1]] - 1));
            }
            // Counts chain rooms with exactly two neighbours that are one step farther from the
            // boss and not on the chain.
            chainRoomsWithTwoBranches += chain.Count(c => Near(rooms, c).Count(n => dist[n] == dist[c] + 1 && !chain.Contains(n)) == 2);

            // The boss room has one entrance and the locked door stands in it.
            (int x, int z) door = Assert.Single(Near(rooms, boss));
            Transform bossRoom = rooms[boss].transform, locked = GameObject.FindWithTag("Locked Door").transform;
            // towards is the unit offset to the single neighbour, and edge is the half-size of the
            // boss room. For a neighbour to +x and extents (5, 0.1, 5), the door sits 5 units
            // along +x and 0.5 up.
            Vector3 towards = new Vector3(door.x - boss.x, 0, door.z - boss.z), edge = bossRoom.GetComponent<Renderer>().bounds.extents;
            Assert.Equal(bossRoom.position + Vector3.Scale(towards, edge) + new Vector3(0, 0.5f, 0), locked.position);

            // Rooms are turned so that no wall faces a neighbour, and the walls' names tell their sides.
            foreach (var (c, room) in rooms)
            {
                var walls = room.transform.Cast<Transform>().Where(t => t.name.StartsWith("InvalidExit")).ToList();
                // Each wall's side comes from its larger offset axis. An offset of (0.2, 0, -4.8)
                // gives (0, -1) and the expected name InvalidExit[0,-1], compared in child order.
                var sides = walls.Select(w => w.position - room.transform.position)
                    .Select(d => Math.Abs(d.x) > Math.Abs(d.z) ? (Math.Sign(d.x), 0) : (0, Math.Sign(d.z))).ToList();
                Assert.Equal(sides.Select(s => "InvalidExit[" + s.Item1 + "," + s.Item2 + "]"), walls.Select(w => w.name));
                // No wall may face a cell that holds a room.
                Assert.DoesNotContain(sides, s => rooms.ContainsKey((c.x + s.Item1, c.z + s.Item2)));
            }
        }
        // A room that took a branch stays in the list, so for some seeds a chain room takes two.
        Assert.True(chainRoomsWithTwoBranches > 0);
    }

    [Fact]
    public void HeartsForWholeAndHalfHealth()
    {
        HealthSystem health = Play().GetComponent<HealthSystem>();
        // Traced from 3 health: 2.5 gives Full, Full, Half; 1.5 gives Full, Half, Empty; 1 gives
        // Full, Empty, Empty.
        health.TakeDamage(0.5f);
        Runner.Run("1");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Half Heart" }, Hearts());
        health.TakeDamage(1);
        Runner.Run("1");
        Assert.Equal(new[] { "Full Heart", "Half Heart", "Empty Heart" }, Hearts());
        health.TakeDamage(0.5f);
        Runner.Run("1");
        Assert.Equal(new[] { "Full Heart", "Empty Heart", "Empty Heart" }, Hearts());
        // Healing 5 fills up to 3 and no further. A further point of damage leaves 2, shown as
        // Full, Full, Empty.
        health.Heal(5);
        Runner.Run("1");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Full Heart" }, Hearts());
        health.TakeDamage(1);
        Runner.Run("1");
        Assert.Equal(new[] { "Full Heart", "Full Heart", "Empty Heart" }, Hearts());
    }

    [Fact]
    public void SoundSettingsOnFirstAndLaterRuns()
    {
        PlayerPrefs.DeleteAll();
        EngineHost.Reset();
        DungeonScenes.Register();
        SceneManager.LoadScene(0);
        Runner.Run("1");
        // With no saved preferences, both sliders start at 0.1 and FirstChange is stored as -1.
        Assert.Equal(0.1f, Runner.FindAny("Music").GetComponent<Slider>().value);
        Assert.Equal(0.1f, Runner.FindAny("Effects").GetComponent<Slider>().value);
        Assert.Equal(-1, PlayerPrefs.GetInt("FirstChange"));
        Runner.Run("1 slide=Music:0.7 slide=Effects:0.3");

        // The host is reset and the menu reloaded, but PlayerPrefs survive, so the sliders come
        // back as 0.7 and 0.3 and the music volume as 0.7.
        EngineHost.Reset();
        DungeonScenes.Register();
        SceneManager.LoadScene(0);
        Runner.Run("1");
        Assert.Equal(0.7f, Runner.FindAny("Music").GetComponent<Slider>().value);
        Assert.Equal(0.3f, Runner.FindAny("Effects").GetComponent<Slider>().value);
        Assert.Equal(0.7f, Camera.main.GetComponent<AudioSource>().volume);
    }
}
