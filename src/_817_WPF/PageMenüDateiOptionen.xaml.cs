/*
 * Options page of the file menu that translates its controls on load and offers two buttons that
 * open other menu pages unless ShowHelp returns true; its OK and Cancel hooks always accept and do
 * nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static _817_WPF.D;

namespace _817_WPF
{
    public partial class PageMenüDateiOptionen : Page
    {
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this);
        }
        public PageMenüDateiOptionen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always returns true, so cancelling is never refused; HandleOk does the same.
        /// </summary>
        public bool HandleCancel()
        {
            return true;
        }
        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        {
        }
        public void CloseOk()
        {
        }

        private void ButtonProtokollkopf_Click(object sender, RoutedEventArgs e)
        {
            // When ShowHelp returns true, the click ends here and no navigation happens.
            if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüProtokollkopf, true);
        }

        private void ButtonLogo_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüLogo, true);
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing follows the return, so only the ShowHelp call has an effect.
            if (D.ShowHelp(sender, e))
            {
                return;
            }
        }
    }
}
