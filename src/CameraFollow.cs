/*
 * Eases the camera each LateUpdate toward the player's position plus a fixed offset, using
 * SmoothDamp with delay as the smoothing time.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [HideInInspector]
    public Vector3 offset;
    GameObject player;
    [SerializeField]
    private float delay;
    Vector3 velocity = Vector3.zero;

    void Start()
    {
        player = GameObject.FindWithTag("Player");
        // GenerateLayout overwrites this after moving the player and camera.
        offset = transform.position - player.transform.position;
    }

    void LateUpdate()
    {
        // desiredPos
        Vector3 desiredPos = (player.transform.position + offset);

        // update the transform position
        this.transform.position = Vector3.SmoothDamp(transform.position, desiredPos, ref velocity, delay);
    }
}
