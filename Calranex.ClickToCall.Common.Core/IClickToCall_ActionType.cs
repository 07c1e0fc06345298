/*
 * String constants naming click-to-call actions, from placing a call to adding a speed dial or
 * contact.
 */
namespace Calranex.ClickToCall.Common.Core
{
	public abstract class IClickToCall_ActionType   
	{
	    public const string UNSPECIFIED = "unspecified";
		public const string CALL = "call";
		public const string ADD_TO_SPEED_DIAL = "speeddial";
		public const string ADD_TO_CONTACT = "contact";
		public const string SHOW_SETTINGS = "settings";
	}
}
