/*
 * Converts between .NET Image objects and COM IPictureDisp pictures by subclassing AxHost to reach
 * its protected static conversion helpers.
 */
using System.Drawing;
using System.Windows.Forms;
using Calranex.ClickToCall.Common;

namespace Calranex.ClickToCall.Addins.MicrosoftOffice
{
	internal class ConvertImage:AxHost
	{
		/// <summary>
		/// AxHost's constructor demands a class ID string, though the static conversions need no
		/// instance.
		/// </summary>
		public ConvertImage() : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33")
        {
        }
		
		public static stdole.IPictureDisp ImageToIPicture(Image image)
		{
			return (stdole.IPictureDisp)GetIPictureFromPicture(image);
		}

		public static Image IPictureToImage(stdole.IPictureDisp iPicture)
		{
			return GetPictureFromIPicture(iPicture);
		}
	}
}
