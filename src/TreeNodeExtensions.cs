/*
 * Removes the check box from a single tree node by sending the native tree-view message that
 * rewrites the node's state image. WinForms only turns check boxes on or off for a whole tree.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EMLConverterWizard
{
    internal static class TreeNodeExtensions
    {
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TVM_SETITEM = 0x1100 + 63;

        /// <summary>
        /// Sequential layout with automatic character set, so the fields match the native TVITEM
        /// structure that the message reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Clears the node's state image, which is its check box, where the platform's tree
        /// control has one (Windows). Elsewhere the node keeps its check box.
        /// </summary>
        public static void HideCheckBox(this TreeNode node)
        {
            // The message only exists for the Windows tree control, and a node not yet in a tree
            // has no window to send it to.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || node.TreeView == null)
                return;
            TVITEM item = new TVITEM();
            item.hItem = node.Handle;
            item.mask = TVIF_STATE;
            // The mask limits the change to the state-image bits, and state is left at zero, so
            // those bits are cleared and the check box is no longer drawn.
            item.stateMask = TVIS_STATEIMAGEMASK;
            SendMessage(node.TreeView.Handle, TVM_SETITEM, IntPtr.Zero, ref item);
        }
    }
}
