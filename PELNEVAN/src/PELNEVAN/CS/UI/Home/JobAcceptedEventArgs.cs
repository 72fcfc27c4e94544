using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI.Home
{
    /// <summary>
    /// The help offered for a code request (the bid), and after the server took it, the updated
    /// request.
    /// </summary>
    public class JobAcceptedEventArgs : EventArgs
    {
        #region Properties
        public long RequestId { get; set; }
        public string Comment { get; set; }
        public DateTime DueDate { get; set; }
        public DueDateType DueDateType { get; set; }
        /// <summary>
        /// The request as the server returned it after the bid
        /// </summary>
        public CodeRequest Result { get; set; }
        public bool Aceepted { get; set; }
        #endregion
    }
}
