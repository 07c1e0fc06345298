/*
 * Build identity constants. Every value is literal text, so changing a release means editing each
 * related string by hand.
 */
namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
    public class BuildConst
	{
		public const string 		ReleaseVersion			= "7.0.13";
		public const string 		BuildID					= "7.0.13.2";
		/// <summary>
		/// BuildIDFQ is BuildID followed by the BuildReleaseType text.
		/// </summary>
		public const string 		BuildIDFQ				= "7.0.13.2 DEV";

		public const string		BuildMajorNumber		= "7";
		public const string		BuildMinorNumber	    = "0";
		public const string		BuildPatchNumber		= "13";

		public const string		BuildNumber				= "0000";		
		public const string		BuildReleaseType		= "DEV"	;						
	}
}
