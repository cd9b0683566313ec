/*
 * Main menu page: each button first offers its click to D.ShowHelp, and if that returns false it
 * navigates the application window to a submenu. The Service button, unless D.Ew is set, opens a
 * password prompt with the on-screen number pad, registers this page's enter and cancel delegates
 * and disables the page. HandleOk and HandleCancel then act on that prompt. Both return false
 * while the number pad is active and true otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using Tools;
using WPFMessageBox;

namespace _817_WPF
{
    /// <summary>
    /// Logik für PageMenüMain.xaml
    /// </summary>
    public partial class PageMenüMain : Page
    {
		public PageMenüMain()
		{
			InitializeComponent();
        }

		#region Events

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			Translate.TranslateChildControls(this, 0);

        }

		#region Cancel Events

		/// <summary>
		/// With the number pad active, this closes the password prompt and the pad, clears the
		/// pad's enter delegate and re-enables the page that ButtonService_Click disabled.
		/// </summary>
		public bool HandleCancel()
		{
			if (Tools.Edit.NumTastActive)
			{
				D.HidePwService();
				Tools.Edit.HideNumTast();
				Tools.Edit.NT.HandleAndClearEnterDelegate();
				this.IsEnabled = true;               

				return (false);
			}
			else
			{
				
				return (true);

            }
        }
        /// <summary>
        /// With the number pad active, a matching password closes the prompt and the pad, goes to
        /// the service menu and re-enables the page. A wrong password leaves both open.
        /// EnterDelegatePwService has already emptied the text box before the message box appears.
        /// </summary>
        public bool HandleOk()
        {
            if (Tools.Edit.NumTastActive)
            {
                if (EnterDelegatePwService())
                {
                    D.HidePwService();
                    Tools.Edit.HideNumTast();
                    Tools.Edit.NT.HandleAndClearEnterDelegate();

                    App.AppWindow.NavigateToMenü(D.tMenü.mMenüService, true);
                    this.IsEnabled = true;
                }
                else
                {
                    WPFMessageBox.MessageBox.Show(D.PS, Translate.ButtonContents, "WRONG PASSWORD", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);

                }

                return (false);
            }
            else
            {

                return (true);

            }
        }
		public void CloseCancel()
		{

		}

		public void CloseOk()
		{
            
        }

		#endregion Cancel Events

		private void ButtonMessparameter_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;
			
			App.AppWindow.NavigateToMenü(D.tMenü.mMenüMessparameter, true);



        }

        private void ButtonGeräteeinstellungen_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüGeräteeinstellungen, true);
        }

        private void ButtonKorrekturen_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüKorrekturen, true);
        }

        private void ButtonProgramme_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            // Stores the current menu in D.ProgSelectCallMenü before switching to program
            // selection. No other button on this page sets it.
            D.ProgSelectCallMenü = D.ActMenü;
            App.AppWindow.NavigateToMenü(D.tMenü.mProgSelect, true);
            
        }

        private void ButtonDatentransfer_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüDatentransfer, true);
        }

        private void ButtonMessdaten_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüMessdaten, true);
        }

        private void ButtonService_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            // When D.Ew is set, the password prompt is skipped and the service menu opens
            // directly.
            if (!D.Ew)
            {
                D.ShowPwService(20,230);
                // If the pad was already active, nothing else is set up, so the delegates already
                // registered stay in place.
                if (Tools.Edit.NumTastActive) return;

                D.PS.TextBoxPw.Text = "";
                Tools.Edit.ShowNumTast(App.AppWindow, 141, 387, false, D.PS.TextBoxPw);
                Tools.Edit.NT.SetEnterDelegate(EnterDelegatePwService);
                Tools.Edit.NT.SetCancelDelegate(CancelDelegatePwService);
                // The page stays disabled until HandleCancel runs or HandleOk accepts the
                // password.
                this.IsEnabled = false;
            }
            else App.AppWindow.NavigateToMenü(D.tMenü.mMenüService, true);
        }

        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mMenüUpdate, true);
        }

        public bool CancelDelegatePwService()
        {
            D.HidePwService();

            return true;
        }

        /// <summary>
        /// Compares the typed text with two password values held on D. On a mismatch it empties the
        /// box, so the next attempt starts blank. HandleOk calls it directly, and
        /// ButtonService_Click also registers it as the pad's enter delegate.
        /// </summary>
        public bool EnterDelegatePwService()
        {
            if (D.PS.TextBoxPw.Text == D.ServicePasswortBrineren || D.PS.TextBoxPw.Text == D.ServicePasswortJalrelix)
            {
                return true;
            }
            else
            {
                D.PS.TextBoxPw.Text = "";

                return false;

            }
        }

		#endregion Events

		/// <summary>
		/// Clicks on the grid background go only to D.ShowHelp. Its result is ignored because the
		/// grid has no other action.
		/// </summary>
		private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			D.ShowHelp(sender, e);

        }

        private void ButtonDateiOptionen_Click(object sender, RoutedEventArgs e)
        {
			if (D.ShowHelp(sender, e)) return;

			App.AppWindow.NavigateToMenü(D.tMenü.mMenüDateiOptionen, true);
        }
    }

}
