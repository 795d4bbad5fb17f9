/// <summary>
/// What an NPC is doing at the moment.
/// </summary>
internal enum NPCAction
{
    None,
    Walking,
    Attacking
}
