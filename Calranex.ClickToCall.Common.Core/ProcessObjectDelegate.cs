/*
 * Callback signature for handing one untyped object to a handler.
 */
namespace Calranex.ClickToCall.Common.Core
{
	public delegate void ProcessObjectDelegate(object obj);
}
