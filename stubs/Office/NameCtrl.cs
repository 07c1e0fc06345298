// Stand-in of Office's person-name control (NAMELib.NameCtrlClass): the members that a name
// control overrides. The base members do nothing; Office calls them on the derived control.
namespace NAMELib
{
    public class NameCtrlClass
    {
        private object onStatusChange;

        public NameCtrlClass()
        {
        }

        /// <summary>The callback Office hands for status changes.</summary>
        public virtual object OnStatusChange
        {
            set { onStatusChange = value; }
        }

        public virtual int PresenceEnabled
        {
            get { return 0; }
        }

        public virtual void DoAccelerator()
        {
        }

        public virtual int GetStatus(string bstrName, string bstrId)
        {
            return 0;
        }

        public virtual void HideOOUI()
        {
        }

        public virtual void ShowOOUI(string bstrName, int iInputType, int xLeft, int yTop)
        {
        }
    }
}
