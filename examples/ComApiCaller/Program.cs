// Example: a program that calls the COM API, as a script or another application would.
//   mono bin/ComApiCaller.exe <number> [type name]
using System;
using Calranex.ClickToCall.Common;

class Program
{
    static void Main(string[] args)
    {
        var api = new ClickToCallCOMAPI();
        Console.WriteLine(api.SelfTest());
        if (args.Length >= 3)
            api.MakeCall(args[0], args[1], args[2]);
        else
            api.MakeCall(args.Length > 0 ? args[0] : "5550100");
        Console.WriteLine("MakeCall sent");
    }
}
