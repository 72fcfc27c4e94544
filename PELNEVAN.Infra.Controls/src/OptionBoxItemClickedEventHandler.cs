namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// Raised by a ListControl when an option of its option box is clicked.
    /// </summary>
    public delegate void OptionBoxItemClickedEventHandler(ListControl list, OptionBoxItem item);
}
