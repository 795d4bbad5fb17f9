/*
 * An extension method that sets the layer of a transform's object and, recursively, of every
 * descendant.
 */
using UnityEngine;

public static class TransformUtilities
{
    /// <summary>
    /// The LayerMask converts to its int value, which is used as the layer index; the default is 0.
    /// </summary>
    public static void SetLayer(this Transform t, LayerMask layer = default)
    {
        t.gameObject.layer = layer;
        
        if (t.childCount <= 0) 
        {
            return;
        }
        
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            child.gameObject.layer = layer;

            SetLayer(child, layer);
        }
    }
}
