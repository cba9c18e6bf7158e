using System;
using System.Windows.Interop;

namespace Torletra.Forms.Wpf.SaveAs
{
    /// <summary>Asks whether a decrypted attachment is opened or saved.</summary>
    public class TorletraSaveAsForm : WpfDialog
    {
        public TorletraSaveAsForm() : base(string.Empty)
        {
            AddButton("Open", true, () => OpenFile = true);
            AddButton("Save", true, () => SaveFile = true);
            AddButton("Cancel", false);
        }

        public TorletraSaveAsForm(IntPtr parent) : this()
        {
            new WindowInteropHelper(this).Owner = parent;
        }

        public bool SaveFile { get; private set; }

        public bool OpenFile { get; private set; }
    }
}
