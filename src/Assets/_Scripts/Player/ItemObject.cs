/*
 * Asset type holding an item's display name and description.
 */
using UnityEngine;

[CreateAssetMenu]
public class ItemObject : ScriptableObject
{
    public string Name;
    public string Description;
}
