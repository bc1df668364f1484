/*
 * Each frame, gathers colliders on the chosen layers within radius into a reused buffer, and draws
 * that sphere in the editor.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{
    UnityEngine.Collider[] colliders = new UnityEngine.Collider[10];
    private int collidersNumber;

    public UnityEngine.LayerMask layerMask;

	public UnityEngine.Color gizmosColor = UnityEngine.Color.red;
	public float radius = 1f;

	public int CollidersNumber { get => this.collidersNumber; }
    public UnityEngine.Collider[] Colliders => colliders;

    public void Update()
    {
        // Only the first CollidersNumber slots are current, and any hits past ten are dropped.
        collidersNumber = UnityEngine.Physics.OverlapSphereNonAlloc(transform.position, radius, colliders, layerMask);
    }

	void OnDrawGizmos()
	{
		UnityEngine.Gizmos.color = this.gizmosColor;
		UnityEngine.Gizmos.DrawSphere(this.transform.position, radius);
	}
}
