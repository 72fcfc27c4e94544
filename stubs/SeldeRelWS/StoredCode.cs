// Replaces the SeldeRel web service: one shared code of the replacement's store.
using System;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRelWS
{
	/// <summary>
	/// A shared code: its search header, its data and the MD5 of its text.
	/// </summary>
	internal class StoredCode
	{
		public CodeItemHeader Header;
		public CodeData Data;
		public string Hash;
	}
}
