/*
 * Greys out the Close item of a WPF window's system menu through user32. DisEnable gets the
 * window's Win32 handle, fetches its system menu and disables SC_CLOSE by command ID, but only
 * when a menu handle comes back.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;
namespace AlriDex.ThreeDViewer.SALFR
{
    public class ClassNotClose
    {
        const uint MF_BYCOMMAND = ((uint)0x00000000L);
        const uint MF_GRAYED = ((uint)0x00000001L);
        const uint SC_CLOSE = ((uint)0xF060L);
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll")]
        public static extern bool EnableMenuItem(IntPtr hWnd, uint uIDEnableItem, uint uEnable);

        public void DisEnable(System.Windows.Window winHndl)
        {
            // The window must already have a presentation source, for example after it is shown.
            // Otherwise the cast yields null and reading Handle throws.
            IntPtr menu = GetSystemMenu(((HwndSource)PresentationSource.FromVisual(winHndl)).Handle, false);
            if(menu != IntPtr.Zero){
              EnableMenuItem(menu, SC_CLOSE, MF_GRAYED);
            }
        }
    }
}
