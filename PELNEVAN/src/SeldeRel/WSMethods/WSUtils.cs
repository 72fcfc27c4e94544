/*
 * Wraps a lazily created web-service proxy behind one lazily created shared instance and relays
 * its results and session events to UI code. Most public methods build an invoker for one service
 * call, subscribe it to session expiry, run Invoke and return its Result; a few return null first
 * when their input fails a check. CreateSession calls the proxy directly, stores the credentials
 * in Common.Inst.LoginInfo for ReCreateSession to replay, and raises SessionCreated on success.
 * GetFavoritesAsync runs its invoker on a new thread and reports through GetFavoritesCompleted. A
 * server URL change drops the proxy so the next WS access builds one with the new URL.
 */
using System;
using System.Collections.Generic;
using PELNEVAN.CS.UI;
using PELNEVAN.CS.UI.BL;
using PELNEVAN.CS.UI.CodeSearchWS;
using SeldeRel.WSMethods.Invokes;
using PELNEVAN.CS.UI.Settings;

namespace SeldeRel.WSMethods
{
	public class WSUtils
	{
		#region Events' definitions
		/// <summary>
		/// Backing delegate for SessionExpired, raised by OnSessionExpired when any invoker
		/// subscribed through RegisterSessionExpired reports an expired session.
		/// </summary>
		private EventHandler sessionExpired;
		public event EventHandler SessionExpired
		{
			// Lock-free subscribe: combine with the delegate last read, and store the result only
			// if the field still holds that delegate. If another thread changed the field in
			// between, CompareExchange returns the newer value and the loop retries with it, so
			// concurrent subscriptions are not lost.
			add
			{
				EventHandler save;
				EventHandler current = sessionExpired;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref sessionExpired, newEventHandler, save);
				}
				while (current != save);
			}
			// Same retry loop as add, using Delegate.Remove; removing a handler that is not
			// subscribed leaves the delegate unchanged.
			remove
			{
				EventHandler save;
				EventHandler current = sessionExpired;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref sessionExpired, newEventHandler, save);
				}
				while (current != save);
			}
		}


		/// <summary>
		/// Raised through ws_GetFavoritesCompleted, which is reached both from the proxy's own
		/// completion event and from getFavorites_InvokeCompleted after GetFavoritesAsync.
		/// </summary>
		private GetFavoritesCompletedEventHandler getFavoritesCompleted;
		public event GetFavoritesCompletedEventHandler GetFavoritesCompleted
		{
			add
			{
				GetFavoritesCompletedEventHandler save;
				GetFavoritesCompletedEventHandler current = getFavoritesCompleted;
				do
				{
					save = current;
					GetFavoritesCompletedEventHandler newEventHandler = (GetFavoritesCompletedEventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref getFavoritesCompleted, newEventHandler, save);
				}
				while (current != save);
			}
			remove
			{
				GetFavoritesCompletedEventHandler save;
				GetFavoritesCompletedEventHandler current = getFavoritesCompleted;
				do
				{
					save = current;
					GetFavoritesCompletedEventHandler newEventHandler = (GetFavoritesCompletedEventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref getFavoritesCompleted, newEventHandler, save);
				}
				while (current != save);
			}
		}

		/// <summary>
		/// Raised only by ws_GetCodeRequestCompleted, which relays the proxy's completion event
		/// with this object as sender.
		/// </summary>
		private GetCodeRequestCompletedEventHandler getCodeRequestCompleted;
		public event GetCodeRequestCompletedEventHandler GetCodeRequestCompleted
		{
			add
			{
				GetCodeRequestCompletedEventHandler save;
				GetCodeRequestCompletedEventHandler current = getCodeRequestCompleted;
				do
				{
					save = current;
					GetCodeRequestCompletedEventHandler newEventHandler = (GetCodeRequestCompletedEventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref getCodeRequestCompleted, newEventHandler, save);
				}
				while (current != save);
			}
			remove
			{
				GetCodeRequestCompletedEventHandler save;
				GetCodeRequestCompletedEventHandler current = getCodeRequestCompleted;
				do
				{
					save = current;
					GetCodeRequestCompletedEventHandler newEventHandler = (GetCodeRequestCompletedEventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref getCodeRequestCompleted, newEventHandler, save);
				}
				while (current != save);
			}
		}
		
		/// <summary>
		/// Raised by OnSessionCreated after CreateSession has stored a successful login.
		/// </summary>
		private EventHandler sessionCreated;
		public event EventHandler SessionCreated
		{
			add
			{
				EventHandler save;
				EventHandler current = sessionCreated;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref sessionCreated, newEventHandler, save);
				}
				while (current != save);
			}
			remove
			{
				EventHandler save;
				EventHandler current = sessionCreated;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref sessionCreated, newEventHandler, save);
				}
				while (current != save);
			}
		}

		private EventHandler favoriteAdded;
		public event EventHandler FavoriteAdded
		{
			add
			{
				EventHandler save;
				EventHandler current = favoriteAdded;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref favoriteAdded, newEventHandler, save);
				}
				while (current != save);
			}
			remove
			{
				EventHandler save;
				EventHandler current = favoriteAdded;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref favoriteAdded, newEventHandler, save);
				}
				while (current != save);
			}
		}
		private EventHandler favoriteRemoved;
		public event EventHandler FavoriteRemoved
		{
			add
			{
				EventHandler save;
				EventHandler current = favoriteRemoved;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Combine(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref favoriteRemoved, newEventHandler, save);
				}
				while (current != save);
			}
			remove
			{
				EventHandler save;
				EventHandler current = favoriteRemoved;
				do
				{
					save = current;
					EventHandler newEventHandler = (EventHandler)Delegate.Remove(save, value);
					current = System.Threading.Interlocked.CompareExchange(ref favoriteRemoved, newEventHandler, save);
				}
				while (current != save);
			}
		}

		#endregion

		#region constructors
		private static WSUtils inst = null;
		private static object instLocker = new object();
		public static WSUtils Inst
		{ 
			get
			{
				// Double-checked locking: the outer check avoids taking the lock once the instance
				// exists, and the inner check stops two threads that both passed the outer check
				// from each constructing an instance.
				if (inst == null)
				{
					lock (instLocker)
					{
						if (inst == null)
						{
							inst = new WSUtils();
						}
					}
				}
				return inst;
			}
		}
		/// <summary>
		/// default ctor
		/// </summary>
		private WSUtils()
		{
			// Because the instance is shared, this subscription is made only once and lasts for
			// the life of the process.
			SettingsHelper.ServerUrlChanged += new ServerUrlChangedEventHandler(SettingsHelper_ServerUrlChanged);
		}

		/// <summary>
		/// Unhooks the old proxy so its late completions no longer reach this object's events, then
		/// clears the field so the next WS access builds a proxy with the new SettingsHelper.WSUrl.
		/// </summary>
		private void SettingsHelper_ServerUrlChanged(string serverUrl)
		{
			RegisterWSEvents(ws, false);
			ws = null;
		}
		#endregion

		/// <summary>
		/// reg true subscribes and false unsubscribes. Unsubscribing with a new delegate instance
		/// works because delegates compare equal by target and method. A null proxy, for example
		/// when the URL changes before any call, does nothing.
		/// </summary>
		private void RegisterWSEvents(SeldeRelWS ws, bool reg)
		{
			if (ws != null)
			{
				if (reg)
				{
					ws.GetFavoritesCompleted += new GetFavoritesCompletedEventHandler(ws_GetFavoritesCompleted);
					ws.GetCodeRequestCompleted += new GetCodeRequestCompletedEventHandler(ws_GetCodeRequestCompleted);
				}
				else
				{
					ws.GetFavoritesCompleted -= new GetFavoritesCompletedEventHandler(ws_GetFavoritesCompleted);
					ws.GetCodeRequestCompleted -= new GetCodeRequestCompletedEventHandler(ws_GetCodeRequestCompleted);
				}
			}
		}

		private SeldeRelWS ws;
		internal SeldeRelWS WS
		{
			get
			{
				// The proxy's events are hooked before first use, and its Url is overwritten only
				// when a configured URL exists; otherwise the proxy keeps its default.
				if (ws == null)
				{
					ws = new SeldeRelWS();
					RegisterWSEvents(ws, true);
					if (SettingsHelper.WSUrl != null)
					{
						ws.Url = SettingsHelper.WSUrl;
					}
				}
				return ws;
			}
		}

		private void ws_GetCodeRequestCompleted(object sender, GetCodeRequestCompletedEventArgs e)
		{
			if (getCodeRequestCompleted != null)
				getCodeRequestCompleted(this, e);
		}


		/// <summary>
		/// Copying the field to a local means a concurrent unsubscribe between the null check and
		/// the call cannot leave a null delegate to invoke.
		/// </summary>
		private void ws_GetFavoritesCompleted(object sender, GetFavoritesCompletedEventArgs e)
		{
			GetFavoritesCompletedEventHandler handler = getFavoritesCompleted;
			if (handler != null)
				handler(this, e);
		}


		/// <summary>
		/// 创建session
		/// </summary>
		/// <param name="user">用户名</param>
		/// <param name="pwd">密码</param>
		public WSResultOfLoginData CreateSession(string user, string pwd)
		{
			// Inst is this same shared object, so the call goes through the lazily created proxy.
			WSResultOfLoginData data = Inst.WS.CreateSession(user, pwd, Common.Inst.EnvironmentInfo);
			// A login counts as successful only when the error code is 0, data is present, and the
			// session id is neither empty nor the text of Guid.Empty.
			if (data != null
				&& data.ErrorCode == 0
				&& data.Data != null
				&& !string.IsNullOrEmpty(data.Data.SessionId)
				&& data.Data.SessionId != Guid.Empty.ToString())
			{
				// On success, LoginInfo is created if absent and updated with the user and
				// password that ReCreateSession later replays. On failure, the result is returned
				// unchanged, LoginInfo is left as it was and no event is raised.
				if (Common.Inst.LoginInfo == null) Common.Inst.LoginInfo = new PELNEVAN.CS.UI.BL.LoginInfo();
				Common.Inst.LoginInfo.LoginData = data.Data;
				Common.Inst.LoginInfo.UserName = user;
				Common.Inst.LoginInfo.Pwd = pwd;
				OnSessionCreated();
			}
			return data;
		}

		/// <summary>
		/// 创建session
		/// </summary>
		internal bool ReCreateSession()
		{
			WSResultOfLoginData loginResult;

			// Without stored credentials it returns false and never contacts the service.
			if (Common.Inst.LoginInfo == null
				|| Common.Inst.LoginInfo.UserName == null
				|| Common.Inst.LoginInfo.Pwd == null)
			{
				return false;
			}
			else
			{
				// CreateSession already refreshes LoginInfo and raises SessionCreated on success;
				// this method repeats the same success test only to turn the result into a bool.
				loginResult = CreateSession(Common.Inst.LoginInfo.UserName, Common.Inst.LoginInfo.Pwd);
				if (loginResult != null
					&& loginResult.ErrorCode == 0
					&& loginResult.Data != null
					&& !string.IsNullOrEmpty(loginResult.Data.SessionId)
					&& loginResult.Data.SessionId != Guid.Empty.ToString())
				{
					return true;
				}
				else
					return false;
			}
		}

		private void OnSessionCreated()
		{
			EventHandler handler = sessionCreated;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// 从远端WS获得 代码数据
		/// </summary>
		/// <param name="codeGuid">代码id</param>
		public WSResultOfCodeData GetCode(string codeGuid)
		{
			GetCodeInvoker invoker = new GetCodeInvoker(codeGuid);
			// The invoker is subscribed before Invoke so that an expiry it reports during the call
			// reaches SessionExpired; Result is read as soon as Invoke returns.
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}
		/// <summary>
		/// 从远端WS 添加到收藏夹
		/// </summary>
		/// <param name="codeGuid">代码id</param>
		/// <returns>返回收藏对象</returns>
		public WSResultOfUserFavorite AddToFavorites(string codeGuid)
		{
			AddToFavoritesInvoker invoker = new AddToFavoritesInvoker(codeGuid);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		public WSResultOfVersionInfo GetVersionInfo()
		{
			GetVersionInfoInvoker invoker = new GetVersionInfoInvoker();
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 从远端WS获得 收藏代码列表
		/// </summary>
		/// <param name="numItems">取多少数据</param>
		/// <param name="lastItem">开始id</param>
		/// <param name="forward">查询方向</param>
		/// <param name="filter">过滤字符串（代码名,Label,代码ID,codeFile) </param>
		public void GetFavoritesAsync(int numItems, long lastItem, bool forward, string filter)
		{
			// The invoker runs on a new thread, so this method returns at once with no result; the
			// outcome arrives through InvokeCompleted, which is handled by
			// getFavorites_InvokeCompleted.
			GetFavoritesInvoker getFavorites = new GetFavoritesInvoker(numItems, lastItem, forward, filter);
			RegisterSessionExpired(getFavorites);
			getFavorites.InvokeCompleted += new EventHandler(getFavorites_InvokeCompleted);
			System.Threading.Thread t = new System.Threading.Thread(getFavorites.Invoke);
			t.Start();
		}

		/// <summary>
		/// 从Favorite移除记录
		/// </summary>
		public WSResultOfBoolean RemoveFavorites(long[] ids)
		{
			// A null or empty id array returns null without a service call; callers must handle a
			// null result.
			if (ids != null && ids.Length > 0)
			{
				RemoveFavoriteInvoker rf = new RemoveFavoriteInvoker(ids);
				RegisterSessionExpired(rf);
				rf.Invoke();
				return rf.Result;
			}
			else
				return null;
		}

		private void getFavorites_InvokeCompleted(object sender, EventArgs e)
		{
			// The invoker's result is wrapped in GetFavoritesCompletedEventArgs with no error, not
			// cancelled and no user state, so subscribers handle this path the same way as the
			// proxy's own event. A null Result raises nothing, so subscribers get no notice of
			// that outcome.
			if (sender != null && sender is GetFavoritesInvoker)
			{
				GetFavoritesInvoker getFavorites = sender as GetFavoritesInvoker;
				if (getFavorites.Result != null)
				{
					ws_GetFavoritesCompleted(this, new GetFavoritesCompletedEventArgs(new object[] { getFavorites.Result }, null, false, null));
				}
				else
				{
				}
			}
		}

		/// <summary>
		/// 搜索代码
		/// </summary>
		/// <param name="filter">搜索字符串</param>
		/// <param name="categories">搜索目标 对应</param>
		/// <returns>返回搜索结果</returns>
		public WSResultOfArrayOfCodeItemHeader SeldeRel(string filter, int[] categories)
		{
			SeldeRelInvoker invoker = new SeldeRelInvoker(filter, categories);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 服务器端检查代码是否存在
		/// </summary>
		/// <param name="hash">源代码hash</param>
		public bool CodeExists(string hash)
		{
			CodeExistsInvoker invoker = new CodeExistsInvoker(hash);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			WSResultOfBoolean res = invoker.Result;
			// Returns false only when the server answered with error code 0 and Data false. A null
			// result, a nonzero error code, or Data true all return true; for example, error code
			// 5 yields true.
			if (res != null && res.ErrorCode == 0 && !res.Data)
			{
				return res.Data;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 给代码打分
		/// </summary>
		public WSResultOfBoolean RankCode(string codeId, float rank, string comment)
		{
			// The id must be non-empty and the rank above zero; a rank of 0 or below returns null
			// without a service call.
			if (!string.IsNullOrEmpty(codeId) && rank > 0.0)
			{
				RankCodeInvoker invoker = new RankCodeInvoker(codeId, rank, comment);
				RegisterSessionExpired(invoker);
				invoker.Invoke();
				return invoker.Result;
			}
			else
				return null;
		}
		/// <summary>
		/// 代码Job请求处理(Request/Accept) []
		/// </summary>
		/// <param name="data">Request/Accept</param>
		public WSResultOfCodeRequest BidJob(BidJobData data)
		{
			// Only a request id above zero is sent; otherwise the result is null.
			if (data != null && data.RequestId > 0)
			{
				BidJobInvoker invoker = new BidJobInvoker(data);
				RegisterSessionExpired(invoker);
				invoker.Invoke();
				return invoker.Result;
			}
			else
				return null;
		}

		/// <summary>
		/// 邮件处理 []
		/// </summary>
		public WSResultOfAddMessageResponse AddMessage(TGMessage message)
		{
			// Like BidJob, a message with no positive request id returns null without a service
			// call.
			if (message != null && message.RequestId > 0)
			{
				AddMessageInvoker invoker = new AddMessageInvoker(message);
				RegisterSessionExpired(invoker);
				invoker.Invoke();
				return invoker.Result;
			}
			else
				return null;
		}
		/// <summary>
		/// 设置Job，消息的状态标志 []
		/// </summary>
		public WSResultOfBoolean SetMessagesFlags(MessageFlagsInfo[] data)
		{
			if (data != null && data.Length > 0)
			{
				SetMessagesFlagsInvoker invoker = new SetMessagesFlagsInvoker(data);
				RegisterSessionExpired(invoker);
				invoker.Invoke();
				return invoker.Result;
			}
			else
				return null;
		}

		/// <summary>
		/// 取每个job的未读信件数量 []
		/// </summary>
		/// <param name="delta">true:上次取的基础上的增量, false基于user profile里的值的绝对值</param>
		public WSResultOfArrayOfInt64 GetUnreadMessagesCount(bool delta)
		{
			// The delta flag is passed unchanged to the invoker.
			GetUnreadMessagesCountInvoker invoker = new GetUnreadMessagesCountInvoker(delta);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// Job Messages view
		/// </summary>
		/// <param name="navInfo">Job Messages view</param>
		public WSResultOfMessagePagingData GetMessages(NavigationInfo navInfo, long conversationid, MessageFilterFlags flags, MessageSourceFlags source)
		{
			// The invoker takes conversationid before navInfo, which is the reverse of this
			// method's parameter order.
			GetMessagesInvoker invoker = new GetMessagesInvoker(conversationid, navInfo, flags, source);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 取message的body 用来覆盖GetMessage返回的TGMessage的body空值
		/// </summary>
		public WSResultOfString GetConversationMessage(long id)
		{
			// This overload fetches only the body text; the two-argument overload fetches the
			// whole message with a body length limit.
			GetMessageBodyInvoker invoker = new GetMessageBodyInvoker(id);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 取单个的message
		/// </summary>
		public WSResultOfTGMessage GetConversationMessage(long id, int bodyLength)
		{
			GetMessageInvoker invoker = new GetMessageInvoker(id, bodyLength);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 客户端发出Code Request
		/// </summary>
		/// <param name="cr">CodeRequest 对象</param>
		/// <returns>Job id。client才知道如何识别各个iob</returns>
		public WSResultOfString CreateCodeRequest(ref CodeRequest cr)
		{
			// Because cr is passed by ref to the constructor, only reassignments made inside that
			// constructor reach the caller's variable.
			CreateCodeRequestInvoker invoker = new CreateCodeRequestInvoker(ref cr);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 上传代码
		/// </summary>
		/// <param name="name">代码名</param>
		/// <param name="code">代码</param>
		/// <param name="labels">Label数组，以空白分割单词</param>
		/// <param name="categories">取值通过InvokeGetCategories返回过来的。这是对象的数组，要把数组中的每一个对象的ID放入这个int数组</param>
		/// <param name="refs"> 参考代码或者文件数组，该数组中的每一个对象，将和名字，文件大小，MD5，和文件内容一起传给SERVER。没有的话可以指定null。</param>
		public UploadCodeResult UploadCode(string name, string code, string labels, int[] categories, CodeReference[] refs)
		{
			UploadCodeInvoker invoker = new UploadCodeInvoker(name, code, labels, categories, refs);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 取分类
		/// </summary>
		public WSResultOfCodeCategories GetCategories()
		{
			GetCategoriesInvoker invoker = new GetCategoriesInvoker();
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// 取CodeRequest列表
		/// </summary>
		/// <param name="numItems">取多少数据</param>
		/// <param name="lastItem">开始id</param>
		/// <param name="forward">方向</param>
		/// <param name="filter">过滤</param>
		public WSResultOfCodeRequestPagingData GetCodeRequest(int numItems, long lastItem, bool forward, string filter)
		{
			GetCodeRequestInvoker invoker = new GetCodeRequestInvoker(numItems, lastItem, forward, filter);
			RegisterSessionExpired(invoker);
			invoker.Invoke();
			return invoker.Result;
		}

		/// <summary>
		/// A null invoker is ignored. Each invoker gets its own handler, and the subscription lives
		/// on the invoker, so this object keeps no reference to it.
		/// </summary>
		private void RegisterSessionExpired(IWSinvoker i)
		{
			if (i != null)
			{
				i.SessionExpired += new EventHandler(i_SessionExpired);
			}
		}

		private void i_SessionExpired(object sender, EventArgs e)
		{
			OnSessionExpired();
		}

		/// <summary>
		/// Virtual so that a derived type can change how expiry is reported; the local copy guards
		/// against a concurrent unsubscribe, as in ws_GetFavoritesCompleted.
		/// </summary>
		protected virtual void OnSessionExpired()
		{
			EventHandler handler = sessionExpired;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
