/*
 * Places each joining player at a spawn point and gives the input manager the next player prefab,
 * using the list from the front. Once the list runs out, the last prefab set is reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerSpawner : MonoBehaviour
{
    [SerializeField]
    private Transform[] spawnPositions;
    public List<GameObject> prefabs = new List<GameObject>();
    public PlayerInputManager inputManager;

    private void Awake()
    {
        if (prefabs.Count > 0)
        {
            inputManager.playerPrefab = prefabs[0];
        }
    }

    public void OnPlayerJoined(PlayerInput player)
    {
        // Spawn points repeat in turn; for example, with 3 points the player with index 4 uses
        // point 1.
        int spawnerIndex = player.playerIndex % spawnPositions.Length;
        // The CharacterController is disabled around the move because it would otherwise override
        // the direct position change.
        player.GetComponent<CharacterController>().enabled = false;
        player.transform.position = spawnPositions[spawnerIndex].position;
        player.GetComponent<CharacterController>().enabled = true;
        Debug.Log("Spawning Player at position of index: " + spawnerIndex, player.gameObject);
        if (prefabs.Count > 0)
        {
            prefabs.RemoveAt(0);
        }

        if (prefabs.Count > 0)
        {
            inputManager.playerPrefab = prefabs[0];
        }
    }
}
