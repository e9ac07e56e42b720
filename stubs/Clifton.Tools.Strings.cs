// Stand-in for the author's Clifton.Tools.Strings library, which no registry serves:
// only the two string extension methods that Iepd calls.
namespace Clifton.Tools.Strings
{
	public static class StringHelpers
	{
		/// <summary>The text after the last c, or the whole string when it has no c.</summary>
		public static string RightOfRightmostOf(this string src, char c)
		{
			return src.Substring(src.LastIndexOf(c) + 1);
		}

		/// <summary>The text before the last c, or "" when it has no c.</summary>
		public static string LeftOfRightmostOf(this string src, char c)
		{
			int idx = src.LastIndexOf(c);
			return idx == -1 ? "" : src.Substring(0, idx);
		}
	}
}
