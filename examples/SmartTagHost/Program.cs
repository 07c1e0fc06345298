// Example: Office's part for the person-name smart tag (005). It creates the smart-tag action,
// initialises it, asks for the verbs and their captions for a recognised name from the address
// book (stubs/Redemption/addressbook.xml) and invokes the Mobile verb, which reaches the tray
// program through the COM API.
//   mono bin/SmartTagHost.exe ["Ann Lee"]
using System;
using Calranex.ClickToCall.Addins.PersonName;

class Program
{
    const string Host = "Word.Application.14";

    static void Main(string[] args)
    {
        string name = args.Length > 0 ? args[0] : "Ann Lee";
        var action = new SmartTagAction();
        action.SmartTagInitialize(Host);
        string smartTag = action.get_SmartTagName(1);
        int count = action.get_VerbCount(smartTag);
        Console.WriteLine(count + " verbs for " + name + ":");
        int mobile = -1;
        for (int index = 1; index <= count; index++)
        {
            int verb = action.get_VerbID(smartTag, index);
            string caption = action.get_VerbCaptionFromID2(verb, Host, 1033, null, name, null, null);
            Console.WriteLine("  " + verb + ": " + caption);
            if (caption.StartsWith("Call Mobile"))
                mobile = verb;
        }
        if (mobile < 0)
        {
            Console.WriteLine(name + " has no mobile number in the address book.");
            return;
        }
        try
        {
            action.InvokeVerb2(mobile, Host, new object(), null, name, null, 1033);
        }
        catch (ArgumentException e)
        {
            // Under Mono, InvokeVerb2's Marshal.ReleaseComObject refuses the managed target after the call.
            Console.WriteLine("(after the call: " + e.Message + ")");
        }
        Console.WriteLine("Invoked verb " + mobile);
    }
}
