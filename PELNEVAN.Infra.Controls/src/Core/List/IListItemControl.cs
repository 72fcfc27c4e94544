namespace PELNEVAN.Infra.Controls.Core.List
{
    /// <summary>
    /// Implemented by ListItemControl; nothing is called through it.
    /// </summary>
    public interface IListItemControl
    {
    }
}
