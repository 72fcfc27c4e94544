using System;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Filled in by AddingCodeRequest subscribers before code is added.
    /// </summary>
    public class AddCodeEventArgs : EventArgs
    {
        private bool textSelected = false;

        /// <summary>
        /// True when an editor with a selection can take the code.
        /// </summary>
        public bool TextSelected
        {
            get { return textSelected; }
            set { textSelected = value; }
        }
    }
}
