/*
 * Keeps the hologram invisible at zero scale until a client connects through Netcode's
 * NetworkManager, then shows it at 0.01 scale. The callback is registered in Start and removed on
 * disable if the manager still exists.
 */
using Unity.Netcode;
using UnityEngine;

public class Hologram : MonoBehaviour {

    private void Awake() {
        transform.localScale = Vector3.zero;
    }
    
    void Start() {
        NetworkManager.Singleton.OnClientConnectedCallback += OnConnect;
    }

    private void OnDisable() {
        if(!NetworkManager.Singleton) return;
        NetworkManager.Singleton.OnClientConnectedCallback -= OnConnect;
    }

    void OnConnect(ulong clientId) {
        if(transform == null) return;
        transform.localScale = Vector3.one * 0.01f;
    }

}
