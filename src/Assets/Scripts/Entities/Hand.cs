/*
 * Sits on a hand under an Entity, relays the hand's animation events to that Entity, and drops
 * whatever Item is the hand's first child with a throw sound.
 */
using UnityEngine;

public class Hand : MonoBehaviour {
    
    private Entity entity;

    private Animator animator;
    public Animator Animator => animator;

    private void Awake() {
        entity = GetComponentInParent<Entity>();
        animator = GetComponent<Animator>();
    }

    public void OnAnimationEvent(string eventName) {
        entity.HandAnimationEvent(eventName);
    }

    public void Drop() {
        if(transform.childCount <= 0) return;
        if(!transform.GetChild(0).TryGetComponent<Item>(out Item item)) return;
        entity?.AudioSource?.PlayOneShot(PrefabHolder.Instance.throwSound);
        item.Drop();
    }
}
