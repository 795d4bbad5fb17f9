/*
 * Approves every incoming connection and spawns its default player object at a fixed position with
 * no rotation, once Start has installed the approval callback.
 */
using UnityEngine;
using Unity.Netcode;

public class MultiplayerServer : MonoBehaviour
{
    void Start() {
        NetworkManager.Singleton.ConnectionApprovalCallback = ApprovalCheck;
    }

    private void ApprovalCheck(NetworkManager.ConnectionApprovalRequest request, NetworkManager.ConnectionApprovalResponse response)
    {
        response.Approved = true;
        response.CreatePlayerObject = true;
        response.PlayerPrefabHash = null;

        response.Position = new Vector3(200f, 1f, 330f);
        response.Rotation = Quaternion.identity;
        response.Pending = false;
    }
}
