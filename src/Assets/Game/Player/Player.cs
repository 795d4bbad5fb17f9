/*
 * Drives the local player each Update through Input System actions: pausing, camera mode, item
 * pickup and drop, looking, walking and jumping off a ground linecast. While paused or dead in
 * first person, yaw is clamped around the body, and a head-forward raycast on the UI layer selects
 * and clicks world-space buttons. Camera mode swaps the MainCamera tag between the first- and
 * third-person cameras, then notifies PlayerUI and CameraModeChanged. Start subscribes to
 * PauseHandler.Instance and raises PlayerSpawned, which hands PauseHandler the menu canvas. Died
 * runs a slow-motion-then-freeze time sequence with desaturation, and Respawn shuts down
 * networking and loads scene 0.
 */
using System;
using System.Linq;

using Cinemachine;

using DG.Tweening;

using Unity.Netcode;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Cursor = UnityEngine.Cursor;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;

public class Player : Entity {
  [SerializeField]
  public float PICKUP_RADIUS = 5;
  [SerializeField]
  private float moveSpeed = 5;
  [SerializeField]
  private float lookSpeed = 5;
  
  [SerializeField]
  private const float LIMIT_ANGLE = 45;
  private PlayerInput input;
  public PlayerInput Input => input;
  
  
  [SerializeField]
  public Camera firstPersonCamera;
  [SerializeField]
  public Camera thirdPersonCamera;
  [SerializeField]
  public Camera cinematicCamera;
  private Transform firstPerson;
  private Transform thirdPerson;
  private Camera currentCamera;
  public Camera CurrentCamera => currentCamera;
  
  [SerializeField]
  public bool inputDisabled;

  [SerializeField]
  public Transform body;
  private Rigidbody rb;
  [SerializeField]
  private Transform groundPos;

  [SerializeField]
  private float cameraMovementShakeSpeed = 0.25f;
  [SerializeField]
  private float cameraMovementShakeMagnitude = 0.025f;
  
  public static Player Instance;
  [SerializeField]
  private Canvas interactableMenu;
  public Canvas InteractableMenu => interactableMenu;

  [SerializeField]
  private Slider healthBar;

  private int xp;
  public int XP => xp;

  [SerializeField]
  private Image damageIndicator;

  private PostProcessLayer thirdPersonProcessLayer;

  // Audios
  [SerializeField]
  private AudioClip grabSound;
  [SerializeField]
  private AudioClip throwSound;  

  /// <summary>
  /// Last non-zero move direction, so the playerDirection marker stays ahead of the player when
  /// input stops.
  /// </summary>
  private Vector3 lastDir = new Vector3(0, 0, 0);
  
  [SerializeField]
  private Transform playerDirection;

  /// <summary>
  /// x accumulates yaw; y is pitch, clamped to -90..90.
  /// </summary>
  [SerializeField]
  private Vector2 rotation;
  /// <summary>
  /// Rotation the body slerps toward. It is refreshed only when the head turns more than 20 degrees
  /// away from the body.
  /// </summary>
  private Quaternion armFixLoc;

  /// <summary>
  /// Phase of the sine head bob; reset to 0 when the player stops or leaves the ground.
  /// </summary>
  private float cameraMovementShakeTime = 0;
  /// <summary>
  /// Completes any running shake first, so shakes do not stack on the first-person camera rotation.
  /// </summary>
  public void ShakeCamera(float shakeDuration, float shakeStrength, int shakeVibrato, float shakeRandomness, bool fadeOut) {
    if (currentCameraTween != null) {
      currentCameraTween.Complete();
    }
    currentCameraTween = firstPersonCamera.DOShakeRotation(shakeDuration, shakeStrength, shakeVibrato, shakeRandomness, fadeOut)
      .SetUpdate(true);
  }

  /// <summary>
  /// Set by the ground linecast near the end of Update. It gates pausing, jumping and the head bob.
  /// </summary>
  public bool touchingGrass = false;

  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
  public override void Awake() {
    Application.targetFrameRate = 60;
    
    Instance = this;

    if (thirdPersonCamera) {
      // If the third-person camera has no PostProcessLayer, one is added that reads the "Volume"
      // layer and copies the first-person camera's antialiasing mode.
      if (!thirdPersonCamera.TryGetComponent(out thirdPersonProcessLayer)) {
        PostProcessLayer newly = thirdPersonCamera.gameObject.AddComponent<PostProcessLayer>();
        newly.volumeTrigger = thirdPersonCamera.transform;
        newly.volumeLayer = LayerMask.GetMask("Volume");
        
        PostProcessLayer copy = firstPersonCamera.GetComponent<PostProcessLayer>();
        newly.antialiasingMode = copy.antialiasingMode;
      }
    }
    
    if (interactableMenu) {
      // The menu starts at zero scale; Pause grows it to 0.01.
      interactableMenu.transform.localScale = Vector3.zero;
    }
    
    input = GetComponent<PlayerInput>();
    rb = GetComponent<Rigidbody>();
    
    if (firstPersonCamera) {
      firstPerson = firstPersonCamera.transform;
    }
    if (thirdPersonCamera) {
      thirdPerson = thirdPersonCamera.transform;
    }
    
    Cursor.lockState = CursorLockMode.Locked;
    Cursor.visible = false;
    
    volume = FindObjectOfType<PostProcessVolume>();
    
    if (volume) {
      color = volume.profile.GetSetting<ColorGrading>();
    }

    wasOnThirdPersonBeforePausing = thirdPersonModeEnabled;

    if (playerDirection) {
      playerDirection.position = transform.position;
    }
    
    base.Awake();
  }

  public static event Action CameraModeChanged;

  public static event Action<Player> PlayerSpawned;
  
  public static event Action<Player> PlayerDied;
  
  public override void Start() {
    base.Start();
    
    UpdateCameraMode();

    // PauseHandler.Instance is assigned in its Awake, so it must exist before this Start runs.
    PauseHandler.Instance.PauseStatusChanged += PauseStatusChange;
    
    PlayerSpawned?.Invoke(this);
  }

  public void Paused() {
    // Stores the head angles at the moment the game pauses.
    limitAngles = Head.localEulerAngles;
  }

  public void AddXP(int x) {
    xp += x;
    PlayerUI.Instance.UpdateXP(xp);
  }

  private bool wasOnThirdPersonBeforePausing = false;
  /// <summary>
  /// When pausing in third person, it remembers that and switches to first person, where the menu
  /// raycast works. On the next status change it switches back.
  /// </summary>
  public void PauseStatusChange() {
    if (PauseHandler.Paused && thirdPersonModeEnabled) {
      wasOnThirdPersonBeforePausing = thirdPersonModeEnabled;
      ChangeCameraMode();
      return;
    }

    if (wasOnThirdPersonBeforePausing) {
      wasOnThirdPersonBeforePausing = false;
      ChangeCameraMode();
    }
  }
  
  private void OnDrawGizmos() {
    Gizmos.DrawWireSphere(transform.position, PICKUP_RADIUS);
  }

  private void HandlePause() {
    PauseHandler pauseHandler = PauseHandler.Instance;
    if (died) {
      return;
    }

    // Mirrors PauseHandler's one-second cooldown, so the body is not realigned when Pause or
    // Resume would reject the call anyway.
    if (Time.unscaledTime <= pauseHandler.LastAction + 1) {
      return;
    }

    if (!touchingGrass) {
      return;
    }
    
    // Aligns the body with the head, so the paused yaw clamp centers on the current view.
    body.localRotation = Head.localRotation;
    if (PauseHandler.Paused) {
      pauseHandler.Resume();
    } else {
      pauseHandler.Pause();
    }
  }

  [SerializeField]
  private Vector3 limitAngles;

  [SerializeField]
  private PostProcessVolume volume;
  private ColorGrading color;

  [SerializeField]
  private Stick stick;
  
  public Tweener currentCameraTween;
  public override void Update() {
    // I forgot what's causing it to leave, but this'll do 
    if (Instance == null) {
      Instance = this;
    }
    base.Update();

    if (healthBar) {
      healthBar.value = Health / MaxHealth;
    }

    if (damageIndicator) {
      // Overlay alpha is one minus the health bar value, so the red tint deepens as health drops.
      damageIndicator.color = new Color(1, 0, 0, 1 - (Health / MaxHealth));
    }

    if (died) {
      if (playerDirection) {
        playerDirection.position = transform.position;
      }
    }

    // While input is disabled, only the skip action is read, and it stops the tutorial director.
    if (inputDisabled) {
      if (input.actions["skip"].WasPressedThisFrame()) {
        SingleInstance<Tutorial>.Instance.director.Stop();
      }

      return;
    }

    if (input.actions["pause"].WasPressedThisFrame()) {
      HandlePause();
    }
    
    if (input.actions["debug.die"].WasPressedThisFrame()) {
      TakeDamage(MaxHealth, this);
    }
    
    if (input.actions["debug.respawn"].WasPressedThisFrame()) {
      Respawn();
    }
    
    // Camera switching, pickup, drop and chat are ignored while paused or dead.
    if (!PauseHandler.Paused && !died) {
      if (input.actions["changecameramode"].WasPressedThisFrame()) {
        ChangeCameraMode();
      }
      
      if (input.actions["pickup"].WasPressedThisFrame()) {
        PickUp();
      }
      
      if (input.actions["drop"].WasPressedThisFrame()) {
        Drop();
      }

      if (input.actions["chat"].WasPressedThisFrame()) {
        ChatHandler.Instance.UpdateChat();
      }
    }
    
    if (!thirdPersonModeEnabled) {
      if (PauseHandler.Paused || died) {
        // I'm lazy so instead of converting it to a coordinate system, I'm gonna do a raycast, deal w/ it
        Ray ray = new Ray(Head.position, Head.forward);
        Debug.DrawRay(ray.origin, ray.direction, Color.red, 1);
    
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, LayerMask.GetMask("UI"))) {
          Debug.DrawRay(ray.origin, hit.point, Color.blue, 1);
      
          Selectable selectable = hit.collider.gameObject.GetComponent<Selectable>();
          Button button = selectable?.GetComponent<Button>();
      
          // A hit object is selected only if it also has a Button, and the click action invokes
          // that button. A non-interactable hit clears the current selection.
          if (selectable != null && selectable.IsInteractable()) {
            if (button != null) {
              selectable.Select();
            }

            if (input.actions["click"].WasPressedThisFrame()) {
              button?.onClick.Invoke();
            }
          } else {
            EventSystem.current.SetSelectedGameObject(null);
          }
        }
      }  
      Vector2 lookInput = input.actions["look"].ReadValue<Vector2>();
      // Unscaled delta keeps looking responsive when timeScale is 0.
      rotation.x += lookInput.x * lookSpeed * Time.unscaledDeltaTime;
      rotation.y = Mathf.Clamp(rotation.y - lookInput.y * lookSpeed * Time.unscaledDeltaTime, -90f, 90f);
    
      if (PauseHandler.Paused || died) {
        // Force clamping, yes
        rotation.x = body.transform.localEulerAngles.y + Mathf.Clamp(Mathf.DeltaAngle(body.transform.localEulerAngles.y, rotation.x)
          , -LIMIT_ANGLE
          , LIMIT_ANGLE);
      }
    
      Head.localEulerAngles = new Vector3(rotation.y, rotation.x, 0f);

      if (!PauseHandler.Paused && !died) {
        // Limit where the torso can face
        if (Mathf.Abs(Head.localEulerAngles.y - body.localEulerAngles.y) > 20) {
          armFixLoc = Head.localRotation;
        }
      }
      
      // Slerp factor is 10 times unscaled delta: at 60 fps, each frame covers about a sixth of the
      // remaining angle.
      Vector3 angleFix = Quaternion.Slerp(body.localRotation, armFixLoc, 10 * Time.unscaledDeltaTime).eulerAngles;
      body.localEulerAngles = new Vector3(0, angleFix.y, 0);
    }

    // While paused or dead, movement, the ground check and jumping are skipped, so touchingGrass
    // keeps its last value.
    if (PauseHandler.Paused || died) {
      return;
    }
    
    Vector2 moveInput = input.actions["move"].ReadValue<Vector2>();
    Vector3 bodyMoveDir = new Vector3(moveInput.x, 0, moveInput.y).normalized;
    Vector3 fixedMoveDir = new Vector3(0, 0, 0);

    // Only movement is skipped while chat is shown; the ground check and jump below still run.
    if (!ChatHandler.Instance || !ChatHandler.Instance.ShowingChat) {
      if (thirdPersonModeEnabled && thirdPersonCamera) {
        if (bodyMoveDir.magnitude > 0) {
          // Input direction is taken relative to the third-person camera yaw. Example: camera yaw
          // 90 with input straight right gives atan2(1,0)=90, so the head and body face 180.
          float targetAngle = Mathf.Atan2(bodyMoveDir.x, bodyMoveDir.z) * Mathf.Rad2Deg + thirdPerson.eulerAngles.y;
          Head.rotation = Quaternion.Euler(0, targetAngle, 0);
          body.rotation = Quaternion.Euler(0, targetAngle, 0);

          fixedMoveDir = Quaternion.Euler(0f, thirdPerson.eulerAngles.y, 0f) * bodyMoveDir;
        }
      } else {
        // Otherwise movement is relative to the head yaw.
        fixedMoveDir = Quaternion.Euler(0f, thirdPersonModeEnabled && thirdPerson ?  thirdPerson.eulerAngles.y : Head.localEulerAngles.y, 0f) * bodyMoveDir;
      }

      if (fixedMoveDir.magnitude > 0) {
        lastDir = fixedMoveDir;
      }
      
      if (playerDirection) {
        // The marker eases toward one unit ahead of the player, using scaled delta time.
        playerDirection.position = Vector3.Lerp(playerDirection.position, transform.position + lastDir, 10 * Time.deltaTime);
      }
      
      // Position is moved directly on unscaled time rather than through the rigidbody.
      transform.position += fixedMoveDir * (moveSpeed * Time.unscaledDeltaTime);

      if (touchingGrass && moveInput.magnitude > 0) {
        // Bob phase grows per frame by input magnitude times speed, so bob speed depends on frame
        // rate. The vertical offset peaks at cameraMovementShakeMagnitude, 0.025 by default.
        cameraMovementShakeTime += moveInput.magnitude * cameraMovementShakeSpeed;
        firstPerson.localPosition = new Vector3(0, Mathf.Sin(cameraMovementShakeTime) * cameraMovementShakeMagnitude, 0);
      } else {
        cameraMovementShakeTime = 0;
        firstPerson.localPosition = Vector3.Lerp(firstPerson.localPosition, Vector3.zero, 10 * Time.unscaledDeltaTime);
      }
    }

    // Casts 0.25 units straight down from groundPos and ignores the FirstPersonIgnore and UI
    // layers.
    touchingGrass = Physics.Linecast(groundPos.position, groundPos.position - new Vector3(0, 0.25f, 0), ~LayerMask.GetMask("FirstPersonIgnore", "UI"));
    if (input.actions["jump"].WasPressedThisFrame() && touchingGrass) {
      // VelocityChange adds 5 units/s upward regardless of mass.
      rb.AddForce(new Vector3(0, 5, 0), ForceMode.VelocityChange);
    }
  }

  private void Drop() {
    Hand.Drop();
  }
  
  /// <summary>
  /// Picks the closest dropped Item inside PICKUP_RADIUS and skips zero-scale colliders. Items that
  /// grab are refused with a message while the hand already holds a child.
  /// </summary>
  private void PickUp() {
    Item i = null;
    float distance = Mathf.Infinity;

    foreach (var c in Physics.OverlapSphere(transform.position, PICKUP_RADIUS)) {
      if (c.transform.localScale == Vector3.zero) {
        continue;
      }
      
      if (c.TryGetComponent(out Item item) && item.isDropped) {
        float d = Vector3.Distance(transform.position, item.transform.position);
        if (d < distance) {
          i = item;
          distance = d;
        }
      }
    }

    if (i == null) {
      return;
    }
    
    if (i.ShouldGrab && Hand.transform.childCount > 0) {
      Instantiate(PrefabHolder.Instance.hitText).Text("Your inventory is full!", i.transform.position);
      return;
    }
    
    AudioSource.PlayOneShot(grabSound);
    
    i.PickUp(this);
  }

  private void ChangeCameraMode() {
    thirdPersonModeEnabled = !thirdPersonModeEnabled;
    UpdateCameraMode();
  }

  /// <summary>
  /// Applies thirdPersonModeEnabled. Without a third-person camera, the first-person camera stays
  /// MainCamera and current.
  /// </summary>
  private void UpdateCameraMode() {
    if (thirdPersonCamera) {
      thirdPersonCamera.gameObject.SetActive(thirdPersonModeEnabled);
    }

    firstPersonCamera.tag = thirdPersonModeEnabled && thirdPersonCamera ? "Untagged" : "MainCamera";
    if (thirdPersonCamera) {
      thirdPersonCamera.tag = thirdPersonModeEnabled ? "MainCamera" : "Untagged";
    }

    currentCamera = thirdPersonModeEnabled && thirdPersonCamera ? thirdPersonCamera : firstPersonCamera;
    
    PlayerUI.Instance.UpdateFromCameraMode();

    // The cursor is freed only when in third person and dead.
    Cursor.lockState = thirdPersonModeEnabled && died ? CursorLockMode.None : CursorLockMode.Locked;
    Cursor.visible = thirdPersonModeEnabled && died;

    CameraModeChanged?.Invoke();
  }

  public override void Died() {
    base.Died();
    // Bye, bye
    
    PlayerDied?.Invoke(this);
    
    // A soft resume closes the menu without the cooldown and without PauseHandler's time and
    // saturation tweens, which would clash with the death sequence below.
    PauseHandler.Instance.Resume(true);

    Hand.Drop();

    limitAngles = Head.transform.localEulerAngles;
    PlayerUI.Instance.ShowThem();
    
    // Three TimeHandler tweens start at delays of 0, 1 and 2 seconds, ending with timeScale
    // tweened to 0.
    TimeHandler.Instance.TweenTimeScale(0.1f, 0.1f);
    
    TimeHandler.Instance.TweenTimeScale(1f, 1f)
      .SetDelay(1f);
    
    TimeHandler.Instance.TweenTimeScale(0f, 1f)
      .SetDelay(2f);
    
    DOTween.To(x => {
      color.saturation.value = x;
    }, color.saturation.value, -100, 1f).SetUpdate(true);

    // Clearing constraints lets the explosion force topple the body.
    rb.constraints = RigidbodyConstraints.None;
    rb.AddExplosionForce(500, transform.position + new Vector3(0, -1, 0) + transform.forward, 500);

    if (thirdPersonModeEnabled) {
      // In third person, Cinemachine input is disabled and the cursor is freed.
      CinemachineInputProvider cip = FindObjectOfType<CinemachineInputProvider>();
      if (cip) {
        cip.enabled = false;
      }

      Cursor.lockState = CursorLockMode.None;
      Cursor.visible = true;
    }
  }

  public override void Damaged(float dm) {
    base.Damaged(dm);
    
    if (currentCameraTween != null) {
      currentCameraTween.Complete();
    }

    // Quarter-second rotation shake at strength 10 with vibrato 1, run on unscaled time.
    currentCameraTween = firstPersonCamera.DOShakeRotation(0.25f, 10f, 1, LIMIT_ANGLE, true)
      .SetUpdate(true);
  }

  public void Respawn() {
    Debug.Log("Respawning!");
    if (NetworkManager.Singleton) {
      NetworkManager.Singleton.Shutdown();
    }
    
    int i = SceneManager.GetActiveScene().buildIndex;
    SceneManager.LoadScene(0);
    SceneManager.UnloadSceneAsync(i);
    
    // Restores normal time, with fixedDeltaTime back at 0.02 for timeScale 1.
    Time.timeScale = 1;
    Time.fixedDeltaTime = Time.timeScale * 0.02f;
  }

  /// <summary>
  /// Toggled only through ChangeCameraMode, which then applies the change in UpdateCameraMode.
  /// </summary>
  public bool thirdPersonModeEnabled = false;
}
