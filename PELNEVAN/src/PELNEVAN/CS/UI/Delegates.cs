using System;
using System.Collections.Generic;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace PELNEVAN.CS.UI
{
    /// <summary>
    /// Code to insert into the editor, with its references as name/version pairs.
    /// </summary>
    public delegate void OnCodeSelectedEventHandler(string code, List<KeyValuePair<string, string>> refs);

    /// <summary>
    /// Asks the host whether an editor can take code (AddCodeEventArgs.TextSelected).
    /// </summary>
    public delegate void AddingCodeEventHandler(object sender, AddCodeEventArgs e);

    /// <summary>
    /// The server has a newer add-in version than the running one.
    /// </summary>
    public delegate void NewProductVersionEventHandler(string version);

    /// <summary>
    /// A search result was added to the user's favourites.
    /// </summary>
    public delegate void NewFavoriteItemEventHandler(object sender, UserFavorite favorite);

    /// <summary>
    /// A favourite was removed.
    /// </summary>
    public delegate void FavoriteEventhandler(UserFavorite favorite);

    /// <summary>
    /// The user asked to add the code with this id.
    /// </summary>
    public delegate void AddCodehEventHandler(string codeGuid);
}
