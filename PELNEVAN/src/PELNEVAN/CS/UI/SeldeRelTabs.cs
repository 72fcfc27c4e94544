namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Tabs that SeldeRelCtrl.ShowTab can select.
    /// </summary>
    public enum SeldeRelTabs
    {
        Search,
        Upload,
        Chat
    }
}
