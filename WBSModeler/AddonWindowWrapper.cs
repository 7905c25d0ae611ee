/*
 * Hosts a Windows Forms form inside a Visio anchored add-on window. ShowWindow creates the add-on
 * window on a drawing window with the caption held so far, then moves the form's handle into it
 * with SetParent, so FormToShow must be set first. WindowCaption and Visible pass through to the
 * Visio window once it exists, and Visible also sets the form itself. Terminate is raised when
 * Visio is about to close the add-on window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// Shows a form inside an add-on window anchored on a Visio drawing window
    /// </summary>
    internal class AddonWindowWrapper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        internal delegate void TerminateEventHandler();

        /// <summary>
        /// Raised when the user closes the add-on window
        /// </summary>
        internal event TerminateEventHandler Terminate;

        /// <summary>
        /// Only decides whether visWSVisible goes into the flags in ShowWindow; after that, Visible
        /// controls the window.
        /// </summary>
        private readonly bool visibleOnShow;
        private Visio.Window addonWindow;
        private string windowCaption = string.Empty;

        internal AddonWindowWrapper(bool visibleOnShow)
        {
            this.visibleOnShow = visibleOnShow;
        }

        internal Form FormToShow { get; set; }

        internal string WindowCaption
        {
            get { return windowCaption; }
            set
            {
                windowCaption = value;
                if (addonWindow != null)
                    addonWindow.Caption = value;
            }
        }

        internal bool Visible
        {
            // False until ShowWindow has created the add-on window, whatever the form's own state.
            get { return addonWindow != null && addonWindow.Visible; }
            set
            {
                if (addonWindow != null)
                    addonWindow.Visible = value;
                if (FormToShow != null)
                    FormToShow.Visible = value;
            }
        }

        /// <summary>
        /// Opens the anchored add-on window on the drawing window and puts the form into it
        /// </summary>
        internal void ShowWindow(Visio.Window visioWindow, string mergeId, int mergePosition)
        {
            // With visibleOnShow true the flags are visWSAnchorLeft | visWSVisible; with false
            // only visWSAnchorLeft, so the window starts hidden.
            int flags = (int)Visio.VisWindowStates.visWSAnchorLeft | (visibleOnShow ? (int)Visio.VisWindowStates.visWSVisible : 0);
            // Placed at left and top 0, 250 wide and 300 high, merged by mergeId at mergePosition.
            addonWindow = visioWindow.Windows.Add(windowCaption, flags, Visio.VisWinTypes.visAnchorBarAddon, 0, 0, 250, 300, mergeId, string.Empty, mergePosition);
            addonWindow.BeforeWindowClosed += AddonWindow_BeforeWindowClosed;
            // Reading Handle creates the form's window if it has none yet.
            SetParent(FormToShow.Handle, (IntPtr)addonWindow.WindowHandle32);
        }

        private void AddonWindow_BeforeWindowClosed(Visio.Window window)
        {
            // With no subscribers the close goes ahead and nothing is raised.
            if (Terminate != null)
                Terminate();
        }
    }
}
