/*
 * Lists update files from a selected USB drive and runs two kinds of update. Panel software
 * entries are copied to the temp folder as Setup.exe and launched. Firmware entries are zip
 * archives extracted to D.FirmwarePath, and the .817P and .DT files inside drive a pillar stage
 * and then a desktop stage. UpdPillar only queues DM requests; the pillar stage then goes on in
 * XCorrFactsReaded, ZCorrFactsReaded, PillarReady and XCorrFactsSended, which starts the desktop
 * stage, and DeskTopReady ends it. The fields UpdateBoth, PillarIsReady, FileNamePillar and
 * FileNameDT carry state between these methods, and a visible progress bar marks a running update,
 * so HandleOk and HandleCancel keep the page open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using Tools;
using System.IO.Compression;
using System.Windows.Threading;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für PageUpdate.xaml
    /// </summary>
    public partial class PageUpdate : System.Windows.Controls.Page
    {
        /// <summary>
        /// Full path of the .817P file from the last extracted archive, or empty when there is
        /// none; a non-empty value selects the pillar stage.
        /// </summary>
        string FileNamePillar = "";
        /// <summary>
        /// Full path of the .DT file from the same archive, or empty; XCorrFactsSended checks it
        /// again before starting the desktop stage.
        /// </summary>
        string FileNameDT = "";
        /// <summary>
        /// Reused for two listings: file names without folder in ListFiles, and full paths of the
        /// extracted firmware files in ButtonUpdFirmware_Click.
        /// </summary>
        public string[] Files;
        /// <summary>
        /// When true, a finished pillar stage continues into the desktop stage in XCorrFactsSended.
        /// </summary>
        bool UpdateBoth = true;

        /// <summary>
        /// True once the pillar stage has finished or was skipped; DeskTopReady ignores its call
        /// while this is false.
        /// </summary>
        bool PillarIsReady = false;

        /// <summary>
        /// Last non-negative selection of each list, reapplied when the list loses its selection;
        /// -1 until the user picks an entry.
        /// </summary>
        int ListBoxPanelLastSlctIdx = -1;
        int ListBoxFirmwareLastSlctIdx = -1;

        public PageUpdate()
        {
            InitializeComponent();
            ProgressBar.Visibility = Visibility.Hidden;
            CanvasTexte.Visibility = Visibility.Hidden;

            ListBoxPanelSoftware.Items.Clear();
            ListBoxFirmware.Items.Clear();
            // Drive control starts here and is ended by D.EndUsbDriveControl in both CloseOk and
            // CloseCancel.
            D.StartUsbDriveControl();
            GetAndShowUsbDrives();
            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            LblVersion.Content = "V " + ver.ToString(4);
            ShowFirmwareVersions();

            LblWarteAufSteuerung.Visibility = Visibility.Hidden;

        }

        public void ShowFirmwareVersions()
        {
            LblVersionFirmware.Content = FT260.Version + "  " + DM.Version;
        }

        private delegate void UpdateLabelDelegate(DependencyProperty dp, object value);
        /// <summary>
        /// Dispatcher.Invoke blocks until label.SetValue has run on the page's UI thread at
        /// Background priority, so a worker thread can call this method to set Content.
        /// </summary>
        public void UpdateLabelContent(System.Windows.Controls.Label label, String newContent)
        {
            Dispatcher.Invoke(
              new UpdateLabelDelegate(label.SetValue),
              System.Windows.Threading.DispatcherPriority.Background,
              new object[] { System.Windows.Controls.Label.ContentProperty, newContent });
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // If ShortPrjName were "ABC", these labels would read "(*.ABC)" and "(*.ABCf)".
            LblExt.Content = "(*." + D.ShortPrjName + ")";
            LblFirmwareExt.Content = "(*." + D.ShortPrjName + "f)";
            Translate.TranslateChildControls(this, 0);
        }

        /// <summary>
        /// A visible progress bar is the page's only sign of a running update; while it shows, the
        /// user is asked to wait and the page stays open.
        /// </summary>
        public bool HandleCancel()   //return = true -> quit page
        {
            if (ProgressBar.Visibility == Visibility.Visible)
            {
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgBitteWarten.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            else return true;
        }
        public bool HandleOk()  //return = true -> quit page
        {
            if (ProgressBar.Visibility == Visibility.Visible)
            {
                /*
                 * Einen Moment Bitte..
                 */
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgBitteWarten.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            else return true;
        }
        public void CloseCancel()
        {
            D.EndUsbDriveControl();
        }
        public void CloseOk()
        {
            D.EndUsbDriveControl();
        }

        public void UsbCountChanged()
        {
            GetAndShowUsbDrives();
        }
        private void GetAndShowUsbDrives()
        {
            // Every rescan restarts at the first drive, which discards any choice made with
            // ButtonPort.
            D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0)
            {
                ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
                ListFiles();
            }
            else
            {
                ListBoxPanelSoftware.Items.Clear();
                ListBoxFirmware.Items.Clear();
                ButtonPort.Content = "USB ?";
            }
            // Runs on both branches so the update buttons match the lists just cleared or
            // refilled.
            EnabUpdButtons();
        }

        public void ListFiles()
        {
            ListBoxPanelSoftware.Items.Clear();
            ListBoxFirmware.Items.Clear();
            // Only names are kept in Files, and later code rebuilds each path as
            // D.LstUsbDrives[D.UsbIdx] + name, so that drive string must end with a path
            // separator.
            Files = Directory.GetFiles(D.LstUsbDrives[D.UsbIdx], "*." + D.ShortPrjName);
            string strExtension;
            // When ShortPrjName has three characters, Directory.GetFiles also matches longer
            // extensions that start with it, so firmware archives ending in "f" are returned too
            // and land in ListBoxFirmware.
            for(int i = 0; i < Files.Length; i++)
            {
                Files[i] = Path.GetFileName(Files[i]);
                strExtension = Path.GetExtension(Files[i]).ToUpper();
                // The extension is upper-cased before the comparison, so a file goes to the panel
                // list only when ShortPrjName is upper-case.
                if (strExtension == "." + D.ShortPrjName)
                {
                    ListBoxPanelSoftware.Items.Add(Files[i]);
                }
                else
                {
                    ListBoxFirmware.Items.Add(Files[i]);
                }
            }
        }

        public void SetProgressBar(int Prozent)
        {
            ProgressBar.Value = Prozent;
        }

        /// <summary>
        /// A non-zero result ends the pillar stage with an error message, and MessageFirmware
        /// unlocks the page. Zero starts re-reading the firmware id and resending data in the
        /// background.
        /// </summary>
        public void PillarReady(int result, int Param)
        {
            if (result != 0)
            {
                ProgressBar.Visibility = Visibility.Hidden;
                ShowFirmwareItems(Visibility.Visible);
                MessageFirmware(result, Param);
                return;
            }
            ProgressBar.IsIndeterminate = true;
            LblWarteAufSteuerung.Visibility = Visibility.Visible;
            DM.AddNextAction(DM.tAction.aGetFirmwareId);
            // The method is async void and returns at its first await, so PillarReady returns
            // while the worker is still polling.
            DoSendAllLostFirmwareDataAsync();
        }

        public void XCorrFactsSended()
        {
            // From here DeskTopReady accepts the end of the desktop stage.
            PillarIsReady = true;
            ProgressBar.IsIndeterminate = false;
            LblWarteAufSteuerung.Visibility = Visibility.Hidden;
            ProgressBar.Visibility = Visibility.Hidden;
            if(UpdateBoth)
            {
                // The desktop stage needs both a .DT file and FT260.State fsOk; otherwise the
                // desktop is reported as not connected and the page becomes usable again.
                if ((FileNameDT != "") && (FT260.State == FT260.tState.fsOk)) UpdDeskTop();
                else
                {
                    WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblDesktopNichtVerbunden.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ShowFirmwareItems(Visibility.Visible);
                    EnabButtons(true);
                }
            }
            else
            {
                ListBoxFirmware.Visibility = Visibility.Visible;
                ButtonUpdFirmware.Visibility = Visibility.Visible;
                MessageFirmware(0, 0);
                EnabButtons(true);
            }
        }

        public void DeskTopReady(int result, int Param)
        {
            // Ignored until the pillar stage is done, so the result is shown only when both parts
            // have finished.
            if (PillarIsReady)
            {
                ProgressBar.Visibility = Visibility.Hidden;
                ShowFirmwareItems(Visibility.Visible);
                MessageFirmware(result, Param);
                FT260.SetBeeperControl(true);

                FT260.AddNextUartCmd(73);

                EnabButtons(true);
            }
        }

        /// <summary>
        /// An update button is enabled only when its list has items and a selection; a refilled
        /// list with SelectedIndex -1 leaves its button disabled.
        /// </summary>
        public void EnabUpdButtons()
        {
            if ((ListBoxPanelSoftware.Items.Count > 0) && (ListBoxPanelSoftware.SelectedIndex >= 0))
            {
                ButtonUpdPanel.IsEnabled = true;
            }
            else
            {
                ButtonUpdPanel.IsEnabled = false;
            }

            if ((ListBoxFirmware.Items.Count > 0) && (ListBoxFirmware.SelectedIndex >= 0))
            {
                ButtonUpdFirmware.IsEnabled = true;
            }
            else
            {
                ButtonUpdFirmware.IsEnabled = false;
            }

        }

        /// <summary>
        /// Locks or unlocks the page together with the main window's OK and cancel buttons.
        /// Unlocking recomputes the update buttons from the current selections rather than simply
        /// enabling them.
        /// </summary>
        public void EnabButtons(bool Enab)
        {
            App.AppWindow.ButtonOk.IsEnabled = Enab;
            App.AppWindow.ButtonAbbruch.IsEnabled = Enab;
            ListBoxPanelSoftware.IsEnabled = Enab;
            ListBoxFirmware.IsEnabled = Enab;
            if (Enab) EnabUpdButtons();
            else
            {
                ButtonUpdPanel.IsEnabled = false;
                ButtonUpdFirmware.IsEnabled = false;
            }
        }

        private void ButtonPort_Click(object sender, RoutedEventArgs e)
        {
            // When D.ShowHelp returns true, the click is consumed and the drive does not change;
            // the other handlers below use the same guard.
            if (D.ShowHelp(sender, e)) return;

            // Steps to the next drive and wraps around: with three drives, index 2 becomes 3,
            // which is out of range, so it goes back to 0.
            D.UsbIdx++;
            if (D.UsbIdx >= D.LstUsbDriveNames.Count) D.UsbIdx = 0;
            // With no drives the index stays 0 and the button text is left unchanged.
            if (D.LstUsbDriveNames.Count > 0)
            {
                ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
                ListFiles();
            }
            EnabUpdButtons();
        }

        private void ListBoxPanelSoftware_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Reselecting the remembered index keeps a selection when the list loses it; until a
            // first pick, that index is -1 and nothing is selected.
            if (ListBoxPanelSoftware.SelectedIndex < 0) ListBoxPanelSoftware.SelectedIndex = ListBoxPanelLastSlctIdx;
            else ListBoxPanelLastSlctIdx = ListBoxPanelSoftware.SelectedIndex;
            EnabUpdButtons();
            // Picking a panel file disables the firmware button even when the other list still has
            // a selection, so only the list clicked last offers its update.
            ButtonUpdFirmware.IsEnabled = false;


        }

        private void ListBoxFirmware_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (ListBoxFirmware.SelectedIndex < 0) ListBoxFirmware.SelectedIndex = ListBoxFirmwareLastSlctIdx;
            else ListBoxFirmwareLastSlctIdx = ListBoxFirmware.SelectedIndex;
            EnabUpdButtons();
            ButtonUpdPanel.IsEnabled = false;

        }

        private void ButtonUpdPanel_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Cancel is the default answer, so nothing is copied unless the user confirms.
            if (WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgUpdate.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                string strSource = D.LstUsbDrives[D.UsbIdx] + ListBoxPanelSoftware.SelectedItem?.ToString();
                // The copy overwrites any Setup.exe already in the temp folder.
                string strDest = Path.Combine(Path.GetTempPath(), "Setup.exe");
                System.IO.File.Copy(strSource, strDest, true);
                System.Security.SecureString pwd = new System.Security.SecureString();
                // A null D.ServicePasswortBrineren gives an empty password, because the length
                // comes from the null-coalesced string and the loop body then never runs.
                for (int i = 0; i < (D.ServicePasswortBrineren ?? "").Length; i++) pwd.AppendChar(D.ServicePasswortBrineren[i]);
                Exception exStart = null;
                // Tries three account names in order and stops at the first that starts the
                // process. exStart keeps the latest exception and is cleared on success, so the
                // error box appears only when no attempt started the setup and at least one threw.
                for (int i = 0; i < 3; i++)
                {
                    Process process = new Process();
                    process.StartInfo.FileName = strDest;
                    switch (i)
                    {
                        case 0:
                            process.StartInfo.UserName = "Admin";
                            break;
                        case 1:
                            process.StartInfo.UserName = "817-Admin";
                            break;
                        case 2:
                            process.StartInfo.UserName = "817 Admin";
                            break;
                    }
                    process.StartInfo.Password = pwd;
                    process.StartInfo.Domain = "";
                    // Process.Start accepts UserName and Password only when UseShellExecute is
                    // false.
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Verb = "runas";
                    process.StartInfo.Arguments = @"/SILENT /SUPPRESSMSGBOXES";
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.WorkingDirectory = D.CommonDataPath;
                    try
                    {
                        bool b = process.Start();
                        if (b)
                        {
                            exStart = null;
                            // Unless the source file name contains "SelectCfg", a started setup
                            // leads to App.AppWindow.CloseAll(true).
                            if (strSource.IndexOf("SelectCfg") < 0)
                                App.AppWindow.CloseAll(true);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        exStart = ex;
                    }
                    finally
                    {
                        // Disposing releases only this Process object and does not stop a started
                        // process.
                        process.Dispose();
                    }
                }
                if (exStart != null) WPFMessageBox.MessageBox.Show(Translate.ButtonContents, "ERROR START SETUP", exStart.Message, WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ButtonUpdFirmware_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Each firmware run starts with both flags reset; PillarIsReady becomes true again
            // only when the pillar stage is skipped or done.
            UpdateBoth = true;
            PillarIsReady = false;

            string strSource = D.LstUsbDrives[D.UsbIdx] + ListBoxFirmware.SelectedItem?.ToString();
            string strDest = D.FirmwarePath;
            try
            {
                // The folder is removed first because ZipFile.ExtractToDirectory throws when a
                // target file already exists, so files from an earlier archive would block the
                // extraction.
                if (System.IO.Directory.Exists(strDest)) Directory.Delete(strDest, true);
            }
            catch (Exception ex)
            {
                // The inner exception is shown when there is one, in full with its stack trace
                // through ToString.
                Exception exInner = ex.InnerException ?? ex;
                MessageBoxResult result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, "ERROR DELETING EXTRACT PATH", exInner.ToString(), WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            try
            {
                ZipFile.ExtractToDirectory(strSource, strDest);
            }
            catch (Exception ex)
            {
                Exception exInner = ex.InnerException ?? ex;
                MessageBoxResult result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, "ERROR EXTRACT ZIP: " , exInner.ToString(), WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            FileNamePillar = "";
            FileNameDT = "";
            // Later matches overwrite earlier ones, so with two .817P files the last one listed is
            // used.
            Files = Directory.GetFiles(strDest, "*.*");
            for (int i = 0; i < Files.Length; i++)
            {
                string strEx = Path.GetExtension(Files[i]).ToUpper();
                if (strEx == ".817P")
                {
                    FileNamePillar = Files[i];
                } 
                if (strEx == ".DT") 
                {
                    FileNameDT = Files[i]; 
                }
            }
            /*
             * Updating 817 D requires shut down.. do you want to continue?
             */
            if (FileNameDT != "")
            {
                 // Cancelling here leaves the extracted files in place and the controls unchanged.
                 MessageBoxResult r = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblUpdShutDown.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                if (r == MessageBoxResult.Cancel) return;
            }
            // Firmware controls are hidden while a stage may run; every later path that ends
            // without starting a stage shows them again.
            if ((FileNamePillar != "") || (FileNameDT != "")) 
            {
                ShowFirmwareItems(Visibility.Hidden);
            }

            if (FileNamePillar != "")
            {
                // Without a pillar connection, the pillar part is skipped with a message and the
                // desktop part is tried directly.
                if (!(DM.Connected))
                {
                    /*
                     * Maschine nicht verbunden.. Pillar überspringen
                     */
                    WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMaschineNichtVerbunden.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    PillarIsReady = true;
                }
                else
                {
                    UpdPillar();
                    // Returns without starting the desktop part, which XCorrFactsSended starts
                    // once the pillar stage is done.
                    return;
                }
            }
            else PillarIsReady = true;

            if (FileNameDT != "")
            {
                if (FT260.State != FT260.tState.fsOk)
                {
                    /*
                     * Desktop nicht verbunden...
                     */
                    WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblDesktopNichtVerbunden.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ShowFirmwareItems(Visibility.Visible);
                }
                else
                {
                    UpdDeskTop();
                }
            }
            else ShowFirmwareItems(Visibility.Visible);
        }

        private void ShowFirmwareItems(Visibility Vis)
        {
            ListBoxFirmware.Visibility = Vis;
            ButtonUpdFirmware.Visibility = Vis;
            LblVersionFirmware.Visibility = Vis;
            LblFirmwareExt.Visibility = Vis;

        }

        /// <summary>
        /// Starts the pillar stage only by queueing DM requests and returns at once; the constant 1
        /// carries no status.
        /// </summary>
        int UpdPillar()
        {
            PillarIsReady = false;
            EnabButtons(false);
            ProgressBar.Visibility = Visibility.Visible;
            ProgressBar.IsIndeterminate = true;
            LblWarteAufSteuerung.Visibility = Visibility.Visible;
            DM.GetAllParams();
            DM.AddNextAction(DM.tAction.aMeasureOff);
            DM.AddNextParamAction(DM.tAction.aGetAllXCorrFacts, new byte[2], 2);
            DM.AddNextParamAction(DM.tAction.aGetAllZCorrFacts, new byte[1], 1);

            return 1;
        }

        int UpdDeskTop()
        {
            // A non-negative result means the update started, and the progress bar begins at 0. A
            // negative code goes to MessageFirmware, where -2, for example, shows the
            // LblMsgFirmwareFileNotExists text.
            int result = FT260.FirmwareUpdate(FileNameDT);
            if (result >= 0)
            {
                EnabButtons(false);
                ProgressBar.Visibility = Visibility.Visible;
                ProgressBar.Value = 0;
            }
            else
            {
                ShowFirmwareItems(Visibility.Visible);
                MessageFirmware(result, 0);
            }
            return result;
        }
        public void XCorrFactsReaded()
        {
            F.SaveLstXKorrBinData(0, D.XKorrFactBinFileName);
        }
        public void ZCorrFactsReaded()
        {
            // Once the Z data is saved, the indeterminate wait ends and the pillar firmware
            // transfer starts with FileNamePillar.
            F.SaveLstZKorrBinData_(0, D.ZKorrFactBinFileName);
            ProgressBar.IsIndeterminate = false;
            LblWarteAufSteuerung.Visibility = Visibility.Hidden;
            ProgressBar.Value = 0;
            // Set before DM.StartFirmwareUpdate and D.SaveIni run, and left set even when the
            // start fails.
            D.WasFirmwareUpdate = true;
            int result = DM.StartFirmwareUpdate(FileNamePillar);
            D.SaveIni();
            if (result >= 0)
            {
                // Only the list and button are hidden here; the version and extension labels were
                // already hidden by ButtonUpdFirmware_Click.
                ListBoxFirmware.Visibility = Visibility.Hidden;
                ButtonUpdFirmware.Visibility = Visibility.Hidden;
            }
            else
            {
                ProgressBar.Visibility = Visibility.Hidden;
                ShowFirmwareItems(Visibility.Visible);
                MessageFirmware(result, 0);
            }
        }

        /// <summary>
        /// Maps a stage result to one message box: 0 is success, -1 to -5 get specific texts, and
        /// any other value gets the generic failure text with Param as detail. Every path ends with
        /// EnabButtons(true), so callers rely on this method to unlock the page.
        /// </summary>
        public void MessageFirmware(int Result, int Param)
        {
            switch (Result)
            {
                case 0: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFirmwareOk.Content.ToString(),"", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case -1: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFirmwareFailure.Content.ToString(), Param.ToString(), WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -2: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFirmwareFileNotExists.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -3: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFirmwareFileWrong.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                // This call uses an overload without a detail string, unlike the other cases.
                case -4: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, "Firmware File Exception", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -5: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, "Firmware Send Exception", "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                default: WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFirmwareFailure.Content.ToString(), Param.ToString(), WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
            }
            EnabButtons(true);
        }


        /// <summary>
        /// Callers cannot await this async void method or catch exceptions from the Task.Run work.
        /// </summary>
        public async void DoSendAllLostFirmwareDataAsync()
        {
            await Task.Run(() => DoSendAllLostFirmwareDataAsyncMethod());
        }
        private void DoSendAllLostFirmwareDataAsyncMethod()
        {
            // Runs on a thread-pool thread. DM.Version is cleared first so the loop waits for a
            // new value instead of the one from before the update.
            DM.Referenziert = false;
            int DotCount = 0;
            DM.Version = "";
            DM.AddNextAction(DM.tAction.aGetFirmwareId);
            // Queues a reference-drive state request every 500 ms until DM.Version is non-empty,
            // with no limit on the number of rounds. Task.Delay(500).Wait() blocks this worker
            // thread, not the UI.
            do
            {
                DM.AddNextAction(DM.tAction.aStateReferenceDrive);
                Task.Delay(500).Wait();   //warten auf die Antwort
                DotCount++;
            } while (DM.Version == "");
            // Once a version arrives, the parameters are sent, then the Z data and then the X
            // data, both with false.
            DM.SetAllParams();
            DM.SendZKorrData(false);
            DM.SendXKorrData(false);
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks on the page background go to D.ShowHelp, whose result is not used here.
            D.ShowHelp(sender, e);
        }

        private void ListBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void ListBox_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from moving the window when touch scrolling
            // reaches the end of a list.
            e.Handled = true;
        }
    }
}
