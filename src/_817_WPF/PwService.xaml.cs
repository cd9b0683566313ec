/*
 * Code-behind for a window that is kept from taking activation: the constructor and every
 * Activated event read its extended style through D, OR in the no-activate bit and write it back.
 * When the window loads, its child controls are passed to Translate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Tools;

namespace _817_WPF
{
    public partial class PwService : Window
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x8000000;

        public PwService()
        {
            InitializeComponent();

            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            // Creates the native handle now, before the window is shown, so that the style can
            // already be changed in the constructor.
            wndHelper.EnsureHandle();
            int exStyle = D.GetWindowLong(wndHelper.Handle, GWL_EXSTYLE);
            exStyle = exStyle | WS_EX_NOACTIVATE;
            D.SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, exStyle);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Translate.TranslateChildControls(this, 0);
        }

        private void PwService_Activated(object sender, EventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            int exStyle = D.GetWindowLong(wndHelper.Handle, GWL_EXSTYLE);
            exStyle = exStyle | WS_EX_NOACTIVATE;
            D.SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, exStyle);
        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
