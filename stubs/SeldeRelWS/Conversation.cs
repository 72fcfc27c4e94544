// Replaces the SeldeRel web service: one conversation of the replacement's store.
using System;

namespace SeldeRelWS
{
	/// <summary>
	/// Talk between a code request's owner and one helper.
	/// </summary>
	internal class Conversation
	{
		public long Id;
		public long RequestId;
		public string Helper;
	}
}
