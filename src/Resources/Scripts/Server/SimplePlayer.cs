/*
 * A first-person player for Netcode. On copies that aren't the local player, Start removes the
 * canvas, camera and input, sets the whole hierarchy to layer 0 and destroys this component, so
 * only the local instance keeps updating. The local instance raises PlayerSpawned and locks the
 * cursor. Each frame it shows its network role flags, moves relative to the head's yaw and applies
 * mouse look with pitch clamped.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;

public class SimplePlayer : NetworkBehaviour
{
    [SerializeField]
    private float LOOK_SPEED = 10;
    [SerializeField]
    private float MOVE_SPEED = 10;

    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Camera firstPersonCamera;

    [SerializeField]
    private Transform body;
    [SerializeField]
    private Transform head;

    private PlayerInput input;
    private Vector2 rotation = Vector2.zero;

    public static Action<SimplePlayer> PlayerSpawned;

    [SerializeField]
    private TMPro.TextMeshProUGUI debugText;

    private void Awake()
    {
        input = GetComponent<PlayerInput>();
    }

    private void Start()
    {
        // If we are not the local player, delete the objects related to controlling the camera and disable movement.
        if (!IsLocalPlayer)
        {
            Destroy(canvas.gameObject);
            Destroy(firstPersonCamera.gameObject);

            Destroy(input);

            // Layer 0 is Unity's Default layer; this applies it to every descendant too.
            transform.SetLayer(0);
            // Destroy is deferred to the end of the frame, so Update may still run once; the local
            // check there covers that.
            Destroy(this);
        }
        else
        {
            // If we are the local player, invoke the event and freeze the cursor.
            PlayerSpawned?.Invoke(this);

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    private void Update()
    {
        debugText.text = $"Local Player: {IsLocalPlayer}\n" +
            $"Host: {IsHost}\n" +
            $"Owned by Server: {IsOwnedByServer}\n" +
            $"Owner: {IsOwner}\n" +
            $"Server: {IsServer}";

        if (!IsLocalPlayer)
        {
            return;
        }

        Vector2 moveValue = input.actions["move"].ReadValue<Vector2>();
        Vector2 lookValue = input.actions["look"].ReadValue<Vector2>();

        // Normalizing keeps diagonal input the same speed: (1, 0, 1) becomes length 1.
        Vector3 move = new Vector3(moveValue.x, 0, moveValue.y).normalized;
        // Rotates input by the head's yaw only, so forward follows the view horizontally.
        Vector3 calculated = Quaternion.Euler(0, head.localEulerAngles.y, 0) * move;
        // Moves the transform directly, using unscaled delta time, so time scale does not slow
        // walking.
        transform.position += calculated * MOVE_SPEED * Time.unscaledDeltaTime;

        rotation.x += lookValue.x * LOOK_SPEED * Time.unscaledDeltaTime;

        // Subtracting makes moving the mouse up look up; pitch stays within ±90° so the view can't
        // flip.
        rotation.y = Mathf.Clamp(rotation.y - lookValue.y * LOOK_SPEED * Time.unscaledDeltaTime, -90, 90);

        head.localEulerAngles = new Vector3(rotation.y, rotation.x, 0);
    }
}
