/*
 * Data asset for one ingredient: its icon, display name, Carryable prefab, spawn scale and
 * rotation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Ingredient", menuName = "Scriptable Objects/Ingredient")]
public class Ingredient : ScriptableObject
{
    public Sprite icon;
    public string visibleName;
    public Carryable prefab;
    public Vector3 scale = Vector3.one;
    public Quaternion defaultRotation = Quaternion.identity;
}
