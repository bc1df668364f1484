/*
 * Builds the dungeon game's scenes in code and registers each one with EngineHost under a scene
 * name. MainMenu and the two end screens follow one pattern: a camera, a level manager, and a
 * canvas of labels and buttons whose clicks call methods on that level manager. GamePlay first
 * registers the Resources prefabs through Assets. It then adds the layout generator with its rule
 * values, the player and its components, the camera, audio and the HUD. Small helpers (Obj, Box,
 * SwordBox, Enemy, Room) create every object, so each helper call adds a new GameObject rather
 * than reusing one.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneFields;

// The dungeon crawler's scenes and Resources prefabs, as its scene and prefab files would hold them.
public static class DungeonScenes
{
    // The layout rules of the GamePlay scene: a chain of 4 rooms to the boss, up to 2 extra rooms,
    // the key room at least 3 rooms from the exit, 3 room shapes.
    public const int RoomsToExit = 4, ExtraRooms = 3, KeyDistance = 3, RoomTypes = 3;

    /// <summary>
    /// Victory and GameOver are given lambdas, so both reuse EndScreen with their own title text;
    /// each scene name is paired with the method that builds that scene.
    /// </summary>
    public static void Register()
    {
        EngineHost.AddScene("MainMenu", MainMenu);
        EngineHost.AddScene("GamePlay", GamePlay);
        EngineHost.AddScene("Victory", () => EndScreen("You escaped the dungeon!"));
        EngineHost.AddScene("GameOver", () => EndScreen("Game Over"));
    }

    public static void MainMenu()
    {
        MainCamera();
        // The button listeners below are method groups bound to this one LevelManager instance, so
        // every click reaches the manager created here.
        LevelManager lm = Manager();
        Transform canvas = Obj("Canvas").transform;
        Label(canvas, "Title", "Dungeon");
        Button(canvas, "Play", lm.GamePlay);
        Button(canvas, "Quit", lm.QuitGame);
        // Both sliders are created under the canvas before the AudioManager exists, so they can be
        // handed to it as musicSlider and sfxSlider; Set takes the component followed by field
        // name and value pairs.
        Slider music = Obj("Music", canvas).AddComponent<Slider>(), sfx = Obj("Effects", canvas).AddComponent<Slider>();
        Set(Audio(), "musicSlider", music, "sfxSlider", sfx);
    }

    public static void EndScreen(string text)
    {
        MainCamera();
        LevelManager lm = Manager();
        Transform canvas = Obj("Canvas").transform;
        Label(canvas, "Title", text);
        Button(canvas, "Play Again", lm.GamePlay);
        Button(canvas, "Main Menu", lm.MainMenu);
        Button(canvas, "Quit", lm.QuitGame);
    }

    public static void GamePlay()
    {
        // Assets runs first, registering the room, enemy, door, key, fog, path and material
        // prefabs at their Resources paths before the layout generator below is added.
        Assets();
        GameObject layout = Obj("Layout");
        // The generator gets the four layout constants plus room spacing 6 and path width 4.
        Set(layout.AddComponent<GenerateLayout>(), "numRoomsToExit", RoomsToExit, "numExtraRooms", ExtraRooms, "minDistanceKeyExit", KeyDistance,
            "numRoomTypes", RoomTypes, "roomSpacing", 6, "pathWidth", 4);
        layout.AddComponent<NavMeshBaker>();
        foreach (string part in new[] { "Rooms", "Paths", "Enemies", "Doors" })
        {
            Obj(part, layout.transform);
        }

        // The player box is 1 × 2 × 1 at y 1 and tagged Player.
        GameObject player = Box("Player", null, new Vector3(0, 1, 0), new Vector3(1, 2, 1), "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerCollision>();
        Set(player.AddComponent<Knockback>(), "knockbackForce", 10f, "delay", 0.2f);
        // The Full Heart sprite is kept in a local so the same object goes to HealthSystem as
        // fullHeart and, further down, to every heart image.
        Sprite full = new Sprite { name = "Full Heart" };
        Set(player.AddComponent<HealthSystem>(), "maxHealth", 3f, "deathDelay", 2f, "fullHeart", full, "halfHeart", new Sprite { name = "Half Heart" },
            "emptyHeart", new Sprite { name = "Empty Heart" });
        // The sword hitbox sits 1.5 ahead of the player on z, starts inactive and deals 1.
        // PlayerMovement receives it as attackCollider, along with the Shield child and two
        // Animator children.
        GameObject sword = SwordBox(player.transform, 1f, new Vector3(0, 0, 1.5f));
        Set(player.AddComponent<PlayerMovement>(), "normalSpeed", 300f, "blockingSpeed", 100f, "attackDelay", 0.2f, "attackCollider", sword,
            "shieldModel", Obj("Shield", player.transform), "model", Anim("Model", player.transform), "weaponEffects", Anim("Weapon Effects", player.transform));

        // GamePlay creates its own camera and raises it to y 15. MainCamera's 90° rotation about x
        // turns the camera's forward axis straight down, so it looks down on the y 0 level from
        // above.
        GameObject camera = MainCamera();
        camera.transform.position = new Vector3(0, 15, 0);
        Set(camera.AddComponent<CameraFollow>(), "delay", 0.1f);
        // The four clip names become AudioClip objects in that order and are passed as one array;
        // this is the scene's only Audio() call.
        Set(Audio(), "audioClip", new[] { "Swing", "Hurt", "Pickup", "Shoot" }.Select(n => new AudioClip { name = n }).ToArray());
        Manager();
        Box("Goal", null, new Vector3(0, -100, 0), new Vector3(2, 2, 2), "Goal").GetComponent<Collider>().isTrigger = true;
        GameObject arrow = Box("Arrow", null, new Vector3(0, -50, 0), new Vector3(0.2f, 0.2f, 0.8f), "Arrow");
        arrow.GetComponent<Collider>().isTrigger = true;
        arrow.AddComponent<Rigidbody>();
        arrow.AddComponent<Arrow>();

        Transform canvas = Obj("Canvas").transform;
        Transform hearts = Obj("Hearts Container", canvas, "Hearts Container").transform;
        // Three images, Heart 1 to Heart 3, all start on the full sprite shared with HealthSystem
        // above.
        for (int i = 1; i <= 3; i++)
        {
            Obj("Heart " + i, hearts).AddComponent<Image>().sprite = full;
        }
        Label(Obj("Death Screen", canvas).transform, "Message", "You Died");
        Obj("Key UI", canvas).AddComponent<Image>().sprite = new Sprite { name = "Key Icon" };
        Transform pause = Obj("Pause Menu", canvas).transform;
        Label(pause, "Message", "Paused");
        // Resume is bound to Pause on the player's PlayerMovement, fetched with GetComponent
        // because the reference returned when the component was added was passed to Set and not
        // kept.
        Button(pause, "Resume", player.GetComponent<PlayerMovement>().Pause);
        Label(Obj("Game UI", canvas).transform, "Hint", "Find the key, open the boss room, defeat the boss");
    }

    // The Resources folder: room shapes, enemies, doors, key, fog, paths and floor materials.
    static void Assets()
    {
        // The three Rooms/ prefabs line up with RoomTypes = 3, while the start, boss and key rooms
        // each get their own folder. Sizes run from 12 to 24, and each bracketed pair names a side
        // that gets a wall.
        Room("Rooms/Room1", 20, 2);
        Room("Rooms/Room2", 16, 1, "[0,1]");
        Room("Rooms/Room3", 24, 2, "[0,1]", "[1,0]");
        Room("StartRoom/Room", 16, 0);
        Room("BossRoom/Room", 24, 1, "[0,1]", "[1,0]", "[-1,0]");
        Room("KeyRoom/Room", 12, 0, "[0,1]", "[1,0]", "[-1,0]");

        // Melee enemies and the boss share MeleeEnemyMovement and differ only in values. The boss
        // has health 6, size 1.5 and attack range 2.5, and its sword sits 1.8 ahead dealing 1,
        // against the melee enemy's 1.2 and 0.5.
        GameObject melee = Enemy("Melee Enemy", "Enemy", 2, 1);
        Set(melee.AddComponent<MeleeEnemyMovement>(), "detectionRange", 6f, "attackRange", 1.8f, "patrolDistance", 4f, "speed", 3f, "attackDelay", 0.5f,
            "attackCollider", SwordBox(melee.transform, 0.5f, new Vector3(0, 0, 1.2f)), "model", Anim("Model", melee.transform),
            "weaponEffects", Anim("Weapon Effects", melee.transform));
        EngineHost.Asset(melee, "Enemies/Melee Enemy");
        // The ranged enemy has no sword hitbox; its damage of 0.5 and its arrow values go to
        // RangedEnemyMovement itself.
        GameObject ranged = Enemy("Ranged Enemy", "Enemy", 2, 1);
        Set(ranged.AddComponent<RangedEnemyMovement>(), "detectionRange", 10f, "attackRange", 7f, "retreatRange", 3f, "patrolDistance", 4f, "speed", 2.5f,
            "damage", 0.5f, "arrowSpeed", 800f, "fireRate", 2f, "gracePeriod", 1f, "model", Anim("Model", ranged.transform));
        EngineHost.Asset(ranged, "Enemies/Ranged Enemy");
        // The wisp's collider is a trigger and its tag is Wisp rather than Enemy; its Model child
        // turns toward the camera through FaceCamera.
        GameObject wisp = Enemy("Wisp", "Wisp", 1, 0.5f);
        wisp.GetComponent<Collider>().isTrigger = true;
        Set(wisp.AddComponent<WispMovement>(), "speed", 2f, "patrolDistance", 3f, "healAmount", 1f);
        Obj("Model", wisp.transform).AddComponent<FaceCamera>();
        EngineHost.Asset(wisp, "Enemies/Wisp");
        GameObject boss = Enemy("Boss Enemy", "Boss", 6, 1.5f);
        Set(boss.AddComponent<MeleeEnemyMovement>(), "detectionRange", 10f, "attackRange", 2.5f, "patrolDistance", 3f, "speed", 2f, "attackDelay", 0.8f,
            "attackCollider", SwordBox(boss.transform, 1f, new Vector3(0, 0, 1.8f)), "model", Anim("Model", boss.transform),
            "weaponEffects", Anim("Weapon Effects", boss.transform));
        // The boss prefab is registered under BossRoom, next to the boss room and its locked door.
        EngineHost.Asset(boss, "BossRoom/Boss Enemy");

        EngineHost.Asset(Box("LockedDoor", null, Vector3.zero, new Vector3(4, 3, 0.5f), "Locked Door"), "BossRoom/LockedDoor");
        EngineHost.Asset(Box("Door", null, Vector3.zero, new Vector3(4, 3, 0.5f), "Door"), "Door");
        GameObject key = Box("Key", null, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), "Key");
        key.GetComponent<Collider>().isTrigger = true;
        key.AddComponent<FaceCamera>();
        EngineHost.Asset(key, "Key");
        // The Renderer is added to the GameObject that Asset hands back, after the object has been
        // registered.
        EngineHost.Asset(Obj("Fog"), "Fog").AddComponent<Renderer>();
        EngineHost.Asset(Obj("ScalablePath"), "ScalablePath").AddComponent<Renderer>();
        // BlockedPath shares layer 8 and the Wall tag with the rooms' InvalidExit walls.
        GameObject blocked = Box("BlockedPath", null, Vector3.zero, new Vector3(4, 3, 1), "Wall");
        blocked.layer = 8;
        EngineHost.Asset(blocked, "BlockedPath");
        EngineHost.Asset(new Material { name = "Floor" }, "Floor");
        EngineHost.Asset(new Material { name = "DarkFloor" }, "DarkFloor");
    }

    // A floor box scaled to size, its spawners and its walls (InvalidExit[dx,dz]) on the named sides.
    static void Room(string path, float size, int spawners, params string[] walls)
    {
        // The object's name is the part of the path after its first '/': Rooms/Room1 gives Room1,
        // and BossRoom/Room gives Room. A path with no '/' keeps its whole name, because IndexOf
        // returns -1 and the substring starts at 0.
        GameObject room = Obj(path.Substring(path.IndexOf('/') + 1));
        room.AddComponent<Renderer>();
        room.AddComponent<Collider>();
        room.AddComponent<RoomContents>();
        room.AddComponent<NavMeshSurface>();
        // Scaling x and z by size makes the children's local ±0.5 reach the room's edges; for
        // Room2 (size 16) that is 8 units out from the centre.
        room.transform.localScale = new Vector3(size, 1, size);
        // Every room gets exactly one Spawner Data child with a wisp reroll chance of 0.5,
        // whatever its spawner count.
        Obj("Spawner Data", room.transform).AddComponent<EnemySpawnerData>().wispRerollChance = 0.5f;
        for (int i = 0; i < spawners; i++)
        {
            // The first spawner goes to local x -0.3 and every later one to 0.3. The two-spawner
            // rooms therefore get one spawner on each side, and rooms with 0 spawners get none.
            Obj("Spawner", room.transform, "Spawner").transform.localPosition = new Vector3(i == 0 ? -0.3f : 0.3f, 0.5f, 0.3f);
        }
        foreach (string side in walls)
        {
            // A side such as "[-1,0]" is stripped of its brackets and split on the comma, giving
            // dx -1 and dz 0; int.Parse throws if either part is not a number.
            string[] d = side.Trim('[', ']').Split(',');
            int dx = int.Parse(d[0]), dz = int.Parse(d[1]);
            GameObject wall = Box("InvalidExit" + side, room.transform, Vector3.zero, Vector3.one, "Wall");
            wall.layer = 8;
            // The wall sits on the room's edge. "[0,1]" gives local (0, 1.5, 0.5) with scale (1,
            // 2, 0.05), a thin wall across the +z side. "[-1,0]" gives (-0.5, 1.5, 0) with scale
            // (0.05, 2, 1), a wall along the -x side.
            wall.transform.localPosition = new Vector3(dx / 2f, 1.5f, dz / 2f);
            wall.transform.localScale = new Vector3(dz == 0 ? 0.05f : 1, 2, dx == 0 ? 0.05f : 1);
        }
        EngineHost.Asset(room, path);
    }

    static GameObject Enemy(string name, string tag, float health, float size)
    {
        // Every enemy is a box 2 high and size wide, with a Rigidbody, a NavMeshAgent, knockback 8
        // after 0.2 and the given max health; the callers add the movement component.
        GameObject enemy = Box(name, null, Vector3.zero, new Vector3(size, 2, size), tag);
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<NavMeshAgent>();
        Set(enemy.AddComponent<Knockback>(), "knockbackForce", 8f, "delay", 0.2f);
        Set(enemy.AddComponent<HealthSystem>(), "maxHealth", health);
        return enemy;
    }

    // A sword hitbox: a trigger box in front of its holder, shown only during a swing.
    static GameObject SwordBox(Transform holder, float damage, Vector3 at)
    {
        // The hitbox is a 1.2 × 1 × 1 box at its local offset. As a trigger it reports overlaps
        // without blocking movement, and it stays inactive until something turns it on.
        GameObject sword = Box("Sword", holder, at, new Vector3(1.2f, 1, 1), null);
        sword.GetComponent<Collider>().isTrigger = true;
        sword.SetActive(false);
        Set(sword.AddComponent<Sword>(), "damage", damage);
        return sword;
    }

    static GameObject MainCamera()
    {
        // Each call adds a new camera tagged MainCamera; the menu, the end screens and GamePlay
        // each call this once.
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        return camera;
    }

    static AudioManager Audio()
    {
        // Each call adds a new Audio Manager object with an AudioSource and returns its
        // AudioManager so Set can fill it.
        GameObject audio = Obj("Audio Manager", null, "Audio Manager");
        audio.AddComponent<AudioSource>();
        return audio.AddComponent<AudioManager>();
    }

    static LevelManager Manager()
    {
        // Each call adds a new tagged Level Manager object; GamePlay calls this without keeping
        // the result.
        return Obj("Level Manager", null, "Level Manager").AddComponent<LevelManager>();
    }

    static GameObject Anim(string name, Transform parent)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<Animator>();
        return o;
    }

    static void Label(Transform parent, string name, string text)
    {
        Obj(name, parent).AddComponent<Text>().text = text;
    }

    static void Button(Transform parent, string name, UnityAction action)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<Text>().text = name;
        o.AddComponent<Button>().onClick.AddListener(action);
    }

    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var o = new GameObject(name);
        // The tag is set only when one is given. SetParent with false keeps the local values
        // rather than the world position.
        if (tag != null)
        {
            o.tag = tag;
        }
        if (parent != null)
        {
            o.transform.SetParent(parent, false);
        }
        return o;
    }

    // A box with a collider of that size at that (local) position.
    static GameObject Box(string name, Transform parent, Vector3 at, Vector3 size, string tag)
    {
        GameObject o = Obj(name, parent, tag);
        // The position is set after parenting, so at is local to the parent, or a world position
        // when parent is null; the renderer and the collider get the same size.
        o.transform.localPosition = at;
        o.AddComponent<Renderer>().size = size;
        o.AddComponent<Collider>().size = size;
        return o;
    }
}
