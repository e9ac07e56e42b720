using System;

namespace IepdBrowser
{
	/// <summary>
	/// One lookup value of an enumeration with its documentation.
	/// </summary>
	public class EnumFacet
	{
		public string Value { get; protected set; }
		public string Documentation { get; protected set; }

		/// <summary>
		/// Value fills the first lookup column and Documentation the second.
		/// </summary>
		public EnumFacet(string value, string documentation)
		{
			Value = value;
			Documentation = documentation;
		}
	}
}
