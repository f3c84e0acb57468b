namespace Assets.Scripts.Data
{
    /// <summary>
    /// Theme of a map; picks the effect group in ThemedLibrary.
    /// </summary>
    public enum MapType
    {
        Desert
    }
}
