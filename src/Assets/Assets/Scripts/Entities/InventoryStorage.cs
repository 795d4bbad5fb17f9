/*
 * Exposes the most recently awakened instance through the static Instance field.
 */
using UnityEngine;

public class InventoryStorage : MonoBehaviour {
    public static InventoryStorage Instance;

    private void Awake() {
        Instance = this;
    }
}
