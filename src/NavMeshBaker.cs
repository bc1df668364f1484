/*
 * Builds the navmesh for the given surface at runtime.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class NavMeshBaker : MonoBehaviour
{
    public void bake(NavMeshSurface surface)
    {
         surface.BuildNavMesh();
    }
}
