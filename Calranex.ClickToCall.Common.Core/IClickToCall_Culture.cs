/*
 * Culture codes as string constants, mostly two-letter language codes, with separate codes for
 * simplified and traditional Chinese.
 */
namespace Calranex.ClickToCall.Common.Core
{
	public abstract class IClickToCall_Culture
	{
		/// <summary>
		/// DEFAULT holds the same value as EN.
		/// </summary>
		public const string DEFAULT = "en";

		public const string AR = "ar";
		public const string DA = "da";
		public const string DE = "de";
		public const string EN = "en";
		public const string ES = "es";
		public const string FR = "fr";
		public const string IT = "it";
		public const string JA = "ja";
		public const string KO = "ko";
		public const string NL = "nl";
		public const string PT = "pt";
		public const string RU = "ru";
		public const string SV = "sv";
		public const string ZH_CHS = "zh-CHS";
		public const string ZH_CHT = "zh-CHT";
	}
}
