namespace Assets.Scripts.Data
{
    // theme of a map; picks the effect group in ThemedLibrary
    public enum MapType
    {
        Desert
    }
}
