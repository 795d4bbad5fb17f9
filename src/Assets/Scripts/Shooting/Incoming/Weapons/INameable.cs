/// <summary>
/// Anything that reports a name as a string.
/// </summary>
internal interface INameable
{
    string GetName();
}
