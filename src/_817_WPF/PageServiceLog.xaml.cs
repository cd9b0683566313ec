/*
 * Service page that switches the global battery and temperature logging flags in D and opens the
 * Dauerlauf and Dauermess service menus. The constructor sets the two log buttons to the stored
 * flags, and each click toggles a flag and keeps its button in step. Footer Ok and Cancel always
 * allow leaving the page, unless Cancel first has to close an open numeric keypad.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    public partial class PageServiceLog : Page
    {

        public PageServiceLog()
        {
            InitializeComponent();
            CanvasWerkzeug.Visibility = Visibility.Hidden;

            Tools.Buttons.SetOkButton(ButtonBattLog, D.DoLogBatt);
            Tools.Buttons.SetOkButton(ButtonTempLog, D.DoLogTemp);

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        /// <summary>
        /// When the numeric keypad is open, Cancel only closes it and runs its cancel delegate,
        /// returning false so the page stays open; otherwise it returns true.
        /// </summary>
        public bool HandleCancel()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }
            return true;
        }

        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        { }

        public void CloseOk()
        { }

        private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost; // will verhindern, dass die Edit-Felder den Fokus verlieren, wenn keine andere Aktion folgt!!!!! 2016-06-08
        }    

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }

        /// <summary>
        /// If D.ShowHelp returns true, the click only shows help and navigation is skipped.
        /// </summary>
        private void ButtonDauerlauf_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mServiceDauerlauf, true);
        }

        private void ButtonDauermess_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mServiceDauermess, true);
        }

        private void ButtonBattLog_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonBattLog, ref D.DoLogBatt);
            // Turning battery logging on restarts BattLogCnt at zero; turning it off leaves the
            // count unchanged.
            if (D.DoLogBatt) D.BattLogCnt = 0;
        }

        private void ButtonTempLog_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonTempLog, ref D.DoLogTemp);
            if (D.DoLogTemp) D.TempLogCnt = 0;
        }

    }
}
