/// <summary>
/// Three ad kinds, valued 0 to 2 in the order listed.
/// </summary>
public enum AdType
{
    AD_TYPE_BANNER,
    AD_TYPE_SP,
    AD_TYPE_CP
}
