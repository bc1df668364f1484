/*
 * Runs the detector scan every frame or from an inspector button, then logs the first hit object's
 * name.
 */
using NaughtyAttributes;
using UnityEngine;

public class DetectorDebug : MonoBehaviour
{
    [Required] public Detector detector;
    
    [Button("Detect")]
    void Update()
    {
        detector.Update();
        if (detector.CollidersNumber > 0)
        {
            UnityEngine.Debug.Log(detector.Colliders[0].gameObject.name);
        }
    }
}
