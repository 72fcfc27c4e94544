using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRel.ChatClient
{
    /// <summary>
    /// Asks for a view of the given code request (its chat, or the job response).
    /// </summary>
    public delegate void ChatRequestEventHandler(CodeRequest cr);
}
