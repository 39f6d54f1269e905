namespace TormeRix.Config
{
    /// <summary>
    /// Category of an ItemStruct row in Config_Item.
    /// </summary>
    public enum ItemType
    {
        EQUIPMENT = 0
    }
}
