namespace PELNEVAN.Infra.Controls
{
    /// <summary>
    /// One option shown in a ListControl's option box: its text and a caller's tag.
    /// </summary>
    public class OptionBoxItem
    {
        #region Constructor

        public OptionBoxItem(string text, object tag)
        {
            this.Text = text;
            this.Tag = tag;
        }

        #endregion

        #region Properties

        public string Text { get; set; }

        public object Tag { get; set; }

        #endregion
    }
}
