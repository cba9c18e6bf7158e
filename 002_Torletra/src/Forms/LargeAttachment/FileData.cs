/*
 * Holds one collected file's display name, size, size text, path, extension and list label.
 */
using System.Windows.Forms;

namespace Torletra.Forms.LargeAttachment
{
    public class FileData
    {
        public string UniqueFileName;
        public long Length;
        public string LengthStr;
        public string FullPath;
        public string Extention;
        public Control Control;
    };

}
