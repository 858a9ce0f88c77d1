/// <summary>
/// In the order of FoundPlane's fashionPathArr; the casts of 5 and 6 stay unnamed.
/// </summary>
public enum FashionIndex
{
    HEAD,
    FACE,
    WING,
    WEAPON,
    HAIR,
}
