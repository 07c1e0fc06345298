/*
 * Declares the dispatch-only COM interface for self-testing and for starting a call.
 */
using System.Runtime.InteropServices;

namespace Calranex.ClickToCall.Common
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IClickToCall
    {
        string SelfTest();

        void MakeCall(string dialString);
    }
}
