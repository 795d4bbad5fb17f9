// Stand-in for Netcode for GameObjects (Unity.Netcode) and its UNet transport: a one-process host.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Unity.Netcode
{
    /// <summary>
    /// Plain markers here: a method marked with one runs at once in this process, where Netcode
    /// sends the call over the network.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public class ServerRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsLocalPlayer { get; internal set; }
        public bool IsOwner { get; internal set; }
        public bool IsServer { get; internal set; }
        public bool IsHost { get; internal set; }
        public bool IsOwnedByServer { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public class ConnectionApprovalRequest
        {
            public ulong ClientNetworkId;
        }

        public class ConnectionApprovalResponse
        {
            public bool Approved, CreatePlayerObject, Pending;
            public uint? PlayerPrefabHash;
            public Vector3? Position;
            public Quaternion? Rotation;
        }

        public static NetworkManager Singleton { get; private set; }
        public GameObject PlayerPrefab;
        public Action<ConnectionApprovalRequest, ConnectionApprovalResponse> ConnectionApprovalCallback;
        public event Action<ulong> OnClientConnectedCallback;
        public bool IsClient { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsHost => IsClient && IsServer;
        [NonSerialized] List<GameObject> spawned = new List<GameObject>();
        [NonSerialized] ulong nextClientId;

        void Awake() => Singleton = this;

        public bool StartHost()
        {
            Debug.Log("Host listening on port " + GetComponent<Transports.UNET.UNetTransport>()?.ServerListenPort);
            IsServer = IsClient = true;
            Approve(nextClientId++, true);
            return true;
        }

        // No server can be reached from this process, so the client stays unconnected.
        public bool StartClient()
        {
            var transport = GetComponent<Transports.UNET.UNetTransport>();
            Debug.Log($"Client connecting to {transport?.ConnectAddress}:{transport?.ConnectPort}");
            IsClient = true;
            return true;
        }

        // Another player's machine joining this host.
        public bool ConnectRemoteClient() => IsServer && Approve(nextClientId++, false);

        bool Approve(ulong id, bool local)
        {
            // Here approval is on whenever a callback is set; Netcode decides that from its
            // ConnectionApproval setting.
            var response = new ConnectionApprovalResponse { Approved = ConnectionApprovalCallback == null, CreatePlayerObject = ConnectionApprovalCallback == null };
            ConnectionApprovalCallback?.Invoke(new ConnectionApprovalRequest { ClientNetworkId = id }, response);
            if (!response.Approved) return false;
            if (response.CreatePlayerObject && PlayerPrefab)
            {
                var player = Instantiate(PlayerPrefab, response.Position ?? Vector3.zero, response.Rotation ?? Quaternion.identity);
                foreach (var b in player.GetComponentsInChildren<NetworkBehaviour>())
                {
                    b.IsLocalPlayer = b.IsOwner = b.IsOwnedByServer = local;
                    b.IsServer = b.IsHost = true;
                }
                spawned.Add(player);
            }
            OnClientConnectedCallback?.Invoke(id);
            return true;
        }

        public void Shutdown()
        {
            foreach (var p in spawned) Destroy(p);
            spawned.Clear();
            IsClient = IsServer = false;
            nextClientId = 0;
        }
    }
}

namespace Unity.Netcode.Transports.UNET
{
    public class UNetTransport : MonoBehaviour
    {
        public string ConnectAddress = "127.0.0.1";
        public int ConnectPort = 7777;
        public int ServerListenPort = 7777;
    }
}
