namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// Kind of items a ListControl shows.
    /// </summary>
    public enum ItemTypes
    {
        Simple
    }
}
