/*
 * Lists stored program files or result files in one shared grid and lets the user create, open,
 * run, delete, import and export them, and step through two program parameters. The constructor
 * loads the program view, and the two header buttons switch views. Each switch refills LstProgs
 * from the matching folder and then calls DataGridRefresh and EnabButtons, so the grid and the
 * button states always follow ResultsVisible. Naming a new program goes through
 * StartInputFileName, which opens the input canvas, and then through EnterDelegate or
 * CancelDelegate. While that input or the parameter panel is open, the Editing flag and the
 * parameter button's active state make HandleOk and HandleCancel close them first. Opening or
 * running a program navigates to another page, waits until that page is actually shown, and only
 * then hands it the selected program name.
 */
using Tools;
using SMCloudServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace _817_WPF
{
    public partial class PageProgSelect : Page
    {
        public bool IsSelected { get; set; }
        /// <summary>
        /// Backing list for the grid in both views; it is cleared and refilled on every view
        /// switch, so rows never carry over between programs and results.
        /// </summary>
        private List<ProgZeile> LstProgs = new List<ProgZeile>();

        /// <summary>
        /// True while the grid shows result files; it picks the column layout, which buttons are
        /// enabled and which folder delete and export act on.
        /// </summary>
        private bool ResultsVisible = false;

        /// <summary>
        /// True while the file-name input is open; HandleOk and HandleCancel check it first so Ok
        /// or Cancel finishes the input instead of leaving the page.
        /// </summary>
        private bool Editing = false;
        /// <summary>
        /// Set when the program was built by ProgFromMwList, so EnterDelegate does not create a
        /// fresh program over it before saving.
        /// </summary>
        private bool IsProgFromMwList = false;

        //--------------------

        public PageProgSelect()
        {
            InitializeComponent();

            // All three overlay canvases start hidden; input and parameter canvases are shown only
            // on demand.
            CanvasTexte.Visibility = Visibility.Hidden;
            CanvasEingabe.Visibility = Visibility.Hidden;
            CanvasParameter.Visibility = Visibility.Hidden;

            // Thickness is a struct, so the margin is copied, changed and assigned back; changing
            // CanvasEingabe.Margin.Left directly would not compile.
            Thickness Margin = CanvasEingabe.Margin;
            Margin.Left = 0;
            CanvasEingabe.Margin = Margin;

            // Button captions come from the label tables, indexed by the current enum values, so
            // they match the stored settings from the first display.
            ButtonVerweilzeit.Content = D.aProgVerweilzeit[(int)D.ProgVerweilzeit].Label;
            ButtonFahrGeschw.Content = D.aProgVerfahrGeschw[(int)D.ProgVerfahrGeschw].Label;

            // Paired with D.EndUsbDriveControl in CloseCancel and CloseOk; the drive list read
            // next comes from D.
            D.StartUsbDriveControl();
            GetAndShowUsbDrives();
            ShowProgs();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Translate.TranslateChildControls(this, 0);
         }

        //-------------------------
        // aktuelle Seite mit relevanten Daten füllen

        public void ShowProgs()
        {
            // Marks the Programs header active and the Results header inactive, matching
            // ResultsVisible below.
            Buttons.ShowButtonAktive(ButtonHeaderProgs, true, false);
            Buttons.ShowButtonAktive(ButtonHeaderResults, false, false);

            ResultsVisible = false;

            LstProgs.Clear();
            string FileName;
            DateTime FileDT;
            ProgZeile zeile;

            // Only files ending in D.ProgExt are listed; the last write time fills the date
            // column, and FNameHasDT stays false because program names are not parsed for a date.
            string[] Files = Directory.GetFiles(D.ProgDataPath, "*" + D.ProgExt);
            foreach (string s in Files)
            {
                FileName = Path.GetFileName(s);
                FileDT = Directory.GetLastWriteTime(s);
                zeile = new ProgZeile { FileName = FileName, DT = FileDT, FNameHasDT = false };
                LstProgs.Add(zeile);
            }
            // Sort uses ProgZeile's own ordering; the list must be sorted before the grid is
            // rebound so that row indexes match LstProgs indexes, which ProgSelect and
            // EnterDelegate rely on.
            LstProgs.Sort();
            DataGridRefresh();
            EnabButtons();
        }

        public void ShowResults()
        {
            string FileName, FileName2;
            DateTime FileDT;
            ProgZeile zeile;
            int i;
            bool Has_;
            bool DtOk = false;

            ResultsVisible = true;

            Buttons.ShowButtonAktive(ButtonHeaderProgs, false, false);
            Buttons.ShowButtonAktive(ButtonHeaderResults, true, false);

            LstProgs.Clear();
            // Every file in the result folder is listed, whatever its extension.
            string[] Files = Directory.GetFiles(D.ProgResultPath, "*.*");
            foreach (string s in Files)
            {
                FileName = Path.GetFileName(s);
                FileName2 = FileName;
                FileDT = D.DtUndef;
                i = -1;
                Has_ = false;
                DtOk = false;
                // Strips the name up to and including each underscore until none is left, so
                // FileName2 ends up as the text after the last underscore. For "a_b_" followed by
                // "yyMMdd-HHmm" and an extension, the first pass removes "a_", the second removes
                // "b_", and the third finds no underscore and parses the remaining first 11
                // characters.
                do
                {
                    i = FileName2.IndexOf("_");
                    if (i >= 0)
                    {
                        Has_ = true;
                        FileName2 = FileName2.Remove(0, i + 1);
                    }

                    // Runs only on the last pass and only if at least one underscore was seen; a
                    // name without an underscore keeps D.DtUndef and FNameHasDT false.
                    if (i < 0 && Has_)
                    {
                        try
                        {
                            // Substring throws ArgumentOutOfRangeException when fewer than 11
                            // characters remain; the catch below then falls back to D.DtUndef, the
                            // same as a failed parse.
                            FileName2 = FileName2.Substring(0, 11);
                            DtOk = true;
                            // The exact format with a null provider uses the current culture; any
                            // mismatch resets the date and clears DtOk.
                            if (!DateTime.TryParseExact(FileName2, "yyMMdd-HHmm", null, System.Globalization.DateTimeStyles.None, out FileDT))
                            {
                                FileDT = D.DtUndef;
                                DtOk = false;
                            }
                        }
                        catch
                        {
                            FileDT = D.DtUndef;
                            DtOk = false;
                        
                        }
                    }
                } while (i >= 0);

                // DtOk ends up true only when the text after the last underscore begins with a
                // valid timestamp.
                zeile = new ProgZeile { FileName = FileName, DT = FileDT, FNameHasDT = DtOk };
                LstProgs.Add(zeile);
            }
            LstProgs.Sort();
            DataGridRefresh();
            EnabButtons();
        }

       public void DataGridRefresh()
        {
            // A plain List raises no change notifications, so the source is reassigned and the
            // item view refreshed explicitly after every change to LstProgs.
            DataGrid.ItemsSource = LstProgs;
            DataGrid.Items.Refresh();

            if (ResultsVisible)
            {
                // In the results view the four columns share 175 + 37 + 45 + 85 = 342 pixels, the
                // same width the program view gives to the first column alone.
                DataGrid.Columns[0].Width = 175;
                DataGrid.Columns[1].Width = 37;
                DataGrid.Columns[2].Width = 45;
                DataGrid.Columns[3].Width = 85;
            }
            else
            {
                // In the program view only the name column is shown; the other three are collapsed
                // to zero width rather than removed.
                DataGrid.Columns[0].Width = 342;
                DataGrid.Columns[1].Width = 0;
                DataGrid.Columns[2].Width = 0;
                DataGrid.Columns[3].Width = 0;
            }
        }
        //-------------------------

        public bool HandleCancel()
        {
            // Returns false when Ok or Cancel was used to close the input or the parameter panel,
            // and true only when neither was open.
            if (Editing) { HandleEditingCancel(); return false; }
            if (Buttons.IsButtonActive(ButtonParameter)) { ButtonParameter_Click(ButtonParameter, null); return false; }
            return true;
        }

        public bool HandleOk()
        {
            if (Editing) { HandleEditingOk(); return false; }
            if (Buttons.IsButtonActive(ButtonParameter)) { ButtonParameter_Click(ButtonParameter, null); return false; }
            return true;
        }

        private void HandleEditingCancel()
        {
            // Closes the input without saving: hides keyboard and canvas, disables the main Ok
            // button and clears Editing so Ok and Cancel go back to the page.
            Edit.HideTastatur();
            App.AppWindow.ButtonOk.IsEnabled = false;
            CanvasEingabe.Visibility = Visibility.Hidden;
            D.PreventFocusLost = false;
            Editing = false;
        }

        private void HandleEditingOk()
        {
            // Ok while editing takes the same path as pressing Enter in the input.
            EnterDelegate();
        }

        public void CloseCancel()
        {
            // Both closing paths end the drive control started in the constructor.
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
            // Always resets the selection to the first drive; CtrlUsb saves and restores the index
            // around this call.
            D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
            else ButtonPort.Content = "USB ?";

            EnabButtons();
        }

        private bool CtrlUsb()
        {
            // Keeps the chosen drive across the refresh. If the list shrank, for example from 3
            // drives to 1 while index 2 was chosen, the check below fails, shows "USB ?" and
            // returns false.
            int IdxSave = D.UsbIdx;

            GetAndShowUsbDrives();

            D.UsbIdx = IdxSave;

            if (D.LstUsbDriveNames.Count > 0 && D.UsbIdx < D.LstUsbDriveNames.Count)
            {
                ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
                return true;
            }
            else
            {
                ButtonPort.Content = "USB ?";
                return false;
            }
        }

        public void UnselectAll()
        {
            DataGrid.UnselectAll();
        }

        public bool ProgFromMwList()
        {
            MessageBoxResult Result = MessageBoxResult.Yes;
            int Anz = D.FileCount(D.ProgDataPath);
            // Programs are limited to 100 files; at the limit only a message is shown and false
            // tells the caller nothing was created.
            if (Anz >= 100) {Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgProgVoll.Content.ToString(), "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK);  return false;}

            // The program is built first and flagged, so EnterDelegate only names and saves it.
            Prog.CreateFromMwList();
            IsProgFromMwList = true;
            StartInputFileName(true);

            return true;
        }

        public void ProgSelect()
        {
            // Linear search by ProgName; without a match the current selection and button states
            // stay as they are.
            for (int i = 0; i < LstProgs.Count; i++)
            {
                if (Prog.ProgName == LstProgs[i].ProgName)
                {
                    DataGrid.SelectedIndex = i;
                    EnabButtons();
                    return;
                }
            }
        }
        //-------------------------
        // aktuelle Seite aktivieren
        //-------------------------

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //-------------------------
        // Ereignisproduzenten in Seite
        //-------------------------

        private void StartInputFileName(bool Clear)
        {
            // Clear is false when EnterDelegate reopens the input after an overwrite was refused,
            // so the typed name is kept for correction.
            if (Clear) TextBoxEingabe.Text = "";
            CanvasEingabe.IsEnabled = true;
            CanvasEingabe.Visibility = Visibility.Visible;
            // Set before StartEdit so HandleOk and HandleCancel route to the input at once.
            Editing = true;
            Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, 435, ButtonNew, TextBoxEingabe, false, EnterDelegate, CancelDelegate);
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            MessageBoxResult Result = MessageBoxResult.Yes;
            int Anz = D.FileCount(D.ProgDataPath);
            // Same 100-file limit as ProgFromMwList; below it the new program is a normal one, so
            // IsProgFromMwList is cleared before the input opens.
            if (Anz >= 100) { Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgProgVoll.Content.ToString(), "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK); }
            else { IsProgFromMwList = false; StartInputFileName(true); }
        }

        public bool CancelDelegate()
        {
            // Hides the input, keyboard and Ok button.
            CanvasEingabe.Visibility = Visibility.Hidden;
            Edit.HideTastatur();
            App.AppWindow.ButtonOk.IsEnabled = false;
            return true;
        }

        public bool EnterDelegate()
        {
            // The typed text is the program name; D.ProgExt is appended to compare it with listed
            // file names.
            string s = TextBoxEingabe.Text;
            string s2 = s + D.ProgExt;

            // The input is closed before any message box, so the overwrite question is not hidden
            // behind the keyboard.
            Edit.HideTastatur();
            App.AppWindow.ButtonOk.IsEnabled = false;
            CanvasEingabe.Visibility = Visibility.Hidden;
            D.PreventFocusLost = false;
            Editing = false;

            MessageBoxResult Result = MessageBoxResult.Yes;
            bool Exists = false;
            int Idx = 0;
            // The duplicate check uses the loaded list, which matches the disk only while the
            // program view is current.
            for (int i = 0; i < LstProgs.Count; i++)
            {
                if (s2 == LstProgs[i].FileName) { Exists = true; Idx = i; break; }
            }

            // A duplicate asks Yes/No/Cancel with No as default. Yes overwrites, No reopens the
            // input, Cancel drops the name; without a duplicate Result stays Yes and the program
            // is saved directly.
            if (Exists) { Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgFileExists.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No); }

            if (IsProgFromMwList)
            {
            }
            else
            {
                Prog.Create(s);
            }

            if (Result == MessageBoxResult.Yes)
            {
                Prog.Save(s);
                if (Exists)
                {
                    // An overwritten file keeps its row and only gets the current time; a new name
                    // adds a row, and the list is sorted again before the grid is refreshed.
                    LstProgs[Idx].DT = DateTime.Now;
                }
                else
                {
                    ProgZeile zeile = new ProgZeile { FileName = s2, DT = DateTime.Now };
                    LstProgs.Add(zeile);
                }
                LstProgs.Sort();
                DataGridRefresh();
            }
            if (Result == MessageBoxResult.No) { StartInputFileName(false); }

            return true;
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // After navigating, events are pumped until the frame really holds a PageProgEdit.
            // ProgLoad is called only then, on the single selected row that EnabButtons requires
            // for this button.
            App.AppWindow.NavigateToMenü(D.tMenü.mProgEdit, true);
            do { D.DoEvents(); } while (!(App.AppWindow.MainFrame.Content is PageProgEdit));
            (App.AppWindow.MainFrame.Content as PageProgEdit).ProgLoad(((ProgZeile)DataGrid.SelectedItems[0]).ProgName);
        }

        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            MessageBoxResult Result = MessageBoxResult.Yes;

            // With 500 or more result files the user is warned that results will not be saved and
            // can still start with Yes; No aborts.
            int Anz = D.FileCount(D.ProgResultPath);
            if (Anz >= 500)
            { 
                Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgErgListeVoll.Content.ToString() + " " + LblMsgKeinSpeichernStarten.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Cancel);
            }

            if (Result == MessageBoxResult.No) return;

            App.AppWindow.NavigateToMenü(D.tMenü.mProgRun, true);
            // Same wait-then-load order as ButtonEdit_Click, here for the run page.
            do { D.DoEvents(); } while (!(App.AppWindow.MainFrame.Content is PageProgRun));
            (App.AppWindow.MainFrame.Content as PageProgRun).ProgLoad(((ProgZeile)DataGrid.SelectedItems[0]).ProgName);
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // These handlers only forward to D.ShowHelp so clicks on background areas can also
            // give help.
            D.ShowHelp(sender, e);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void CanvasUpperMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void CanvasLowerMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        //-----------------------

        public void EnabButtons()
        {
            // Start and Edit need exactly one selected program; New, Import and Parameter work
            // only in the program view; View needs exactly one selected result. Delete needs any
            // row, and Export needs a drive and at least one row in either view.
            ButtonStart.IsEnabled = !ResultsVisible && DataGrid.SelectedItems.Count == 1;
            ButtonEdit.IsEnabled = !ResultsVisible && DataGrid.SelectedItems.Count == 1;
            ButtonNew.IsEnabled = !ResultsVisible;
            ButtonDel.IsEnabled = DataGrid.Items.Count > 0;
            ButtonView.IsEnabled = ResultsVisible && DataGrid.SelectedItems.Count == 1;
            ButtonImport.IsEnabled = D.LstUsbDriveNames.Count > 0 && !ResultsVisible;
            ButtonExport.IsEnabled = D.LstUsbDriveNames.Count >0 && LstProgs.Count > 0;
            ButtonParameter.IsEnabled = !ResultsVisible;
        }

        private void DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // In help mode the click only gives help and no key is sent.
            if (D.ShowHelp(sender, e)) return;

            // Sends an extended key-down for left Ctrl so the grid sees a Ctrl-held click. In
            // extended selection mode a WPF DataGrid then adds or removes the tapped row instead
            // of replacing the selection; MouseUp sends the matching key-up.
            D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, Tools.NumTastatur.KEYEVENTF_EXTENDEDKEY, 0);
        }

        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The key-up releases the Ctrl pressed in PreviewMouseDown.
            D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, Tools.NumTastatur.KEYEVENTF_KEYUP, 0);

            // Button states follow the selection only after the mouse is released.
            EnabButtons();
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {

            if (DataGrid.SelectedIndex >= 0)
            {
            }

            // nicht e.handled = true setzen !!!
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled keeps the window from bouncing when a touch scroll hits
            // the end of the grid.
            e.Handled = true;
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void DataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ButtonPort_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Cycles through the drives and wraps to the first. With two drives the index goes 0,
            // 1, 0. With none it becomes 1, is reset to 0 and the caption stays as it was.
            D.UsbIdx++;
            if (D.UsbIdx >= D.LstUsbDriveNames.Count) D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
            else { }

            EnabButtons();
        }

        private void ButtonHeaderProgs_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Reloads only on a real view change; clicking the header of the current view does
            // nothing.
            if (ResultsVisible)
            {
                ShowProgs();
            }
        }

        private void ButtonHeaderResults_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (!ResultsVisible)
            {
                // The parameter panel belongs to the program view, so it is closed before
                // switching to results.
                if (Buttons.IsButtonActive(ButtonParameter)) { ButtonParameter_Click(ButtonParameter, null); }
                ShowResults();
            }
        }

        private void TextBoxEingabe_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TextBoxEingabe_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            
        }

        private void ButtonDel_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Prompts differ by selection: several rows ask with the count, one row asks only when
            // it is scrolled out of view (after scrolling it into view), and no selection with
            // more rows asks about all. In other cases Result stays Yes with no question.
            int SelCount = DataGrid.SelectedItems.Count;
            MessageBoxResult Result = MessageBoxResult.Yes;

            if (SelCount > 1)
            {
                if (ResultsVisible) Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, SelCount.ToString() + " " + LblMsgErgebnisseLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                else Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, SelCount.ToString() + " " + LblMsgProgrammeLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            }
            else if (SelCount == 1)
            {
                if (!D.DataGridRowVisible(DataGrid, DataGrid.SelectedIndex))
                {
                    DataGrid.ScrollIntoView(DataGrid.SelectedItems[0]);
                    if (ResultsVisible) Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgErgebnisLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    else Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgProgrammLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                }
            }

            // With nothing selected, all rows are selected only while the question is shown, so
            // the user sees what would be deleted. They are unselected again and reselected below
            // only after a Yes.
            if (LstProgs.Count > 1)
                if (SelCount == 0)
                {
                    DataGrid.SelectAll();
                    if (ResultsVisible) Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgAlleErgebnisseLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    else Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgAlleProgrammeLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    DataGrid.UnselectAll();
                }
            if (Result == MessageBoxResult.Yes)
            {
                if (SelCount == 0)
                {
                    DataGrid.SelectAll();
                }
                // Result rows are deleted as files in the result folder, while program rows go
                // through Prog.Delete with the program name.
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    if (ResultsVisible)
                    {
                        if (File.Exists(D.ProgResultPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[i]).FileName)) File.Delete(D.ProgResultPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[i]).FileName);
                    }
                    else Prog.Delete(((ProgZeile)DataGrid.SelectedItems[i]).ProgName);
                }
            }

            // The view is always reloaded from disk, even after No, so the grid matches what is
            // left.
            if (ResultsVisible)
            {

                ShowResults();
            }
            else
            {
                ShowProgs();
            }
        }

        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Opens the single selected result; EnabButtons enables View only for exactly one
            // result row.
            D.ShowFile(D.ProgResultPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[0]).FileName);
        }

        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            if (!ResultsVisible)
            {
                int Anz1 = D.FileCount(D.ProgDataPath);
                // The check counts local programs plus *.PRG files on the chosen drive. For 90
                // local and 15 on the drive the sum 105 reaches the limit, nothing is copied and
                // the message shows the excess, 5.
                int Anz2 = D.FileCount("*.PRG", D.LstUsbDrives[D.UsbIdx]);
                if (Anz1 + Anz2 >= 100) { MessageBoxResult Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgProgVoll.Content.ToString(), LblMsgZuViele.Content.ToString() + (Anz1 + Anz2 - 100).ToString(), WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK); }
                else ImportProgs();
            }
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            ExportProgsOrResults();
        }

        public void ImportProgs()
        {
            // The program list is reloaded before the message, so new files are already visible
            // behind it; the count picks the singular or plural text.
            int CopiedCount = D.CopyFiles("*.PRG", D.LstUsbDrives[D.UsbIdx], D.ProgDataPath);
            ShowProgs();
            string s = CopiedCount.ToString() + " ";
            if (CopiedCount == 1) s += LblMsgDateiKopiert.Content?.ToString(); else s += LblMsgDateienKopiert.Content?.ToString();
            var Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, s, "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        public int ExportProgsOrResults()
        {
            int SelCount = DataGrid.SelectedItems.Count;
            MessageBoxResult Result = MessageBoxResult.Yes;
            int CopiedCount = 0;

            // With no selection and more than one row, all rows are shown selected during the
            // Yes/No question. With one row and no selection no question is asked and Result stays
            // Yes.
            if (LstProgs.Count > 1)
                if (SelCount == 0) {
                    DataGrid.SelectAll();
                    Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgAlleDateienKopieren.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    DataGrid.UnselectAll();
                }
            if (Result == MessageBoxResult.Yes) {
                // No selection copies the whole folder by pattern through D.CopyFiles, which
                // returns the count. Otherwise each selected file is copied with overwrite
                // enabled, and the count is the selection size.
                if (SelCount == 0)
                {
                    if (ResultsVisible) CopiedCount = D.CopyFiles("*.*", D.ProgResultPath, D.LstUsbDrives[D.UsbIdx]);
                    else CopiedCount = D.CopyFiles("*.PRG", D.ProgDataPath, D.LstUsbDrives[D.UsbIdx]);
                }
                else
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        CopiedCount = DataGrid.SelectedItems.Count;
                        if (ResultsVisible)
                        {
                            File.Copy(D.ProgResultPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[i]).FileName, D.LstUsbDrives[D.UsbIdx] + "\\" + Path.GetFileName(((ProgZeile)DataGrid.SelectedItems[i]).FileName), true);
                        }
                        else
                        {
                            File.Copy(D.ProgDataPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[i]).FileName, D.LstUsbDrives[D.UsbIdx] + "\\" + Path.GetFileName(((ProgZeile)DataGrid.SelectedItems[i]).FileName), true);
                        }
                    }
                }
            }
            // No message when nothing was copied, for example after answering No; the return value
            // gives the caller the same count.
            if (CopiedCount > 0)
            {
                string s = CopiedCount.ToString() + " ";
                if (CopiedCount == 1) s += LblMsgDateiKopiert.Content?.ToString(); else s += LblMsgDateienKopiert.Content?.ToString();
                var Result2 = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, s, "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }

            return CopiedCount;
        }

        private void ButtonParameter_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Toggles the button's active state. While the panel is shown, the grid moves up from
            // top 272 to 222 and shrinks from 380 to 280 pixels high.
            Buttons.ShowButtonAktive(sender as Button, !Buttons.IsButtonActive(sender as Button), false);
            Thickness T = DataGrid.Margin;
            if (Buttons.IsButtonActive(sender as Button))
            {
                CanvasParameter.Visibility = Visibility.Visible;
                T.Top = 222; DataGrid.Height = 280;
            }
            else
            {
                CanvasParameter.Visibility = Visibility.Hidden;
                T.Top = 272;
                DataGrid.Height = 380;
            }
            DataGrid.Margin = T;
        }

        private void ButtonVerweilzeit_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Steps to the next dwell-time value and wraps to m0s once the index reaches 8, so the
            // values cycle through indexes 0 to 7. The caption is read again from the table.
            D.ProgVerweilzeit = (D.tProgVerweilzeit)((int)D.ProgVerweilzeit + 1);
            if ((int)D.ProgVerweilzeit >= 8) D.ProgVerweilzeit = D.tProgVerweilzeit.m0s;
            ButtonVerweilzeit.Content = D.aProgVerweilzeit[(int)D.ProgVerweilzeit].Label;
        }

        private void ButtonFahrGeschw_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Same stepping for travel speed, with the index wrapping to a0 once it reaches 7.
            D.ProgVerfahrGeschw = (D.tProgVerfahrGeschw)((int)D.ProgVerfahrGeschw + 1);
            if ((int)D.ProgVerfahrGeschw >= 7) D.ProgVerfahrGeschw = D.tProgVerfahrGeschw.a0;
            ButtonFahrGeschw.Content = D.aProgVerfahrGeschw[(int)D.ProgVerfahrGeschw].Label;
        }
    }
}
