/*
 * Awards 50 XP and shows a notification when the rock dies, then destroys it; damage is handled by
 * the base class.
 */
using UnityEngine;

public class Rock : Entity
{
    

    public override void Damaged(float dm)
    {

        base.Damaged(dm);
    }

    public override void Died()
    {
        base.Died();
        Player.Instance.AddXP(50);
        PlayerUI.Instance.SpawnNotification("+50 XP", "picaste una piedra");
        Destroy(gameObject);
    }
}
