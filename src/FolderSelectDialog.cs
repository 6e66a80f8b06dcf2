using System;
using System.Windows.Forms;

namespace FolderSelect
{
    /// <summary>
    /// Picks a folder through the framework's own folder dialog.
    /// </summary>
    public class FolderSelectDialog
    {
        private readonly FolderBrowserDialog dialog = new FolderBrowserDialog();

        public string FileName
        {
            get { return dialog.SelectedPath; }
        }

        public bool ShowDialog(IntPtr owner)
        {
            return dialog.ShowDialog(Control.FromHandle(owner)) == DialogResult.OK;
        }
    }
}
