using System;

namespace SeldeRel.ChatClient
{
    /// <summary>
    /// A message the user sends in a conversation; the handler reports whether the server took it.
    /// </summary>
    public class ConversationMessageEventArgs : EventArgs
    {
        #region Properties
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool SentToServer { get; set; }
        public long MessageId { get; set; }
        public long ConversationId { get; set; }
        #endregion
    }
}
