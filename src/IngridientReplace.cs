using UnityEngine;

/// <summary>
/// Has no behaviour; adding it to an object changes nothing.
/// </summary>
public class IngridientReplace : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
