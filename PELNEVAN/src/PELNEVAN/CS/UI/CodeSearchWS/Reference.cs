//------------------------------------------------------------------------------
// Web-service proxy of the SeldeRel web service, in the shape "Add Web Reference"
// (wsdl.exe) generates: document/literal SOAP, namespace http://tempuri.org/.
//------------------------------------------------------------------------------
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace PELNEVAN.CS.UI.CodeSearchWS
{
    #region Proxy
    /// <summary>
    /// Client proxy of SeldeRelWS.asmx. Every method but CreateSession takes the session id first.
    /// </summary>
    [WebServiceBinding(Name = "SeldeRelWSSoap", Namespace = "http://tempuri.org/")]
    public partial class SeldeRelWS : SoapHttpClientProtocol
    {
        public event GetFavoritesCompletedEventHandler GetFavoritesCompleted;
        public event GetCodeRequestCompletedEventHandler GetCodeRequestCompleted;

        /// <summary>
        /// The URL is set by the caller (WSUtils takes it from SettingsHelper.WSUrl).
        /// </summary>
        public SeldeRelWS()
        {
        }

        /// <summary>
        /// The SOAP action, the wrapper element and the tempuri namespace must match the service's
        /// WSDL exactly. Wrapped puts the arguments inside one element named after the operation,
        /// and Literal serializes them as plain XML Schema without SOAP encoding. Every operation
        /// below uses the same settings.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CreateSession", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfLoginData CreateSession(string user, string pwd, EnvironmentInfo environmentInfo)
        {
            // Invoke finds this method by the name string, sends the array in parameter order and
            // blocks until the reply arrives. Index 0 of the reply holds the return value. Faults
            // come back as SoapException and transport failures as WebException, not as an
            // ErrorCode. The LoginData.SessionId returned here is what every other call takes
            // first.
            return (WSResultOfLoginData)this.Invoke("CreateSession", new object[] { user, pwd, environmentInfo })[0];
        }

        /// <summary>
        /// cr is a ref parameter, so the request carries the caller's object and the response
        /// carries a copy back.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CreateCodeRequest", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfString CreateCodeRequest(string sessionId, ref CodeRequest cr)
        {
            // The results array holds the return value at 0, followed by ref and out parameters in
            // declaration order, so the returned cr sits at index 1.
            object[] results = this.Invoke("CreateCodeRequest", new object[] { sessionId, cr });
            // The caller's variable is pointed at the deserialized copy, not updated in place, so
            // other references to the old object keep their old values. The reassignment happens
            // even when ErrorCode is nonzero, so check the result before relying on cr.
            cr = (CodeRequest)results[1];
            return (WSResultOfString)results[0];
        }

        /// <summary>
        /// codeGuid takes a code id such as CodeItemHeader.Id from a SeldeRel search. The reply's
        /// CodeData brings the text together with its references.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetCode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfCodeData GetCode(string sessionId, string codeGuid)
        {
            return (WSResultOfCodeData)this.Invoke("GetCode", new object[] { sessionId, codeGuid })[0];
        }

        /// <summary>
        /// Data holds the resulting UserFavorite, so a caller can show the new entry without
        /// reloading the favourites page.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/AddToFavorites", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfUserFavorite AddToFavorites(string sessionId, string codeGuid)
        {
            return (WSResultOfUserFavorite)this.Invoke("AddToFavorites", new object[] { sessionId, codeGuid })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetVersionInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfVersionInfo GetVersionInfo(string sessionId)
        {
            return (WSResultOfVersionInfo)this.Invoke("GetVersionInfo", new object[] { sessionId })[0];
        }

        /// <summary>
        /// lastItem is an item id marking the page boundary, with 0 meaning from the start as in
        /// NavigationInfo.LastItem, and forward chooses the direction. numItems is the page size
        /// asked for. HasMore and HasLess on the returned page tell whether another call in either
        /// direction can return items.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetFavorites", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfUserFavoritePagingData GetFavorites(string sessionId, int numItems, long lastItem, bool forward, string filter)
        {
            return (WSResultOfUserFavoritePagingData)this.Invoke("GetFavorites", new object[] { sessionId, numItems, lastItem, forward, filter })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/RemoveFavorites", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfBoolean RemoveFavorites(string sessionId, long[] ids)
        {
            return (WSResultOfBoolean)this.Invoke("RemoveFavorites", new object[] { sessionId, ids })[0];
        }

        /// <summary>
        /// categories are int ids, the same type as CodeCategory.Id and CodeItemHeader.Categories.
        /// Each returned header's Id can then be passed to GetCode to fetch the full code.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SeldeRel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfArrayOfCodeItemHeader SeldeRel(string sessionId, string filter, int[] categories)
        {
            return (WSResultOfArrayOfCodeItemHeader)this.Invoke("SeldeRel", new object[] { sessionId, filter, categories })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/CodeExists", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfBoolean CodeExists(string sessionId, string hash)
        {
            return (WSResultOfBoolean)this.Invoke("CodeExists", new object[] { sessionId, hash })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/RankCode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfBoolean RankCode(string sessionId, string codeId, float rank, string comment)
        {
            return (WSResultOfBoolean)this.Invoke("RankCode", new object[] { sessionId, codeId, rank, comment })[0];
        }

        /// <summary>
        /// BidJobData.DueDateType is Fixed unless set, because Fixed is the enum's zero value. Data
        /// comes back as a CodeRequest.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/BidJob", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfCodeRequest BidJob(string sessionId, BidJobData data)
        {
            return (WSResultOfCodeRequest)this.Invoke("BidJob", new object[] { sessionId, data })[0];
        }

        /// <summary>
        /// Data returns the new message id together with a conversation id, which is the long that
        /// GetMessages takes as conversationId.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/AddMessage", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfAddMessageResponse AddMessage(string sessionId, TGMessage message)
        {
            return (WSResultOfAddMessageResponse)this.Invoke("AddMessage", new object[] { sessionId, message })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SetMessagesFlags", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfBoolean SetMessagesFlags(string sessionId, MessageFlagsInfo[] data)
        {
            return (WSResultOfBoolean)this.Invoke("SetMessagesFlags", new object[] { sessionId, data })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetUnreadMessagesCount", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfArrayOfInt64 GetUnreadMessagesCount(string sessionId, bool delta)
        {
            return (WSResultOfArrayOfInt64)this.Invoke("GetUnreadMessagesCount", new object[] { sessionId, delta })[0];
        }

        /// <summary>
        /// navInfo wraps the same paging trio that GetFavorites takes as separate arguments. flags
        /// and source are [Flags] enums, so their values combine bitwise.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetMessages", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfMessagePagingData GetMessages(string sessionId, long conversationId, NavigationInfo navInfo, MessageFilterFlags flags, MessageSourceFlags source)
        {
            return (WSResultOfMessagePagingData)this.Invoke("GetMessages", new object[] { sessionId, conversationId, navInfo, flags, source })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetMessageBody", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfString GetMessageBody(string sessionId, long id)
        {
            return (WSResultOfString)this.Invoke("GetMessageBody", new object[] { sessionId, id })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetMessage", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfTGMessage GetMessage(string sessionId, long id, int bodyLength)
        {
            return (WSResultOfTGMessage)this.Invoke("GetMessage", new object[] { sessionId, id, bodyLength })[0];
        }

        /// <summary>
        /// Unlike the other operations, the result type here is UploadCodeResult rather than a
        /// WSResultOf class. refs travel as CodeReference name/version pairs.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/UploadCode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UploadCodeResult UploadCode(string sessionId, string name, string code, string labels, int[] categories, CodeReference[] refs)
        {
            return (UploadCodeResult)this.Invoke("UploadCode", new object[] { sessionId, name, code, labels, categories, refs })[0];
        }

        /// <summary>
        /// Data returns groups and categories in separate arrays. A tree is built by matching each
        /// CodeCategory.GroupId to a CodeCategoryGroup.Id.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetCategories", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfCodeCategories GetCategories(string sessionId)
        {
            return (WSResultOfCodeCategories)this.Invoke("GetCategories", new object[] { sessionId })[0];
        }

        /// <summary>
        /// Uses the same paging scheme as GetFavorites. CodeRequestNavigationControl passes its
        /// navigation boundary as lastItem and a null filter.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetCodeRequest", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public WSResultOfCodeRequestPagingData GetCodeRequest(string sessionId, int numItems, long lastItem, bool forward, string filter)
        {
            return (WSResultOfCodeRequestPagingData)this.Invoke("GetCodeRequest", new object[] { sessionId, numItems, lastItem, forward, filter })[0];
        }
    }
    #endregion

    #region Async completion
    /// <summary>
    /// Signature that GetFavoritesCompleted handlers must match.
    /// </summary>
    public delegate void GetFavoritesCompletedEventHandler(object sender, GetFavoritesCompletedEventArgs e);

    public partial class GetFavoritesCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Results array in Invoke's layout, with the return value at index 0.
        /// </summary>
        private object[] results;

        /// <summary>
        /// results is stored as given. exception, cancelled and userState go to
        /// AsyncCompletedEventArgs, which exposes them as Error, Cancelled and UserState.
        /// </summary>
        public GetFavoritesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public WSResultOfUserFavoritePagingData Result
        {
            // RaiseExceptionIfNecessary throws TargetInvocationException wrapping Error when the
            // call failed, and InvalidOperationException when it was cancelled. That way
            // results[0] is only read after a successful call.
            get { this.RaiseExceptionIfNecessary(); return (WSResultOfUserFavoritePagingData)this.results[0]; }
        }
    }

    /// <summary>
    /// Signature that GetCodeRequestCompleted handlers must match.
    /// </summary>
    public delegate void GetCodeRequestCompletedEventHandler(object sender, GetCodeRequestCompletedEventArgs e);

    public partial class GetCodeRequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        public GetCodeRequestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public WSResultOfCodeRequestPagingData Result
        {
            // Follows the same guard as GetFavoritesCompletedEventArgs.Result before casting index
            // 0.
            get { this.RaiseExceptionIfNecessary(); return (WSResultOfCodeRequestPagingData)this.results[0]; }
        }
    }

    #endregion

    #region Results
    /// <summary>
    /// ErrorCode: 0 ok, 1 refused, 2 session expired, 10 already accepted by this user.
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResult
    {
        /// <summary>
        /// Zero means success. Callers test ErrorCode == 0 before touching Data, as
        /// CodeRequestNavigationControl.LoadItems does.
        /// </summary>
        public int ErrorCode { get; set; }
        public string Message { get; set; }
    }

    /// <summary>Data = the new code id.</summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class UploadCodeResult : WSResult
    {
        /// <summary>
        /// A plain string, so a reply without the element reads as null.
        /// </summary>
        public string Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfLoginData : WSResult
    {
        /// <summary>
        /// Reference-typed Data is left null when the reply has no Data element, so check it as
        /// well as ErrorCode.
        /// </summary>
        public LoginData Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfCodeData : WSResult
    {
        public CodeData Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfUserFavorite : WSResult
    {
        public UserFavorite Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfVersionInfo : WSResult
    {
        public VersionInfo Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfBoolean : WSResult
    {
        /// <summary>
        /// A bool Data reads false both for a false answer and for a missing element, so only
        /// ErrorCode tells the two apart.
        /// </summary>
        public bool Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfArrayOfCodeItemHeader : WSResult
    {
        /// <summary>
        /// XmlSerializer leaves an absent array null, so an empty search can arrive as null rather
        /// than as a zero-length array.
        /// </summary>
        public CodeItemHeader[] Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfCodeRequest : WSResult
    {
        public CodeRequest Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfAddMessageResponse : WSResult
    {
        public AddMessageResponse Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfArrayOfInt64 : WSResult
    {
        public long[] Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfMessagePagingData : WSResult
    {
        public MessagePagingData Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfString : WSResult
    {
        public string Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfTGMessage : WSResult
    {
        public TGMessage Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfCodeCategories : WSResult
    {
        public CodeCategories Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfCodeRequestPagingData : WSResult
    {
        /// <summary>
        /// CodeRequestNavigationControl reads Items, HasMore and HasLess from here after a
        /// successful call.
        /// </summary>
        public CodeRequestPagingData Data { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class WSResultOfUserFavoritePagingData : WSResult
    {
        public UserFavoritePagingData Data { get; set; }
    }
    #endregion

    #region Data

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class EnvironmentInfo
    {
        /// <summary>
        /// Sent once with CreateSession. All three fields are strings, so versions go over the wire
        /// as text.
        /// </summary>
        public string AddInVersion { get; set; }
        public string HostVersion { get; set; }
        public string HostEdition { get; set; }
    }

    /// <summary>ProductVersion = the newest add-in version the server has.</summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class LoginData
    {
        /// <summary>
        /// The string passed first to every other operation; it is not the long SessionId of
        /// MessageSession or TGMessage.
        /// </summary>
        public string SessionId { get; set; }
        public string UserName { get; set; }
        public string ProductVersion { get; set; }
    }

    /// <summary>Id = the code guid.</summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeItemHeader
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Labels { get; set; }
        public string Author { get; set; }
        /// <summary>
        /// Category ids of the same int type that SeldeRel filters by.
        /// </summary>
        public int[] Categories { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Same name/version shape as the refs array UploadCode takes.
        /// </summary>
        public CodeReference[] References { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeReference
    {
        public string Name { get; set; }
        public string Version { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class UserFavorite
    {
        /// <summary>
        /// The favourite's own long key, separate from the string CodeId.
        /// </summary>
        public long Id { get; set; }
        public string CodeId { get; set; }
        public string Name { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class UserFavoritePagingData
    {
        public UserFavorite[] Items { get; set; }
        /// <summary>
        /// HasMore and HasLess are handed to navigationData.Loaded together with the items in the
        /// code-request view.
        /// </summary>
        public bool HasMore { get; set; }
        public bool HasLess { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeCategories
    {
        public CodeCategoryGroup[] CategoryGroups { get; set; }
        public CodeCategory[] Categories { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeCategoryGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeCategory
    {
        public int Id { get; set; }
        /// <summary>
        /// Matches a CodeCategoryGroup.Id from the same CodeCategories reply.
        /// </summary>
        public int GroupId { get; set; }
        public string Name { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeRequest
    {
        /// <summary>
        /// UpdateRequest compares this Id to find which shown request to replace.
        /// </summary>
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int[] Categories { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// A value type, so a missing element leaves DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// Each MessageSession groups the messages of one conversation under its long SessionId.
        /// </summary>
        public MessageSession[] Conversations { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CodeRequestPagingData
    {
        public CodeRequest[] Items { get; set; }
        public bool HasMore { get; set; }
        public bool HasLess { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class MessageSession
    {
        /// <summary>
        /// A long conversation id, not the string login session id that the proxy methods take.
        /// </summary>
        public long SessionId { get; set; }
        public TGMessage[] Items { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class TGMessage
    {
        public long Id { get; set; }
        /// <summary>
        /// Same long conversation id as MessageSession.SessionId.
        /// </summary>
        public long SessionId { get; set; }
        public long RequestId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string From { get; set; }
        public DateTime Date { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class MessagePagingData
    {
        public TGMessage[] Items { get; set; }
        public bool HasMore { get; set; }
        public bool HasLess { get; set; }
    }

    /// <summary>LastItem = id of the last item already held; 0 = from the start.</summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class NavigationInfo
    {
        /// <summary>
        /// Page size, paired with LastItem and Forward in the same way as the separate paging
        /// arguments of GetFavorites.
        /// </summary>
        public int NumItems { get; set; }
        public long LastItem { get; set; }
        public bool Forward { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class MessageFlagsInfo
    {
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class AddMessageResponse
    {
        public long MessageId { get; set; }
        /// <summary>
        /// ConversationId is the long that GetMessages takes as conversationId.
        /// </summary>
        public long ConversationId { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class BidJobData
    {
        public long RequestId { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Unset dates serialize as DateTime.MinValue, since DateTime cannot be null.
        /// </summary>
        public DateTime DueDate { get; set; }
        public DueDateType DueDateType { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class VersionInfo
    {
        public string Version { get; set; }
        public string SourceURL { get; set; }
        public VersionFileInfo[] Files { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class VersionFileInfo
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Hash { get; set; }
    }

    /// <summary>
    /// None = 0 applies no filter. Unread = 1 is the only bit, so a combined value can only be None
    /// or Unread.
    /// </summary>
    [Flags]
    [XmlType(Namespace = "http://tempuri.org/")]
    public enum MessageFilterFlags { None = 0, Unread = 1 }

    /// <summary>
    /// All = 3 = Received (1) | Sent (2). For example, HasFlag(All) on Received alone is false,
    /// because 1 &amp; 3 is 1, not 3.
    /// </summary>
    [Flags]
    [XmlType(Namespace = "http://tempuri.org/")]
    public enum MessageSourceFlags { None = 0, Received = 1, Sent = 2, All = 3 }

    /// <summary>
    /// Not [Flags]. Fixed is 0, so a BidJobData whose DueDateType was never set serializes as
    /// Fixed.
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public enum DueDateType { Fixed, Estimated }
    #endregion
}
