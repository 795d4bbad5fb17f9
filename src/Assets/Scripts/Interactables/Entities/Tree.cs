/*
 * On death, awards the player 100 XP with a notification, then tips the tree 90 degrees over one
 * second and destroys it.
 */
using DG.Tweening;

public class Tree : Entity
{
    public override void Died()
    {
        base.Died();

        Player.Instance.AddXP(100);
        PlayerUI.Instance.SpawnNotification("+100 XP", "talaste un árbol");

        transform.DOLocalRotate(new(x: 0, y: 0, z: 90), duration: 1).
            OnComplete(() => Destroy(gameObject));
    }
}
