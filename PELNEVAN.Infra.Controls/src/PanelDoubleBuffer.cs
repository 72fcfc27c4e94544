namespace System.Windows.Forms
{
    /// <summary>
    /// A Panel painted through a back buffer, so it does not flicker when redrawn.
    /// Declared in System.Windows.Forms because the designer code names it there.
    /// </summary>
    public class PanelDoubleBuffer : Panel
    {
        public PanelDoubleBuffer()
        {
            this.DoubleBuffered = true;
        }
    }
}
