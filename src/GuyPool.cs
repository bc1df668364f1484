/*
 * Keeps spawning instances at random intervals that walk between two endpoints in either
 * direction. They come from an object pool: creating one picks a random prefab and hands it this
 * component, each take picks a direction and offset route, and ReleaseToPool is the way back in,
 * which deactivates the instance. The gizmo boxes show the offset range around each endpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;

public class GuyPool : MonoBehaviour
{
    [SerializeField]
    public UnityEngine.Transform StartTransform;
    [SerializeField]
    public UnityEngine.Transform EndTransform;
    private ObjectPool<GuyController> guyPool;

    [SerializeField]
    public List<GameObject> GuyPrefabs = new List<GameObject>();

    [SerializeField] 
    public UnityEngine.Vector2 MinMaxSpawnInterval = new UnityEngine.Vector2(.5f, 1f);

    [SerializeField]
    public UnityEngine.Vector3 SpawnMaxRandomOffset = UnityEngine.Vector3.zero;

    [SerializeField]
    public float GuySpeed = 10;

    public UnityEngine.Color gizmoColor;

    void Awake()
    {
        // Collection checks are off, so a double release is not detected; ten is the starting
        // capacity, and released instances beyond a hundred idle ones are destroyed.
        guyPool = new UnityEngine.Pool.ObjectPool<GuyController>(CreateGuy, OnTakeFromPool, OnReturnToPool, OnDestroyGuy,
            false, 10, 100);
    }

    void Start()
    {
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        while (true)
        {
            guyPool.Get();
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinMaxSpawnInterval.x, MinMaxSpawnInterval.y));
        }
    }

    Vector3 GetRandomSpawnOffset()
    {
        return new Vector3(
            UnityEngine.Random.Range(-SpawnMaxRandomOffset.x, SpawnMaxRandomOffset.x),
            UnityEngine.Random.Range(-SpawnMaxRandomOffset.y, SpawnMaxRandomOffset.y),
            UnityEngine.Random.Range(-SpawnMaxRandomOffset.z, SpawnMaxRandomOffset.z)
        );
    }

    GuyController CreateGuy()
    {
        // Integer Range excludes the upper bound, so indices 0 to Count-1 are possible, and an
        // empty list throws; new instances stay inactive until taken.
        var guyObject = Instantiate(GuyPrefabs[UnityEngine.Random.Range(0, GuyPrefabs.Count)], StartTransform.position,
            Quaternion.identity);
        var guyController = guyObject.GetComponent<GuyController>();
        guyObject.SetActive(false);
		guyController.Init(this);
		return guyController;
    }

    void OnTakeFromPool(GuyController guy)
    {
        var spawn = StartTransform.position;
        var end = EndTransform.position;

        // Range(0, 2) yields 0 or 1, so about half the takes swap the endpoints.
        if (UnityEngine.Random.Range(0, 2) > 0)
        {
            spawn = EndTransform.position;
            end = StartTransform.position;
        }
        
        spawn += GetRandomSpawnOffset();
        end += GetRandomSpawnOffset();
        // Facing is computed after both offsets so the instance looks along its actual route.
        var rotation = Quaternion.LookRotation(end - spawn, UnityEngine.Vector3.up);
        guy.OnSpawn(spawn, end, rotation);
    }

    void OnReturnToPool(GuyController guy)
    {
        guy.gameObject.SetActive(false);
    }

    void OnDestroyGuy(GuyController guy)
    {
        Destroy(guy.gameObject);
    }

    public void ReleaseToPool(GuyController guy)
    {
        guyPool.Release(guy);
    }

    public void OnDrawGizmos()
    {
        UnityEngine.Gizmos.color = this.gizmoColor;
        // The box is twice the offset because each axis ranges from minus to plus that value.
        UnityEngine.Gizmos.DrawCube(StartTransform.position, SpawnMaxRandomOffset * 2);
        UnityEngine.Gizmos.DrawCube(EndTransform.position, SpawnMaxRandomOffset * 2);
    }
}
