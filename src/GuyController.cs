using UnityEngine;

public class GuyController : MonoBehaviour
{
    private GuyPool pool;
    private Vector3 end;

    public void Init(GuyPool guyPool)
    {
        pool = guyPool;
    }

    public void OnSpawn(Vector3 start, Vector3 end, Quaternion rotation)
    {
        transform.position = start;
        transform.rotation = rotation;
        this.end = end;
        gameObject.SetActive(true);
    }

    // Walks while out of the pool (active)
    void Update()
    {
        var step = pool.GuySpeed * Time.deltaTime;
        var toEnd = end - transform.position;
        if (toEnd.magnitude <= step)
        {
            transform.position = end;
            ReleaseToPool();
            return;
        }
        transform.position += toEnd.normalized * step;
    }

    // Back to the pool at the end of the walk, or once killed and its ingredients thrown out
    public void ReleaseToPool()
    {
        pool.ReleaseToPool(this);
    }
}
