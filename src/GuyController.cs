using UnityEngine;

public class GuyController : MonoBehaviour
{
    private GuyPool pool;
    private Vector3 end;
    private bool walking;

    public void Init(GuyPool guyPool)
    {
        pool = guyPool;
    }

    public void OnSpawn(Vector3 start, Vector3 end, Quaternion rotation)
    {
        transform.position = start;
        transform.rotation = rotation;
        this.end = end;
        walking = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (!walking)
            return;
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

    // A killed guy stands still while its ingredients are thrown out
    public void Stop()
    {
        walking = false;
    }

    // Back to the pool at the end of the walk, or once killed
    public void ReleaseToPool()
    {
        walking = false;
        pool.ReleaseToPool(this);
    }
}
