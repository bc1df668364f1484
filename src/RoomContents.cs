/*
 * Sets up one floor tile of the generated layout and fills it when the player walks in. Initialise
 * takes the room's type and grid index, gives enemy and boss rooms a dark floor and fog, and
 * places a key in key rooms. OnCollisionStay waits until the player stands well inside an enemy or
 * boss room. It then spawns an enemy at each Spawner child, asks the layout to spawn doors, and
 * turns the room into a normal one so this happens once. Every spawned enemy is added to the
 * layout's enemy count.
 */
using UnityEngine;
using UnityEngine.AI;


// FLOOR TYPE KEY:
// 0: Unassigned
// 1: Normal
// 2: Enemy
// 3: Boss
// 4: Key
public class RoomContents : MonoBehaviour
{
    private float wispRerollChance;
    [System.NonSerialized] public int roomType;
    private Transform _transform;
    private Renderer _renderer;
    private Material _material;
    private GameObject enemy, key, fog;
    private Object[] enemyTypes;
    private int numEnemyTypes;
    private float boundX, boundZ;
    private Transform enemiesTransform;
    private GenerateLayout generateLayout;
    private int[] roomIndex;

    public void Initialise(int _roomType, int[] _roomIndex)
    {
        _transform = GetComponent<Transform>();
        _renderer = GetComponent<Renderer>();
        _material = _renderer.material;
        boundX = _renderer.bounds.extents.x;
        boundZ = _renderer.bounds.extents.z;
        enemyTypes = Resources.LoadAll("Enemies");
        numEnemyTypes = enemyTypes.Length;
        wispRerollChance = GetComponentInChildren<EnemySpawnerData>().wispRerollChance;
        // The enemy container is the third child of the room's grandparent, and spawned enemies
        // are parented to it.
        enemiesTransform = transform.parent.parent.GetChild(2);
        generateLayout = transform.parent.GetComponentInParent<GenerateLayout>();

        // Only the first two entries of the index are copied.
        roomIndex = new int[2] { _roomIndex[0], _roomIndex[1] };
        roomType = _roomType;
        // Normal rooms get the plain floor, and the types below replace it.
        _material = Resources.Load("Floor") as Material;

        if (roomType == 2 || roomType == 3)
        {
            _material = Resources.Load("DarkFloor") as Material;
            fog = Instantiate(Resources.Load("Fog") as GameObject, _transform);
            // The fog sits at a fixed height over the room's centre and is scaled just past the
            // floor's edges.
            fog.transform.position = new Vector3(_transform.position.x, 2.56f, _transform.position.z);
            fog.transform.localScale = new Vector3(1.01f, 6.02f, 1.01f);
        }

        if (roomType == 4)
        {
            key = Instantiate(Resources.Load("Key") as GameObject, new Vector3(_transform.position.x, _transform.position.y + 0.75f, _transform.position.z), Quaternion.Euler(0, 0, 0));
        }

        _renderer.material = _material;

    }

    void OnCollisionStay(Collision collision)
    {
        // The player, matched by object name, must be more than one unit inside each edge. With
        // boundX 10 around a centre at x 0, x 8.5 counts and x 9.5 does not.
        if (collision.gameObject.name == "Player" && Mathf.Abs(collision.gameObject.transform.position.x - transform.position.x) < boundX - 1 && Mathf.Abs(collision.gameObject.transform.position.z - transform.position.z) < boundZ - 1)
        {
            // Enemy Room
            if(roomType == 2)
            {
                foreach (Transform child in transform)
                {
                    if (child.CompareTag("Spawner"))
                    {
                        // Random.Range over ints excludes the upper bound, so any loaded enemy
                        // type can be drawn.
                        int enemyToSpawn = Random.Range(0, numEnemyTypes);

                        if(enemyTypes[enemyToSpawn].name == "Wisp")
                        {
                            // When a Wisp is drawn, with probability wispRerollChance the pick is
                            // drawn again over all entries except the last loaded one.
                            if(Random.Range(0f, 1f) < wispRerollChance)
                            {
                                enemyToSpawn = Random.Range(0, numEnemyTypes - 1);
                            }
                        }

                        enemy = Instantiate(Resources.Load("Enemies/" + enemyTypes[enemyToSpawn].name) as GameObject, new Vector3(child.position.x, 1, child.position.z), Quaternion.Euler(0, 0, 0), enemiesTransform);
                        generateLayout.enemyCount++;
                    }
                }
                generateLayout.spawnDoors(transform.position, _renderer.bounds.extents, roomIndex);
                // Setting the room to type 1 stops this block and the boss block below from
                // running again on later contacts.
                roomType = 1;
                _material = Resources.Load("Floor") as Material;
                _renderer.material = _material;
                Destroy(fog);
            }


            // Boss Room
            if(roomType == 3)
            {
                foreach (Transform child in transform)
                {
                    if (child.CompareTag("Spawner"))
                    {
                        // Each Spawner child in a boss room receives a boss placed at height 0.5.
                        enemy = Instantiate(Resources.Load("BossRoom/Boss Enemy") as GameObject, new Vector3(child.position.x, 0.5f, child.position.z), Quaternion.Euler(0, 0, 0), enemiesTransform);
                        generateLayout.enemyCount++;
                    }
                }
                generateLayout.spawnDoors(transform.position, _renderer.bounds.extents, roomIndex);
                roomType = 1;
                _material = Resources.Load("Floor") as Material;
                _renderer.material = _material;
                Destroy(fog);
            }
        }

    }

}
