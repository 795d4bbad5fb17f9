/*
 * Base component for a world object that can lie loose with physics or be held by an Entity.
 * Holding is tracked only by holder: null means dropped, which makes the Rigidbody dynamic. PickUp
 * and Drop switch parent, kinematic state, layer and events together. A child text hologram
 * prompts pickup while the item is loose and near the camera, and a player-held item fires onUse
 * on click.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
///
/// Main component class for goods (items)
///
/// </summary>
public class Item : MonoBehaviour, INameable
{
    [SerializeField] public ItemObject item;

    public event System.Action onUse;
    public event System.Action onDrop;
    public event System.Action onPickUp;

    public Entity holder;
    private TextHologram textHologram;
    private Rigidbody rb;
    private Collider coll;
    private AudioSource source;
    [SerializeField] private Vector3 defaultRotation;
    public bool bot = false;
    [SerializeField] private bool keepStill;
    [SerializeField] private bool isCloseStatus = false;


    public AudioSource AudioSource => source;

    public Vector3 DefaultRotation => defaultRotation;


    [SerializeField] private bool shouldGrab;
    public bool ShouldGrab => shouldGrab;

    public string GetName()
    {
        return item?.Name ?? transform.name;
    }


    protected virtual void Awake()
    {

        if (!TryGetComponent(out rb))
            rb = gameObject.AddComponent<Rigidbody>();

        // Awake makes the body kinematic when keepStill is set or the item starts held. Later,
        // PickUp and Drop set this from isDropped alone.
        rb.isKinematic = keepStill || !isDropped;


        coll = GetComponentInChildren<Collider>();
        source = GetComponent<AudioSource>();
    }

    public bool isDropped => holder == null;

    protected virtual void Start()
    {
        textHologram = Instantiate(PrefabHolder.Instance.textHologramPrefab, transform);
        textHologram.subtitle.text = "Press F to pick up";
        textHologram.description.text = item?.Description;
    }


    protected virtual void Update()
    {
        if (!bot)
        {

            if (isDropped) return;

            if (!Player.Instance) return;
            if (Player.Instance.Input.actions["click"].WasPressedThisFrame())
            {
                onUse?.Invoke();
            }
        }
    }


    protected virtual void FixedUpdate()
    {
        if (!Player.Instance) return;

        var shouldShow = isDropped && !Player.Instance.died &&
                         Vector3.Distance(transform.position, Camera.main.transform.position) <
                         (Player.Instance.thirdPersonModeEnabled ? 15 : Player.Instance.PICKUP_RADIUS);


        // Visibility changes only on transitions, while the position refreshes every physics step.
        if (isCloseStatus != shouldShow)
        {
            isCloseStatus = shouldShow;
            textHologram.UpdateVisibility(shouldShow);
        }

        textHologram.UpdatePosition(shouldShow);
    }


    public virtual void HandAnimationEvent(string eventName)
    {
    }


    public void Drop(Transform newParent = null)
    {
        if (isDropped) return;

        onDrop?.Invoke();

        // This is read before holder is cleared, since the throw direction comes from the holder's
        // hand.
        var throwLocation = holder.Hand.transform ?? transform;

        var throwForce = (throwLocation.forward + throwLocation.transform.up) * 5;
        
        holder = null;

        transform.SetParent(newParent);


        // holder is now null, so the body turns dynamic and the collider is enabled.
        rb.isKinematic = !isDropped;
        coll.enabled = isDropped;
        TransformUtilities.SetLayer(transform);
        // Only a free drop is thrown: forward plus up, times 5, as an instant velocity change,
        // with a spin about the item's right axis.
        if (!newParent)
        {
            rb.AddForce(throwForce, ForceMode.VelocityChange);
            rb.AddTorque(transform.right * 5, ForceMode.VelocityChange);
        }
    }

    public bool PickUp(Entity newHolder, Transform hand = null)
    {
        // Items that aren't grabbed are collected instead: they show a +1 popup and move under the
        // inventory storage without setting holder, so they still count as dropped.
        if (!shouldGrab)
        {
            Instantiate(PrefabHolder.Instance.hitText).Text("+1 " + GetName(), transform.position, false);
            transform.SetParent(InventoryStorage.Instance.transform);
            return true;
        }

        if (newHolder == null) return false; // Canceling the case when NPC haven't grabbed anything
        holder = newHolder;
        // Only a Player holder gets click-driven use in Update.
        bot = holder is not Player;


        transform.SetParent(hand ?? newHolder.Hand?.transform);
        if (transform.parent)
        {

            transform.DOLocalMove(Vector3.zero, 0.25f);
            transform.DOLocalRotate(defaultRotation, 0.25f);
        }

        rb.isKinematic = !isDropped;
        TransformUtilities.SetLayer(transform, 7);
        onPickUp?.Invoke();
        return true;
    }
}
