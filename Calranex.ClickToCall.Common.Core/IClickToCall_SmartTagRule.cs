/*
 * Regular expression patterns for finding phone numbers in text; each must begin at the start or
 * after whitespace, and most allow a leading plus.
 */
namespace Calranex.ClickToCall.Common.Core
{
	public abstract class IClickToCall_SmartTagRule
	{
		public const string RULE1 = @"(^|\s)(\+)?((1)(\s))?(\d{10})";
		public const string RULE2 = @"(^|\s)(\+)?((\d{1,3})(\s))?(\(\d{3}\))?(\s)?((\d{3})(\s|-|\.))?(\d{3})(\s|-|\.)?(\d{4})";
		public const string RULE3 = @"(^|\s)(\d{2})(\s|-|\.)?(\d{2})(\s|-|\.)?(\d{2})(\s|-|\.)?(\d{2})(\s|-|\.)?(\d{2})?";
		public const string RULE4 = @"(^|\s)(\+\d{1,4}\s)?(\(\d{1,4}\))?(\s)?((\d{1,4})(\s|-|\.))?(\d{2,4})(\s|-|\.)(\d{1,8})";
	}
}
