namespace PELNEVAN.Infra.VS.AddinUtils.Menus
{
    /// <summary>
    /// Generic interface to install/remove custom commands that need to add themselves to a menu.
    /// </summary>
    public interface IMenuInstaller
    {
        /// <summary>
        /// Install and Remove should be paired so no command stays on a menu.
        /// </summary>
        void Install();
        void Remove();
    }

}
