/*
 * Start builds a dungeon as integer room codes on a 15 by 15 grid, then turns it into scene
 * objects. It grows a chain of cells from the centre to a boss cell, adds branch rooms and then a
 * key room, and each new cell must touch exactly one existing room. Next it instantiates and
 * rotates a prefab per cell, derives column and row offsets from their sizes, and positions the
 * rooms, player and camera. It then lays path halves, blockers and the boss's locked door. The
 * roomIndex field is one shared cursor, moved and stepped back in place, and ConnectingRoomsCheck
 * reads it.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.AI;

public class GenerateLayout : MonoBehaviour
{

    // 0 = No Room
    // 1 = Start Room
    // 2 = Room
    // 3 = Boss Room
    // 4 = Key Room
    // ... = Any Number = Room_
    private int[,] layout = new int[layoutMaxSize, layoutMaxSize];
    /// <summary>
    /// Steps counted toward the boss along the generated chain: the start holds numRoomsToExit and
    /// each chain room one less, while branch and key rooms hold their parent's value plus one.
    /// </summary>
    private int[,] exitDistance = new int[layoutMaxSize, layoutMaxSize];
    /// <summary>
    /// Prefab number chosen for each cell, or -1, -2 and -3 for the boss, start and key cells; the
    /// path pass hands these to RoomData.getExit.
    /// </summary>
    private int[,] roomTypes = new int[layoutMaxSize, layoutMaxSize];
    /// <summary>
    /// Unit steps in (column, row) form, applied to roomIndex[0] and roomIndex[1]. Generation
    /// shuffles this array in place, and it is rebuilt in this order before paths are laid, because
    /// that code treats (j + 2) % 4 as the opposite side and odd j as the x axis.
    /// </summary>
    private int[,] directions = new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };

    /// <summary>
    /// Cells that new rooms may grow from; entries are fresh two-element copies, since roomIndex
    /// itself keeps moving.
    /// </summary>
    private List<int[]> generatedRooms = new List<int[]>();

    /// <summary>
    /// Shared grid cursor that starts on the centre cell. A candidate is tested by adding a
    /// direction and subtracting it again on rejection, so the cursor returns to where it started
    /// unless a room was placed.
    /// </summary>
    private int[] roomIndex = new int[] { 7, 7 };

    // Determined by widest x-dimension room in column
    private int[] columnWidth = new int[layoutMaxSize];

    // Determined by widest z-dimension room in row
    private int[] rowHeight = new int[layoutMaxSize];

    // Distance from X-axis between room
    private int[] columnOffset = new int[layoutMaxSize];

    // Distance from Z-axis between room
    private int[] rowOffset = new int[layoutMaxSize];

    // Global "Rule" variables



    // AKA wins
    // The minimum additional random rooms the player will have to travel through
    [Header("Layout Generation Rules")]

    [Tooltip("Number of rooms the player needs to travel at the minimum to reach the exit.\n\n" +
        "Ask Alex if you want to increase past 6 rooms")]
    [SerializeField] private int numRoomsToExit;

    /// <summary>
    /// Start makes numExtraRooms - 1 branch attempts and places the key room afterwards as a
    /// separate step.
    /// </summary>
    [Tooltip("Number of rooms placed randomly on the map after the path from first to exit room has been generated")]
    [SerializeField] private int numExtraRooms;
    /// <summary>
    /// Compared with the parent's distance plus one, so with a value of 3 a key cell may only grow
    /// from a room holding 2 or more.
    /// </summary>
    [Tooltip("The minimum number of rooms away from the exit that the key can spawn in.\n\n" +
        "DO NOT set higher or same as numRoomsToExit")]
    [SerializeField] private int minDistanceKeyExit;
    
    /// <summary>
    /// Start hard-codes the centre index 7, the middle of this 15-cell side.
    /// </summary>
    private const int layoutMaxSize = 15;

    // Rooms can only be separated from other rooms by exactly 1 room (e.g. roomSpacing for 1 = [currRoomIndex, 0]),
    // so roomSpacing is irrelevant when calculating connecting rooms
    [Header("Physical room placement rules")]

    [Tooltip("The number of different types of rooms shapes (found in Assets/Scripts/Resources)")]
    [SerializeField] private int numRoomTypes;
    /// <summary>
    /// Added once per column or row index, so column c moves by roomSpacing * c on top of its
    /// size-based offset.
    /// </summary>
    [Tooltip("The minimum distance between rooms")]
    [SerializeField] private int roomSpacing;
    /// <summary>
    /// Used as the x scale of each path piece.
    /// </summary>
    [Tooltip("The width of paths that connect adjacent rooms")]
    [SerializeField] private int pathWidth;

    /// <summary>
    /// Shared flag that stops the nested search loops once a cell is filled, and each phase resets
    /// it to false afterwards. In the prefab pass it instead means that the current rotation fits.
    /// </summary>
    private bool roomPlaced = false;

    Transform _transform;
    /// <summary>
    /// The Rooms and Paths children of the layout object; instantiated rooms and path pieces are
    /// parented to them.
    /// </summary>
    Transform _roomsTransform;
    Transform _pathsTransform;

	/// <summary>
	/// Added to this object in Start and initialised before any exit point is queried.
	/// </summary>
	RoomData roomData;
	/// <summary>
	/// decrementEnemyCount counts this down and clears the doors only when it reaches exactly zero.
	/// </summary>
	[HideInInspector]
	public int enemyCount;



	// Generating a Random Dungeon Layout ~~~~~~~~~~

	void Start()
    {

        // Set main game object name to Layout
        this.transform.name = "Layout";
        // AddComponent on a Transform comes from the Unity.VisualScripting extensions and attaches
        // RoomData to this GameObject.
        roomData = this.transform.AddComponent<RoomData>();

        // Initialise Start Room
        layout[7, 7] = 1;
        // The start cell holds the full chain length so that the chain rooms can count down from
        // it.
        exitDistance[7, 7] = numRoomsToExit;
        generatedRooms.Add(new int[] { roomIndex[0], roomIndex[1] });

        // Generate Path from t Start Room to exit
        // Min room placement is left of center to top
        for (int i = 0; i < numRoomsToExit; i++)
        {
            // Reshuffled on every step so that the chain bends at random.
            ShuffleDirections(directions);

            // Tries each direction until one fits. If none does, the cursor stays put and the next
            // iteration retries from the same cell, so the chain can come out shorter than
            // numRoomsToExit.
            for (int j = 0; j < directions.GetLength(0) && !roomPlaced; j++)
            {
                roomIndex[0] += directions[j, 0];
                roomIndex[1] += directions[j, 1];

                // There is no ValidateLocation check here. The cursor starts at 7 and moves at
                // most one cell per step, so the indexes stay within 0 to 14 while numRoomsToExit
                // is 7 or less.
                if (layout[roomIndex[0], roomIndex[1]] == 0)
                {
                    // Requiring exactly one occupied neighbour keeps the chain from touching
                    // itself, so each room borders only its predecessor when it is placed.
                    if (ConnectingRoomsCheck())
                    {
                        layout[roomIndex[0], roomIndex[1]] = 2;
                        // With numRoomsToExit 5 the rooms get 4, 3, 2, 1 and 0, and the last of
                        // these becomes the boss room.
                        exitDistance[roomIndex[0], roomIndex[1]] = numRoomsToExit - (i + 1);
                        generatedRooms.Add(new int[] { roomIndex[0], roomIndex[1] });
                        roomPlaced = true;
                    }
                    else
                    {
                        // Steps back so that the next direction is tried from the same parent.
                        roomIndex[0] -= directions[j, 0];
                        roomIndex[1] -= directions[j, 1];
                    }
                }
                else
                {
                    roomIndex[0] -= directions[j, 0];
                    roomIndex[1] -= directions[j, 1];
                }
            }

            // Cleared so that the next chain step searches again.
            roomPlaced = false;
        }

        // Initialise Boss Room
        layout[roomIndex[0], roomIndex[1]] = 3;

        // Generate additional random extra rooms
        // Min boss room is 2 left of top row, you cannot be left or right to the boss room.

        // Invariants: Cannot remove last element of generatedRooms until Boss Room is generated
        generatedRooms.RemoveAt(generatedRooms.Count - 1);

        // Each pass grows at most one branch room; a numExtraRooms of 0 or 1 makes no passes.
        for (int i = 0; i < numExtraRooms - 1; i++)
        {
            // Shuffling gives a random parent order. The boss cell is out of the list, so nothing
            // grows from it.
            ShuffleList(generatedRooms);

            // The list grows inside this loop when a room is added, but roomPlaced ends the loop
            // at that point.
            for (int j = 0; j < generatedRooms.Count && !roomPlaced; j++)
            {
                // j can only iterate for as long as j is less than the number of generated rooms in the list
                roomIndex = new int[] { generatedRooms[j][0], generatedRooms[j][1] };
                // A branch off a chain room holding 2 gets 3.
                int distance = exitDistance[roomIndex[0], roomIndex[1]] + 1;
                ShuffleDirections(directions);

                for (int k = 0; k < directions.GetLength(0) && !roomPlaced; k++)
                {
                    roomIndex[0] += directions[k, 0];
                    roomIndex[1] += directions[k, 1];

                    // Branches can reach the grid edge, so the bounds are checked before layout is
                    // indexed.
                    if (ValidateLocation(roomIndex))
                    {
                        if (layout[roomIndex[0], roomIndex[1]] == 0)
                        {
                            // Every placement adds exactly one adjacency, so the room adjacencies
                            // always form a tree. A cell beside both its parent and the boss is
                            // rejected, which leaves the boss with a single neighbour.
                            if (ConnectingRoomsCheck())
                            {
                                layout[roomIndex[0], roomIndex[1]] = 2;
                                exitDistance[roomIndex[0], roomIndex[1]] = distance;
                                generatedRooms.Add(new int[] { roomIndex[0], roomIndex[1] });
                                roomPlaced = true;
                            }
                            else
                            {
                                // Steps back to the parent before trying the next direction.
                                roomIndex[0] -= directions[k, 0];
                                roomIndex[1] -= directions[k, 1];
                            }
                        }
                        else
                        {
                            roomIndex[0] -= directions[k, 0];
                            roomIndex[1] -= directions[k, 1];
                        }
                    }
                    else
                    {
                        roomIndex[0] -= directions[k, 0];
                        roomIndex[1] -= directions[k, 1];
                    }
                }
            }

            // Cleared so that the next pass searches again.
            roomPlaced = false;
        }

        // Initialise Key Room
        // Key Room is randomly placed on generatedRooms with exit distance >= minimum distance it can be to the exit
        // and must access one unique room
        int paths = 0;

        // Random parent order for the key room search.
        ShuffleList(generatedRooms);

        for (int i = 0; i < generatedRooms.Count && !roomPlaced; i++) // For all rooms in the layout
        {
            roomIndex = new int[] { generatedRooms[i][0], generatedRooms[i][1] };

            // Candidate key distance: with minDistanceKeyExit 3, parents holding 2 or more
            // qualify.
            int distance = exitDistance[roomIndex[0], roomIndex[1]] + 1;

            ShuffleDirections(directions);

            for (int j = 0; j < directions.GetLength(0) && !roomPlaced; j++) // For each direction
            {
                roomIndex[0] += directions[j, 0];
                roomIndex[1] += directions[j, 1];

                if (ValidateLocation(roomIndex))
                {
                    if (layout[roomIndex[0], roomIndex[1]] == 0) // If an empty room (can place here)
                    {
                        // Both the single-neighbour rule and the distance minimum must hold.
                        if (ConnectingRoomsCheck() && distance >= minDistanceKeyExit) // Only connect room to 1 existing room
                        {
                            // Counts the occupied in-bounds neighbours of the candidate, stepping
                            // out and back each time so the cursor ends on the candidate.
                            for (int k = 0; k < directions.GetLength(0) && !roomPlaced; k++)
                            {
                                roomIndex[0] += directions[k, 0];
                                roomIndex[1] += directions[k, 1];

                                if (ValidateLocation(roomIndex))
                                {
                                    if (layout[roomIndex[0], roomIndex[1]] > 0)
                                    {
                                        paths++;
                                    }
                                    roomIndex[0] -= directions[k, 0];
                                    roomIndex[1] -= directions[k, 1];
                                }
                                else
                                {
                                    roomIndex[0] -= directions[k, 0];
                                    roomIndex[1] -= directions[k, 1];
                                }

                            }

                            // With exactly one neighbour the candidate becomes the key room, and
                            // the cursor is still on it.
                            if (paths == 1)
                            {
                                layout[roomIndex[0], roomIndex[1]] = 4;
                                exitDistance[roomIndex[0], roomIndex[1]] = distance;
                                generatedRooms.Add(new int[] { roomIndex[0], roomIndex[1] });
                                roomPlaced = true;
                                // break leaves the direction loop, and roomPlaced then ends the
                                // parent loop.
                                break;
                            }
                            else
                            {
                                // Cleared for the next candidate.
                                paths = 0;
                            }

                        }
                        else
                        {
                            roomIndex[0] -= directions[j, 0];
                            roomIndex[1] -= directions[j, 1];
                        }
                    }
                    else
                    {
                        roomIndex[0] -= directions[j, 0];
                        roomIndex[1] -= directions[j, 1];
                    }
                }
                else
                {
                    roomIndex[0] -= directions[j, 0];
                    roomIndex[1] -= directions[j, 1];
                }
            }
        }

        // If no cell qualifies, generation continues with no key room on the grid.
        if (!roomPlaced)
        {
            Debug.LogError("ERROR: Key room was not placed");
        }

        // Cleared before the prefab pass, where the flag takes a new meaning.
        roomPlaced = false;



        // Logs the finished code grid before any objects exist.
        DebugMap();

		// Instantiate rooms based off layout

		_transform = this.transform;
        // Both children must exist under the layout object, since rooms and paths are parented to
        // them.
        _roomsTransform = this.transform.Find("Rooms");
        _pathsTransform = this.transform.Find("Paths");

        // Scratch list of the marker names on the room being tested, cleared after each rejected
        // rotation.
        List<string> invalidExits = new List<string>();

        // Sweeps all 225 cells with IncrementRoomIndex, starting at (0,0) with the column index
        // moving fastest.
        roomIndex = new int[2];
        for (int i = 0; i < layout.Length; i++)
        {
            // Only occupied cells get a prefab.
            if (layout[roomIndex[0], roomIndex[1]] > 0)
            {
                GameObject room;

                // Make sure there is a gap in at least 1 of the rooms walls
                // Gaps are intentionally made in a way that makes it impossible
                // to make a completely sealed in room
                do
                {
                    // Instantiate a specific type of room based on it's layout type

                    if (layout[roomIndex[0], roomIndex[1]] == 3)
                    {
                        // Negative types mark special rooms (-1 boss, -2 start, -3 key);
                        // RoomData.getExit reads these codes later.
                        roomTypes[roomIndex[0], roomIndex[1]] = -1;
                        // Every prefab is created at the origin under Rooms and moved in the
                        // second sweep, once all sizes are known.
                        room = Instantiate(Resources.Load("BossRoom/Room", typeof(GameObject)), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), _roomsTransform) as GameObject;

                    }
                    else if (layout[roomIndex[0], roomIndex[1]] == 1)
                    {
                        roomTypes[roomIndex[0], roomIndex[1]] = -2;
                        room = Instantiate(Resources.Load("StartRoom/Room", typeof(GameObject)), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), _roomsTransform) as GameObject;
                    }
                    else if (layout[roomIndex[0], roomIndex[1]] == 4)
                    {
                        roomTypes[roomIndex[0], roomIndex[1]] = -3;
                        room = Instantiate(Resources.Load("KeyRoom/Room", typeof(GameObject)), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), _roomsTransform) as GameObject;
                    }
                    else
                    {
                        // Random.Range with int arguments excludes the maximum, so numRoomTypes 3
                        // picks Rooms/Room1, Room2 or Room3.
                        int type = Random.Range(1, numRoomTypes + 1);
                        roomTypes[roomIndex[0], roomIndex[1]] = type;
                        room = Instantiate(Resources.Load("Rooms/Room" + type.ToString(), typeof(GameObject)), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), _roomsTransform) as GameObject;
                    }

                    // Tries rotations of 0, 90, 180 and 270 degrees about Y until no InvalidExit
                    // marker faces an occupied neighbour.
                    for (int j = 0; j < 4; j++)
                    {
                        room.transform.rotation = Quaternion.Euler(0, 90 * j, 0);

                        // k starts at j and is incremented before use, wrapping at 4, so for j 2
                        // the sides are checked in the order 3, 0, 1, 2; every rotation still
                        // checks all four.
                        int k = j;
                        for (int l = 0; l < directions.GetLength(0); l++)
                        {
                            // Assumes this rotation fits until a marker is found facing a
                            // neighbour.
                            roomPlaced = true;

                            k++;
                            if (k == directions.GetLength(0))
                                k -= 4;

                            roomIndex[0] += directions[k, 0];
                            roomIndex[1] += directions[k, 1];

                            if (ValidateLocation(roomIndex))
                            {
                                if (layout[roomIndex[0], roomIndex[1]] > 0)
                                {
                                    roomIndex[0] -= directions[k, 0];
                                    roomIndex[1] -= directions[k, 1];

                                    // A child named InvalidExit[dx,dz] marks a side that must not
                                    // face a room, and its name tracks the world direction of that
                                    // wall at the current rotation.
                                    if (room.transform.Find("InvalidExit[" + directions[k, 0].ToString() + "," + directions[k, 1].ToString() + "]") != null)
                                    {
                                        // Names are recorded before any renaming, so that the
                                        // checks below are not confused by a child that has
                                        // already taken another's name.
                                        if (room.transform.Find("InvalidExit[0,1]") != null)
                                        {
                                            invalidExits.Add(room.transform.Find("InvalidExit[0,1]").name);
                                        }
                                        if (room.transform.Find("InvalidExit[-1,0]") != null)
                                        {
                                            invalidExits.Add(room.transform.Find("InvalidExit[-1,0]").name);
                                        }
                                        if (room.transform.Find("InvalidExit[0,-1]") != null)
                                        {
                                            invalidExits.Add(room.transform.Find("InvalidExit[0,-1]").name);
                                        }
                                        if (room.transform.Find("InvalidExit[1,0]") != null)
                                        {
                                            invalidExits.Add(room.transform.Find("InvalidExit[1,0]").name);
                                        }

                                        // Reset the room orientation after storing invalid exits.
                                        // Rotate the invalid exits in the opposite direction the room was rotated.
                                        // The +x wall is held first, as the +z wall takes its name.
                                        Transform exitRight = room.transform.Find("InvalidExit[1,0]");
                                        if (invalidExits.Contains("InvalidExit[0,1]"))
                                        {
                                            // The renames shift each label one quarter turn, +z to
                                            // +x, -x to +z, -z to -x and +x to -z, which is where
                                            // a further 90 degree Y rotation moves each wall.
                                            // After four rejections the labels are back to their
                                            // first names.
                                            room.transform.Find("InvalidExit[0,1]").name = "InvalidExit[1,0]";
                                        }
                                        if (invalidExits.Contains("InvalidExit[-1,0]"))
                                        {
                                            room.transform.Find("InvalidExit[-1,0]").name = "InvalidExit[0,1]";
                                        }
                                        if (invalidExits.Contains("InvalidExit[0,-1]"))
                                        {
                                            room.transform.Find("InvalidExit[0,-1]").name = "InvalidExit[-1,0]";
                                        }
                                        if (invalidExits.Contains("InvalidExit[1,0]"))
                                        {
                                            exitRight.name = "InvalidExit[0,-1]";
                                        }
                                        // Cleared so that the next rotation starts with an empty
                                        // record.
                                        invalidExits.Clear();

                                        roomPlaced = false;
                                        // Rejects this rotation and goes on to the next j.
                                        break;
                                    }
                                }
                                else
                                {
                                    roomIndex[0] -= directions[k, 0];
                                    roomIndex[1] -= directions[k, 1];
                                }
                            }
                            else
                            {
                                roomIndex[0] -= directions[k, 0];
                                roomIndex[1] -= directions[k, 1];
                            }
                        }

                        if (roomPlaced)
                            break;
                    }

                    // When no rotation fits, the room is destroyed and instantiated again.
                    // Ordinary cells draw a new random prefab, while start, boss and key cells
                    // reload the same one.
                    if (!roomPlaced)
                        Destroy(room);
                }
                while (!roomPlaced);

                // Cleared for the next cell.
                roomPlaced = false;

                // Rename room to match location in layout
                room.name = "Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")";

                // The renderer bounds of the room root give its world size, and the casts
                // truncate, so a width of 20.6 counts as 20. Each column keeps its widest room and
                // each row its deepest.
                Vector3 roomSize = room.GetComponent<Renderer>().bounds.size;
                if (roomSize[0] > columnWidth[roomIndex[0]])
                {
                    columnWidth[roomIndex[0]] = (int)roomSize[0];
                }
                if (roomSize[2] > rowHeight[roomIndex[1]])
                {
                    rowHeight[roomIndex[1]] = (int)roomSize[2];
                }
            }

            // Advanced for every cell, occupied or not, keeping the sweep in step with i.
            IncrementRoomIndex();
        }

        // Offset rooms by the previous rooms extents
        for (int i = 1; i < layoutMaxSize; i++) // imagine layoutMaxSize as columnWidth.GetLength()
        {
            // Running centre-to-centre distance: widths 20 then 30 give columnOffset[1] = 0 + 10 +
            // 15 = 25. Empty columns have width 0 and add nothing, and integer halving drops odd
            // units.
            columnOffset[i] = columnOffset[i-1] + columnWidth[i-1]/2 + columnWidth[i]/2;
            rowOffset[i] = rowOffset[i-1] + rowHeight[i-1]/2 + rowHeight[i]/2;
        }

        // Relocate rooms into the correct positions

        GameObject player = GameObject.Find("Player");
        // The camera is found by tag and must carry CameraFollow.
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        CameraFollow cameraFollow = camera.GetComponent<CameraFollow>();



        // Second sweep, which places the rooms.
        roomIndex = new int[2];
        for (int i = 0; i < layout.Length; i++)
        {
            if (layout[roomIndex[0], roomIndex[1]] > 0)
            {
                // Rooms are found by the coordinate name given to them in the first sweep.
                GameObject room = GameObject.Find("Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")");
                // With columnOffset[7] at 175 and roomSpacing 5, column 7 lands at x = 175 + 35 =
                // 210.
                room.transform.position = new Vector3(columnOffset[roomIndex[0]] + roomSpacing * roomIndex[0], 0, rowOffset[roomIndex[1]] + roomSpacing * roomIndex[1]);

                // The start cell is always 7,7; the player and camera are moved over it and keep
                // their heights.
                if (roomIndex[0] == 7 && roomIndex[1] == 7)
                {
                    player.transform.position = new Vector3(room.transform.position.x, player.transform.position.y, room.transform.position.z);

                    camera.transform.position = new Vector3(room.transform.position.x, camera.transform.position.y, room.transform.position.z);
                    // Recomputed so that CameraFollow holds the camera straight above the player,
                    // offset only in y, instead of easing it back toward their old relation.
                    cameraFollow.offset = camera.transform.position - player.transform.position;
                }

				// Passes the layout code, 1 to 4, and the cell coordinates.
				room.GetComponent<RoomContents>().Initialise(layout[roomIndex[0],roomIndex[1]], roomIndex);
				// Baked after the room has its final position, so the mesh matches where the room
				// stands.
				room.GetComponent<NavMeshSurface>().BuildNavMesh();
			}

            IncrementRoomIndex();
        }

        // Instantiate paths and blocked paths between rooms

        directions = new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };

        roomIndex = new int[2];
		// Must run before getExit is called below.
		roomData.Initialise();
		for (int i=0; i<layout.Length; i++)
        {
            if (layout[roomIndex[0],roomIndex[1]]>0)
            {
                // Each adjacent pair is visited twice, once from each side, and each visit lays
                // the half of the gap nearest its own room.
                for (int j = 0; j < directions.GetLength(0); j++)
                {
                    roomIndex[0] += directions[j, 0];
                    roomIndex[1] += directions[j, 1];

                    if (ValidateLocation(roomIndex))
                    {
                        if (layout[roomIndex[0], roomIndex[1]] > 0)
                        {
                            GameObject adjacentRoom = GameObject.Find("Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")");
                            // (j + 2) % 4 is the opposite side in this fixed order: j 0 (+z) pairs
                            // with 2 (-z) and j 1 (+x) with 3 (-x). The neighbour's exit is the
                            // one facing back toward this room.
                            int[] adjacentPos = roomData.getExit(roomTypes[roomIndex[0], roomIndex[1]], (j + 2) % 4);
                            // The exit offset from getExit is made absolute, rounded to whole
                            // units by Convert.ToInt32.
                            adjacentPos[0] += System.Convert.ToInt32(adjacentRoom.transform.position.x);
                            adjacentPos[1] += System.Convert.ToInt32(adjacentRoom.transform.position.z);


                            // Steps back to the current room before reading its own exit on side
                            // j.
                            roomIndex[0] -= directions[j, 0];
                            roomIndex[1] -= directions[j, 1];

                            GameObject currentRoom = GameObject.Find("Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")");
                            int[] currentPos = roomData.getExit(roomTypes[roomIndex[0], roomIndex[1]], j);
                            currentPos[0] += System.Convert.ToInt32(currentRoom.transform.position.x);
                            currentPos[1] += System.Convert.ToInt32(currentRoom.transform.position.z);


                            // Orientate paths along an axis
                            GameObject path = Instantiate(Resources.Load("ScalablePath"), _pathsTransform) as GameObject;
                            // Even j are the z steps. The piece sits a quarter of the way from
                            // this exit toward the neighbour's and is scaled to half the gap.
                            // Exits at z 10 and 30 give a centre of 15 and a z scale of 10 from
                            // this side, and a centre of 25 from the other room.
                            if (j % 2 == 0)
                            {
                                path.transform.position = new Vector3(currentPos[0], 0, (currentPos[1]*3 + adjacentPos[1])/4f);
                                path.transform.localScale = new Vector3(pathWidth, 1, Mathf.Abs(adjacentPos[1] - currentPos[1]) / 2f);
                            }
                            else
                            {
                                // Odd j run along x with the same quarter and half rule, plus a 90
                                // degree turn so that the piece's local z lies along x.
                                path.transform.position = new Vector3((currentPos[0]*3 + adjacentPos[0])/4f, 0, currentPos[1]);
                                path.transform.localScale = new Vector3(pathWidth, 1, Mathf.Abs(adjacentPos[0] - currentPos[0]) / 2f);
                                path.transform.rotation = Quaternion.Euler(0, 90, 0);
                            }
                            // Named by source cell and direction, so the two halves of a
                            // connection get distinct names.
                            path.name = "Path(" + roomIndex[0].ToString() + ", " + roomIndex[1].ToString() + ")[" + directions[j, 0].ToString() + "," + directions[j, 1].ToString() + "]";
                        }
                        else
                        {
                            // This side faces an empty cell.
                            roomIndex[0] -= directions[j, 0];
                            roomIndex[1] -= directions[j, 1];

                            GameObject currentRoom = GameObject.Find("Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")");
                            // A blocker goes only where the room has no InvalidExit marker on this
                            // side.
                            if (currentRoom.transform.Find("InvalidExit[" + directions[j, 0].ToString() + "," + directions[j, 1].ToString() + "]") == null)
                            {
								GameObject path = Instantiate(Resources.Load("BlockedPath"), _pathsTransform) as GameObject;
                                // Placed at y 2, inset 0.5 from the room's bounds edge on this
                                // side.
                                path.transform.position = new Vector3(currentRoom.transform.position.x + directions[j, 0] * (currentRoom.GetComponent<Renderer>().bounds.extents.x - 0.5f), 2, currentRoom.transform.position.z + directions[j, 1] * (currentRoom.GetComponent<Renderer>().bounds.extents.z - 0.5f));
                                if (j % 2 == 1 )
                                {
                                    path.transform.rotation = Quaternion.Euler(0, 90, 0);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Sides that leave the grid get neither a path nor a blocker.
                        roomIndex[0] -= directions[j, 0];
                        roomIndex[1] -= directions[j, 1];
                    }
				}
            }

            IncrementRoomIndex();
        }

        // Final sweep: finds the boss cell and puts a locked door on its wall toward its
        // neighbour.
        int rotation = 0;
        roomIndex = new int[2];
        for (int i=0; i<layout.Length; i++)
        {
            if (layout[roomIndex[0], roomIndex[1]] == 3)
            {
                GameObject currentRoom = GameObject.Find("Room(" + roomIndex[0].ToString() + "," + roomIndex[1].ToString() + ")");
                for (int j=0; j<directions.GetLength(0); j++)
                {
                    roomIndex[0] += directions[j, 0];
                    roomIndex[1] += directions[j, 1];

                    if (ValidateLocation(roomIndex))
                    {
                        if (layout[roomIndex[0], roomIndex[1]] > 0)
                        {
                            roomIndex[0] -= directions[j, 0];
                            roomIndex[1] -= directions[j, 1];


                            // A door on the +x side is turned 90 degrees, on -z 180 and on -x 270,
                            // while +z keeps 0.
                            if (directions[j,0] == 1)
                            {
                                rotation = 90;
                            }
                            else if (directions[j,1] == -1)
                            {
                                rotation = 180;
                            }
                            else if (directions[j, 0] == -1)
                            {
                                rotation = 270;
                            }

                            // Placed on the bounds edge at y 0.5 and parented to the layout's
                            // fourth child, which also holds the doors.
                            Instantiate(Resources.Load("BossRoom/LockedDoor"), new Vector3(currentRoom.transform.position.x + currentRoom.GetComponent<Renderer>().bounds.extents.x * directions[j, 0], 1/2f, currentRoom.transform.position.z + currentRoom.GetComponent<Renderer>().bounds.extents.z * directions[j, 1]), Quaternion.Euler(0, rotation, 0), this.transform.GetChild(3));
                            // Returning here ends Start once the door is placed.
                            return;
                        }
                        else
                        {
                            roomIndex[0] -= directions[j, 0];
                            roomIndex[1] -= directions[j, 1];
                        }
                    }
                    else
                    {
                        roomIndex[0] -= directions[j, 0];
                        roomIndex[1] -= directions[j, 1];
                    }
                }
                // Also ends Start if the boss has no neighbour.
                return;
            }
            else
            {
                // The cursor advances only past non-boss cells, so it stops on the boss cell.
                IncrementRoomIndex();
            }
        }

    }



    /// <summary>
    /// In-place Fisher-Yates shuffle over the rows of a two-column array: pass i picks a row from 0
    /// to n-1-i and swaps it into slot n-1-i. With four rows, slot 3 draws from 0..3, slot 2 from
    /// 0..2 and slot 1 from 0..1.
    /// </summary>
    private void ShuffleDirections(int[,] array)
    {
        int randomEntry;
        int[] temp = new int[2];

        for (int i = 0; i < array.GetLength(0) - 1; i++)
        {
            randomEntry = Random.Range(0, array.GetLength(0) - i);
            // Skips the swap when the picked row is already in place.
            if (randomEntry != (array.GetLength(0) - 1) - i)
            {
                // Assign temp to the random entry
                temp[0] = array[randomEntry, 0];
                temp[1] = array[randomEntry, 1];

                // Assign random entry to last entry
                array[randomEntry, 0] = array[(array.GetLength(0) - 1) - i, 0];
                array[randomEntry, 1] = array[(array.GetLength(0) - 1) - i, 1];

                // Assign last entry to the random entry
                array[(array.GetLength(0) - 1) - i, 0] = temp[0];
                array[(array.GetLength(0) - 1) - i, 1] = temp[1];
            }
        }
    }

    /// <summary>
    /// Same Fisher-Yates shuffle over a list, swapping only the element references.
    /// </summary>
    private void ShuffleList(List<int[]> list)
    {
        int randomEntry;
        int[] temp;

        for (int i = 0; i < list.Count - 1; i++)
        {
            randomEntry = Random.Range(0, list.Count - i);
            if (randomEntry != ((list.Count - 1) - i))
            {
                temp = list[randomEntry];
                list[randomEntry] = list[(list.Count - 1) - i];
                list[(list.Count - 1) - i] = temp;
            }
        }
    }

    /// <summary>
    /// Counts the occupied orthogonal neighbours of the cursor cell, checking each index against
    /// the grid edge first, and returns true only for exactly one. Any code above 0 counts, special
    /// rooms included.
    /// </summary>
    private bool ConnectingRoomsCheck()
    {
        int rooms = 0;

        if (roomIndex[1] < layoutMaxSize - 1)
        {
            if (layout[roomIndex[0], roomIndex[1] + 1] > 0)
                rooms++;
        }

        if (roomIndex[0] < layoutMaxSize - 1)
        {
            if (layout[roomIndex[0] + 1, roomIndex[1]] > 0)
                rooms++;
        }

        if (roomIndex[1] > 0)
        {
            if (layout[roomIndex[0], roomIndex[1] - 1] > 0)
                rooms++;
        }

        if (roomIndex[0] > 0)
        {
            if (layout[roomIndex[0] - 1, roomIndex[1]] > 0)
                rooms++;
        }

        if (rooms == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True when both indexes lie within 0 to 14.
    /// </summary>
    private bool ValidateLocation(int[] _roomIndex)
    {
        if ((_roomIndex[0] >= 0 && _roomIndex[1] >= 0) && (_roomIndex[0] < layoutMaxSize && _roomIndex[1] < layoutMaxSize))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Advances row by row with the column index moving fastest, so (14,3) becomes (0,4). At
    /// (14,14) the column wraps to 0 and the row stays 14, and the sweeps reset the cursor after
    /// their final step.
    /// </summary>
    private void IncrementRoomIndex()
    {
        if (roomIndex[0] == layoutMaxSize - 1)
        {
            roomIndex[0] = 0;
            if (roomIndex[1] != layoutMaxSize - 1)
                roomIndex[1]++;
        }
        else
            roomIndex[0]++;
    }

    /// <summary>
    /// Places a Door on each side of the given room that faces an occupied cell, parented to the
    /// layout's fourth child. It moves the shared roomIndex cursor and leaves it on _roomIndex.
    /// rotation is not reset between sides; in the fixed order +z comes first, while it is still 0.
    /// </summary>
    public void spawnDoors(Vector3 roomPosition, Vector3 roomExtents, int[] _roomIndex)
    {
        // Pushes each door 0.25 beyond the bounds, so an extents.x of 10 puts the +x door at
        // roomPosition.x + 10.25.
        roomExtents.x += 0.25f;
        roomExtents.z += 0.25f;

        int rotation = 0;
        roomIndex = new int[] { _roomIndex[0], _roomIndex[1] };
        for (int j = 0; j < directions.GetLength(0); j++)
        {
            roomIndex[0] += directions[j, 0];
            roomIndex[1] += directions[j, 1];

            if (ValidateLocation(roomIndex))
            {
                if (layout[roomIndex[0], roomIndex[1]] > 0)
                {
                    roomIndex[0] -= directions[j, 0];
                    roomIndex[1] -= directions[j, 1];

                    if (directions[j, 0] == 1)
                    {
                        rotation = 90;
                    }
                    else if (directions[j, 1] == -1)
                    {
                        rotation = 180;
                    }
                    else if (directions[j, 0] == -1)
                    {
                        rotation = 270;
                    }

                    Instantiate(Resources.Load("Door"), new Vector3(roomPosition.x + (roomExtents.x * directions[j, 0]), 1/2f, roomPosition.z + (roomExtents.z * directions[j, 1])), Quaternion.Euler(0, rotation, 0), this.transform.GetChild(3));
                }
                else
                {
                    roomIndex[0] -= directions[j, 0];
                    roomIndex[1] -= directions[j, 1];
                }
            }
            else
            {
                roomIndex[0] -= directions[j, 0];
                roomIndex[1] -= directions[j, 1];
            }
        }
    }

	/// <summary>
	/// Counts one enemy down, and at exactly zero destroys every child of the fourth child that is
	/// tagged Door.
	/// </summary>
	public void decrementEnemyCount()
	{
		Transform doors = this.transform.GetChild(3);

		enemyCount--;
		if (enemyCount == 0)
		{
			foreach (Transform door in doors)
			{
				if (door.tag == "Door")
				{
					Destroy(door.gameObject);
				}
			}
		}
	}

    /// <summary>
    /// Logs the grid with row 14 at the top and column 0 on the left, one code per cell.
    /// </summary>
    private void DebugMap()
    {
        string s = "Layout Map" + "\n";
        for (int i = layout.GetLength(0) - 1; i >= 0; i--)
        {
            for (int j = 0; j < layout.GetLength(1); j++)
            {
                s += layout[j, i].ToString() + " ";
            }
            s += "\n";
        }
        Debug.Log(s);
    }
}
