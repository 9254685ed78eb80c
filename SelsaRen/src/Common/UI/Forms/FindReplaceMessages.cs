/*
 * Holds fixed English strings for find-and-replace messages; ReplacedCount begins with a space so
 * it can follow a number.
 */
using System.Resources;

namespace SelsaRen.Common.UI.Forms
{
	public class FindReplaceMessages
	{
		public const string ErrorCaption = "Find/Replace Error";
		public const string TextNotFound = "The specified text was not found.";
		public const string StartingPointReached = "Find reached the starting point of the search.";
		public const string ReplacedCount = " occurrence(s) replaced.";
	}
}
