// Stand-in of Office's smart-tag action interfaces (Microsoft.Office.Interop.SmartTag), with the
// members that a smart-tag action implements and Office calls.
namespace Microsoft.Office.Interop.SmartTag
{
    /// <summary>The properties Office hands with a recognised term.</summary>
    public interface ISmartTagProperties
    {
    }

    public interface ISmartTagAction
    {
        string ProgId { get; }
        string get_Name(int LocaleID);
        string get_Desc(int LocaleID);
        int SmartTagCount { get; }
        string get_SmartTagName(int SmartTagID);
        string get_SmartTagCaption(int SmartTagID, int LocaleID);
        int get_VerbCount(string SmartTagName);
        int get_VerbID(string SmartTagName, int VerbIndex);
        string get_VerbCaptionFromID(int VerbID, string ApplicationName, int LocaleID);
        string get_VerbNameFromID(int VerbID);
        void InvokeVerb(int VerbID, string ApplicationName, object Target, ISmartTagProperties Properties, string Text, string Xml);
    }

    public interface ISmartTagAction2 : ISmartTagAction
    {
        void SmartTagInitialize(string ApplicationName);
        bool get_IsCaptionDynamic(int VerbID, string ApplicationName, int LocaleID);
        bool get_ShowSmartTagIndicator(int VerbID, string ApplicationName, int LocaleID);
        string get_VerbCaptionFromID2(int VerbID, string ApplicationName, int LocaleID, ISmartTagProperties Properties, string text, string Xml, object Target);
        void InvokeVerb2(int VerbID, string ApplicationName, object Target, ISmartTagProperties Properties, string Text, string Xml, int LocaleID);
    }
}
