/*
 * Splits a networked player between its owner and everyone else. On copies not owned locally,
 * Start removes input, the Player component, the Rigidbody and the listed children, so only the
 * received transform drives them, while the local copy is placed at spawnPos. Each frame the local
 * copy sends its position and its body and head rotations to the server. The server relays them to
 * all clients, and every client except the sender applies them.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;


public class script_playernetwork : NetworkBehaviour
{
    [SerializeField]
    GameObject[] removeChild;

    [SerializeField]
    Vector3 spawnPos;

    public bool iLP;
    public bool iS;
    public bool iH;

    [SerializeField]
    Transform playerobj;

    [SerializeField]
    Transform head;

    [SerializeField]
    Transform body;



    // Start is called before the first frame update
    void Start()
    {
        // Cached at Start, and Update and the client RPC read this copy.
        iLP = IsLocalPlayer;
        if (!IsLocalPlayer)                                                                                         // If own player in instance not local, remove all overhead
        {
            Destroy(playerobj.GetComponent<PlayerInput>());
            Destroy(playerobj.GetComponent<Player>());
            Destroy(playerobj.GetComponent<Rigidbody>());
            
            foreach (GameObject child in removeChild)
            {
                Destroy(child);
            }

            TransformUtilities.SetLayer(transform);
        }
        else                                                                                                        // It IS local, letting us play and such
        {
            playerobj.position = spawnPos;
        }
    }
    void Update()
    {
        if (!iLP)
        {
            return;
        }

        TransformUpdateServerRpc(playerobj.position, body.eulerAngles, head.eulerAngles);
    }


    [ClientRpc]
    void TransformUpdateClientRpc(Vector3 position, Vector3 body_rotation, Vector3 head_rotation)
    {
        // Skips the owner's copy so its own sent state isn't written back over it.
        if (iLP)
        {
            return;
        }

        playerobj.position = position;
        body.eulerAngles = body_rotation;
        head.eulerAngles = head_rotation;
    }


    [ServerRpc]
    void TransformUpdateServerRpc(Vector3 position, Vector3 body_rotation, Vector3 head_rotation)
    {
        TransformUpdateClientRpc(position, body_rotation, head_rotation);
    }
}
