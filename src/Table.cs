using UnityEngine;

/// <summary>
/// Table has no behaviour yet; both Unity callbacks are empty.
/// </summary>
public class Table : MonoBehaviour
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
