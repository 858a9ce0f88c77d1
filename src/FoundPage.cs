/// <summary>
/// The two pages of FoundPlane.
/// </summary>
public enum FoundPage
{
    SELECT,
    CREATE,
}
