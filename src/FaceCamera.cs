/*
 * Each frame, turns the object to match the main camera's orientation. The inspector button runs
 * the same alignment.
 */
using NaughtyAttributes;
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    [Button("Set")]
    void Update()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }
}
