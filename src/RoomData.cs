/*
 * Works out where each room shape's exits lie relative to its centre. Initialise loads the room
 * shapes from Resources and sorts them by name, so their indices stay the same between runs. It
 * then records four exit offsets for each shape and for the boss, start and key rooms. getExit
 * looks an offset up by room type and direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomData : MonoBehaviour
{
    /// <summary>
    /// Each entry holds four (x, z) offsets from the centre to an edge midpoint. Direction 0 is +z,
    /// 1 is +x, 2 is −z and 3 is −x.
    /// </summary>
    private IDictionary<int, int[,]> exits = new Dictionary<int, int[,]>();
    private Renderer renderer;
    private List<GameObject> roomShapes = new List<GameObject>();
    private int[,] bossRoomExits, startRoomExits, keyRoomExits;
    public int[,] roomType;

    public void Initialise()
    {
        foreach (GameObject shape in Resources.LoadAll<GameObject>("Rooms"))
        {
            roomShapes.Add(shape);
        }

        roomShapes = roomShapes.OrderBy(o => o.name).ToList();

        for (int i = 0; i < roomShapes.Count; i++)
        {
            renderer = roomShapes[i].GetComponent<Renderer>();
            // Extents are cast to int, which truncates. Extents of 7.5 by 5 give {0,5}, {7,0},
            // {0,−5} and {−7,0}.
            exits.Add(i, new int[4, 2] {
                { 0, (int)renderer.bounds.extents.z },
                { (int)renderer.bounds.extents.x, 0 },
                { 0, (int)-renderer.bounds.extents.z },
                { (int)-renderer.bounds.extents.x, 0 }});
        }

        // The renderer field is reused as scratch for each special room.
        renderer = Resources.Load<GameObject>("BossRoom/Room").GetComponent<Renderer>();
        bossRoomExits = new int[4, 2] { 
            { 0, (int)renderer.bounds.extents.z }, 
            { (int)renderer.bounds.extents.x, 0 }, 
            { 0, (int)-renderer.bounds.extents.z }, 
            { (int)-renderer.bounds.extents.x, 0 }
        };

        renderer = Resources.Load<GameObject>("StartRoom/Room").GetComponent<Renderer>();
        startRoomExits = new int[4, 2] {
            { 0, (int)renderer.bounds.extents.z },
            { (int)renderer.bounds.extents.x, 0 },
            { 0, (int)-renderer.bounds.extents.z },
            { (int)-renderer.bounds.extents.x, 0 }
        };

        renderer = Resources.Load<GameObject>("keyRoom/Room").GetComponent<Renderer>();
        keyRoomExits = new int[4, 2] {
            { 0, (int)renderer.bounds.extents.z },
            { (int)renderer.bounds.extents.x, 0 },
            { 0, (int)-renderer.bounds.extents.z },
            { (int)-renderer.bounds.extents.x, 0 }
        };
    }

   // Update is called once per frame
   void Update()
    {
        
    }

    /// <summary>
    /// Positive types are one-based shape indices, and −1, −2 and −3 select the boss, start and key
    /// room. Negative types return on the first pass, so they still need at least one loaded shape.
    /// Type 0, a type past the shape count, or an empty shape list reaches the error and returns
    /// null.
    /// </summary>
    public int[] getExit(int type, int direction)
    {
        for (int i = 0; i < roomShapes.Count; i++)
        {
            if (type - 1 == i)
            {
                return new int[] { exits[i][direction, 0], exits[i][direction, 1] };
            }
            else if (type == -1)
            {
                return new int[] { bossRoomExits[direction, 0], bossRoomExits[direction, 1]};
            }
            else if (type == -2)
            {
                return new int[] { startRoomExits[direction, 0], startRoomExits[direction, 1] };
            }
            else if (type == -3)
            {
                return new int[] { keyRoomExits[direction, 0], keyRoomExits[direction, 1] };
            }

        }
        Debug.LogError("Exit not found!");
        return null;
    }

}
