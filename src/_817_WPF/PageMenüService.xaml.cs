/*
 * Service menu page that sends each button to another menu page, or to a device-action queue, and
 * can rewrite the autostart shortcut and restart the PC. Most handlers first call D.ShowHelp and
 * stop there if it returns true. Before opening the correction or calibration pages, the code asks
 * whether to start a new measurement. It navigates, pumps events with D.DoEvents until the frame
 * holds the target page, then calls Init on that page. The KalibSelected field carries the chosen
 * mode from the button handlers into ZCorrFactsReaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using WPFMessageBox;

namespace _817_WPF
{
    /// <summary>
    /// Interaction logic for PageMenüService.xaml
    /// </summary>
    public partial class PageMenüService : Page
    {
        /// <summary>
        /// Set to true by ButtonKalib_Click and to false by ButtonZKorrektur_Click;
        /// ZCorrFactsReaded reads it to pick the prompt texts and passes it as the first Init
        /// argument.
        /// </summary>
        private bool KalibSelected = false;

        public PageMenüService()
        {
            InitializeComponent();
            // These controls start hidden, and nothing on this page shows them again.
            CanvasWerkzeug.Visibility = Visibility.Hidden;
            LblTestFkt.Visibility = Visibility.Hidden;
            ButtonTestFkt.Visibility = Visibility.Hidden;
            ButtonKalibWH.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns false while the numeric keypad is open, so a cancel only closes the keypad and
        /// runs its cancel delegate once; it returns true otherwise.
        /// </summary>
        public bool HandleCancel()
        {
            if (Tools.Edit.NumTastActive) {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            } else return true;
        }
        /// <summary>
        /// OK is always accepted, and neither close hook does anything.
        /// </summary>
        public bool HandleOk() { return true; }
        public void CloseCancel() { }
        public void CloseOk() { }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        private void NavigateToZKorr() {
            App.AppWindow.NavigateToMenü(D.tMenü.mZKorrektur, true);
            // Navigation may finish asynchronously, so events are pumped until the frame content
            // is a PageZKorrektur; there is no timeout.
            do D.DoEvents(); while ((App.AppWindow.MainFrame.Content as PageZKorrektur) == null);
        }

        /// <summary>
        /// Result starts as Yes, so with an empty Z list Init gets (KalibSelected, true, 0, true);
        /// with data the user is asked, No being the default, and No gives (KalibSelected, false,
        /// 0, false).
        /// </summary>
        public void ZCorrFactsReaded() {
            MessageBoxResult result = MessageBoxResult.Yes;
            // The texts are taken from hidden labels, so the prompt uses their translated content.
            if (DM.LstZKorr[0].Count > 0) {
                if (KalibSelected) result = WPFMessageBox.MessageBox.Show(
                            Tools.Translate.ButtonContents,
                            LblMsgNewKalib.Content.ToString(),
                            LblMsgDelKalib.Content.ToString(),
                            WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                else result = WPFMessageBox.MessageBox.Show(
                        Tools.Translate.ButtonContents,
                        LblMsgNewKorr.Content.ToString(),
                        LblMsgDelKorr.Content.ToString(),
                        WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            }
            App.AppWindow.NavigateToMenü(D.tMenü.mZKorrektur, true);
            do D.DoEvents(); while ((App.AppWindow.MainFrame.Content as PageZKorrektur) == null);
            (App.AppWindow.MainFrame.Content as PageZKorrektur).Init(KalibSelected, result == MessageBoxResult.Yes, 0, result == MessageBoxResult.Yes);
        }

        private void ButtonZKorrektur_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            KalibSelected = false;
            // If Z correction factors are already in memory, the page opens at once; otherwise
            // three actions are queued: read calibration date, switch measuring off, and fetch all
            // Z factors with a one-byte parameter of length 1.
            if (DM.LstZKorr[0].Count > 0) {
                ZCorrFactsReaded();
            } else {
                DM.AddNextAction(DM.tAction.aGetCalibDate);
                DM.AddNextAction(DM.tAction.aMeasureOff);
                DM.AddNextParamAction(DM.tAction.aGetAllZCorrFacts, new byte[1], 1);
            }
        }

        private void ButtonXKorrektur_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            MessageBoxResult result = MessageBoxResult.Yes;
            // The X factors are loaded from the binary file only when list 0 is empty; if it is
            // still empty afterwards, result stays Yes and the right-angle page opens.
            if (DM.LstXKorrektur[0].Count==0) F.LoadLstXKorrBinData(0, D.XKorrFactBinFileName);
            if (DM.LstXKorrektur[0].Count > 0)
            {
                result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgNewKorr.Content.ToString(), LblMsgDelKorr.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            }
            // Yes (new correction) goes to the right-angle menu without Init; No opens the
            // existing X correction with Init(0).
            if (result == MessageBoxResult.Yes) {
                App.AppWindow.NavigateToMenü(D.tMenü.mRechtWink, true);
            } else {
                App.AppWindow.NavigateToMenü(D.tMenü.mXKorrektur, true);
                do D.DoEvents(); while ((App.AppWindow.MainFrame.Content as PageXKorrektur) == null);
                (App.AppWindow.MainFrame.Content as PageXKorrektur).Init(0);
            }
        }

        private void ButtonKalib_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other buttons, this handler does not check D.ShowHelp, and it reloads the
            // calibration file on every click.
            KalibSelected = true;
            MessageBoxResult result = MessageBoxResult.Yes;
            F.LoadLstKalibBinData(D.KalibBinFileName);
            if (DM.LstKalib.Count > 0)
            {
                result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgNewKalib.Content.ToString(), LblMsgDelKalib.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            }
            App.AppWindow.NavigateToMenü(D.tMenü.mZKorrektur, true);
            do D.DoEvents(); while ((App.AppWindow.MainFrame.Content as PageZKorrektur) == null);
            (App.AppWindow.MainFrame.Content as PageZKorrektur).Init(true, result == MessageBoxResult.Yes, 0, result == MessageBoxResult.Yes);
        }

        private void ButtonKalibWH_Click(object sender, RoutedEventArgs e)
        {
            App.AppWindow.NavigateToMenü(D.tMenü.mKalibWh, true);
        }

        private void ButtonKalibShow_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            // This view only shows the stored calibration, so Init gets (true, false, 0, false)
            // and no prompt is shown.
            NavigateToZKorr();
            (App.AppWindow.MainFrame.Content as PageZKorrektur).Init(true, false, 0, false);
        }

        private void ButtonImpExp_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mServiceImExport, true);
            // Waits until the import/export page is loaded, but calls no Init on it.
            do D.DoEvents(); while ((App.AppWindow.MainFrame.Content as PageServiceImExport) == null);
        }

        private void ButtonTestParam_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mMenüTestParam, true);
        }
        private void ButtonLogfunktionen_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mServiceLog, true);
        }
        private void ButtonTestFkt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(D.tMenü.mMenüTestFkt, true);
        }

        private void Page_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Marking the event handled keeps keyboard focus on the current control while
            // D.PreventFocusLost is set.
            e.Handled = D.PreventFocusLost;
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The result is ignored; the click is only used to trigger help.
            if (D.ShowHelp(sender, e)) { }
        }

        /// <summary>
        /// startet Batchdatei zum Austausch der Verknüpfung im Autostartordner
        /// </summary>
        /// <param name="FName">Dateiname zu Startende Verknüpfung</param>
        private void CopyToAutostart(string FName) {
            // The shortcuts are removed from the current user's Startup folder; the batch shortcut
            // is looked for next to the running assembly.
            String pStartup = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            String strPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // alte Startverknüpfungen löschen
            string[] filePaths = Directory.GetFiles(pStartup, "*.lnk");
            // Every .lnk in Startup is deleted, not only this program's shortcuts.
            for(int i = 0; i < filePaths.Length; i++) {
                    File.Delete(filePaths[i]);
            }
            string FName2 = "\\ActivateSelectCfg.bat.lnk";
            // D.Ew picks the batch shortcut variant; FName is passed to it as the parameter.
            if (D.Ew) FName2 = "\\ActivateSelectCfg.bat EW.lnk";
            D.RunBatchWithPars(strPath + FName2, FName);
        }

        /// <summary>
        /// Startet PC neu oder fährt ihn herunter
        /// </summary>
        public void StartShutDown(string param) {
            // With D.NoShutDown set, nothing is started; otherwise shutdown runs in a hidden
            // window and param is passed to it unchanged.
            if (D.NoShutDown) return;
            System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo();
            proc.FileName = "shutdown";
            proc.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            proc.Arguments = param;
            System.Diagnostics.Process.Start(proc);
        }

        private void ButtonDesktopCnf_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult result = WPFMessageBox.MessageBox.Show(
                            Tools.Translate.ButtonContents, LblDesktopCnf.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes) {
                // File.Exists with a relative name checks the current working directory; if
                // SelectCfg.lnk is missing, SelectCnf.lnk is passed.
                if(File.Exists("SelectCfg.lnk")) CopyToAutostart("SelectCfg.lnk");
                else CopyToAutostart("SelectCnf.lnk");
                App.AppWindow.CloseAll(false);
                // The windows are closed first; "-f -r -t 2" forces running applications to close
                // and restarts after two seconds.
                StartShutDown("-f -r -t 2");
            }
        }
    }
}
