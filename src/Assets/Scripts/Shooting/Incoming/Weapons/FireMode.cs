/// <summary>
/// Firing pattern a weapon can use.
/// </summary>
public enum FireMode
{
    Semi,
    Auto,
    Burst
}
