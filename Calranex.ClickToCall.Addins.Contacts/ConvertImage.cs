/*
 * Converts between System.Drawing images and OLE IPictureDisp objects for command bar icons, using
 * the protected static helpers that deriving from AxHost makes reachable.
 */
using System.Windows.Forms;

namespace Calranex.ClickToCall.Addins.Contacts
{
    class ConvertImage : AxHost
    {
        public ConvertImage()
            : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33")
        { }

        public static stdole.IPictureDisp ImageToIPicture(System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)(GetIPictureFromPicture(image));
        }

        public static System.Drawing.Image IPictureToImage(stdole.IPictureDisp iPicture)
        {
            return GetPictureFromIPicture(iPicture);
        }
    }
}
