using System.Collections;
using System.IO;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// FileDateComparer class that provides functionality for comparing by last modified date.
    /// </summary>
    public class FilesDateComparer : IComparer
    {
        private bool olderFirst = false;

        /// <summary>
        /// Constructor to create instance of inner class that will be passed
        /// to the ArrayList Sort functions for sorting items by most recent modified date.
        /// </summary>
        /// <param name="olderFirst">Is true if sorting files by oldest first, otherwise false for most recent</param>
        public FilesDateComparer(bool olderFirst)
        {
            this.olderFirst = olderFirst;
        }

        /// <summary>
        /// Method used by the main C# Sort method call mechanism. The Arraylist which this
        /// class is passed into will be of type FileInfo items. This function compares
        /// two FileInfo instances to determine which one was the last to be modified. Results
        /// are based upon the olderFirst flag.
        /// </summary>
        /// <param name="x">FileInfo of the x instance in the array.</param>
        /// <param name="y">FileInfo of the y instance in the array.</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            int result = 0;

            // Anything that is not a FileInfo, null included, compares as equal to every item, so
            // Sort gives it no defined position.
            FileInfo tempX = x as FileInfo;
            FileInfo tempY = y as FileInfo;

            if ((tempX == null) || (tempY == null))
                return result;

            // With olderFirst the sort is ascending by LastWriteTime, so a file written at 09:00
            // comes before one written at 10:00. Without it, the newest file comes first.
            if (olderFirst)
            {
                // Files with identical write times return 0, so their relative order after Sort is
                // not fixed.
                if (tempX.LastWriteTime == tempY.LastWriteTime)
                {
                    result = 0;
                }
                else if (tempX.LastWriteTime > tempY.LastWriteTime)
                {
                    result = 1;
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                if (tempX.LastWriteTime == tempY.LastWriteTime)
                {
                    result = 0;
                }
                else if (tempX.LastWriteTime > tempY.LastWriteTime)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
            }
            return result;
        }
    }
}
