/// <summary>
/// A weapon acts on a target entity.
/// </summary>
internal interface IWeapon
{
    void Attack(Entity entity);
}
