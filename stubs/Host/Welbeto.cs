// Stand-in for the host application's framework (Welbeto.* namespaces): a plain replacement holding
// only the members that the add-in and the host's part in example/ call. The host can't be had here.
using System;
using System.Collections;
using Sherpa.SherpaBSTier;

namespace Welbeto.SherpaTypes
{
	/// <summary>
	/// What the host asks an add-in's manager for.
	/// </summary>
	public interface IAddInMgr
	{
		BSTier GetBSTier(BSTierInfo bsTierInfo);
		ArrayList GetDataTypeList();
	}

	public class BSTierInfo
	{
		public string DataTypeName { get; set; }
		public string AddInName { get; set; }
	}
}

namespace Welbeto.SherpaExceptions
{
	public class AddInException : Exception
	{
		public AddInException(string message) : base(message) { }
	}
}

namespace Welbeto.WelbetoExceptions
{
	public class WelbetoException : Exception
	{
		public WelbetoException(string message) : base(message) { }
	}
}
