/*
 * Shows and edits a Z correction table or the calibration table, and records new rows from touches
 * on a gauge block along the column. The constructor only prepares the page; Init must follow.
 * Init picks the table through Kalib and FactCust, copies it into LstMem for cancelling, and
 * builds the KorrAufnahme. Each touch arrives through NeuMesswert. The set value, the step and
 * single deviations are typed on the numeric keypad via StartEingabe and EnterDelegate. Restore
 * resets the resolution and correction switches on both close paths, and CloseCancel also puts the
 * old rows back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Z-Korrektur (Tabelle 0 Werk, 1 Anwender) oder Kalibriertabelle: zeigen, aufnehmen (Endmaß
    /// an Höhen entlang der Säule von oben antasten), bearbeiten, speichern; die Werkstabelle geht
    /// mit Ok an die Säule.
    /// </summary>
    public partial class PageZKorrektur : Page
    {
        public bool Kalib = false;
        public bool NeueAufnahme = false;
        public int FactCust = 0;
        /// <summary>
        /// True between a touch request and the matching NeuMesswert call. While set it blocks new
        /// input and makes Cancel abort the touch.
        /// </summary>
        public bool Measuring = false;
        /// <summary>
        /// Set by any change to the rows. It enables Ok and decides whether the factory table is
        /// dated and sent on close.
        /// </summary>
        public bool KorrEdited = false;
        public KorrAufnahme Aufnahme;
        public List<XKorrZeile> LstMem;
        public D.tAuflösung AuflösungMem = D.Auflösung;
        public D.tAnwenderKorrektur AnwenderKorrekturMem = D.AnwenderKorrektur;
        public bool WerksKorrekturMem = D.WerksKorrektur;
        /// <summary>
        /// Static, so the step chosen last carries over to the next page. A value of 0 means no
        /// step has been set yet.
        /// </summary>
        static int SchrittRoh = 0;
        Button EditButton;

        public PageZKorrektur()
        {
            InitializeComponent();
            DataGrid.CanUserAddRows = false;
            TextBox.Visibility = Visibility.Hidden;
            D.Auflösung = D.tAuflösung.a0001;
            App.AppWindow.ButtonOk.IsEnabled = false;
        }

        /// <summary>
        /// Returns the live table, not a copy, so rows are added, changed and removed directly in
        /// DM.LstKalib or DM.LstZKorr.
        /// </summary>
        public List<XKorrZeile> Lst { get { return Kalib ? DM.LstKalib : DM.LstZKorr[FactCust]; } }

        //----- Init ANFANG -----
        public void Init(bool Kalib, bool NeueAufnahme, int FactCust, bool AlteLöschen)
        {
            this.Kalib = Kalib;
            this.NeueAufnahme = NeueAufnahme;
            this.FactCust = FactCust;
            // The copy is taken before any change, so CloseCancel can restore the rows.
            LstMem = KorrAufnahme.Kopie(Lst);
            Aufnahme = new KorrAufnahme(Lst, AlteLöschen);
            // The first page opened starts with a 50 mm step.
            if (SchrittRoh == 0) SchrittRoh = DM.mmToRoh(50);
            Aufnahme.SchrittRoh = SchrittRoh;
            if (Lst.Count > 0)
            {
                // weiter aufnehmen: Bezug ist die erste Zeile, Sollwert folgt der letzten
                Aufnahme.NullGesetzt = true;
                Aufnahme.NullPosRoh = Lst[0].iMaschinenPosRoh;
                XKorrZeile Letzte = Lst[Lst.Count - 1];
                // Example in raw units: reference 100, last row at machine position 5100 with
                // deviation 2, and step 5000 give 5100 - 2 - 100 + 5000 = 9998.
                Aufnahme.SollRoh = Letzte.iMaschinenPosRoh - Letzte.iAbweichungRoh - Aufnahme.NullPosRoh + SchrittRoh;
            }
            if (Kalib) LblHeader.Content = LblTxtKalib.Content;
            else if (FactCust == 0) LblHeader.Content = LblTxtZKorrWerk.Content + " (" + D.sDateKorr + ")";
            else LblHeader.Content = LblTxtZKorrKunde.Content;
            // aufgenommen wird ohne die Korrektur der aufzunehmenden Tabelle
            if (NeueAufnahme && !Kalib)
            {
                // For the factory table the factory correction is switched off. For the user table
                // only the Z part is switched off: akZ becomes akNone and akZX becomes akX, and
                // every other setting is left as it is.
                if (FactCust == 0) D.WerksKorrektur = false;
                else if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akZ) D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone;
                else if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akZX) D.AnwenderKorrektur = D.tAnwenderKorrektur.akX;
            }
            // Touching is possible only for a new recording; otherwise the page only edits the
            // rows.
            ButtonAntastungUnten.IsEnabled = NeueAufnahme;
            if (NeueAufnahme) Tools.Buttons.SetBlinkButton(ButtonAntastungUnten);
            BorderAnweisung.Visibility = NeueAufnahme ? Visibility.Visible : Visibility.Hidden;
            ShowWerte();
            DataGridRefresh();
        }
        //----- Init ENDE -----

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        public bool HandleOk()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearEnterDelegate();
                return false;
            }
            return true;
        }

        public bool HandleCancel()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }
            // After an open keypad, a pending touch is the next thing Cancel ends. The page closes
            // only when neither is active.
            if (Measuring)
            {
                Abl.Abort();
                Measuring = false;
                return false;
            }
            return true;
        }

        public void CloseCancel()
        {
            // Restored in place, so the same list object that Lst returns gets its old rows back.
            Lst.Clear();
            Lst.AddRange(LstMem);
            Restore();
        }

        public void CloseOk()
        {
            Restore();
            // The table is saved on Ok even when nothing was edited.
            if (Kalib) F.SaveLstKalibBinData(D.KalibBinFileName);
            else if (FactCust == 1) F.SaveLstZKorrBinData_(1, D.ZKorrCustBinFileName);
            else
            {
                F.SaveLstZKorrBinData_(0, D.ZKorrFactBinFileName);
                // Only an edited factory table gets a new date and is sent with DM.SendZKorrData.
                if (KorrEdited)
                {
                    D.sDateKorr = DateTime.Now.ToString("d");
                    DM.SendZKorrData(false);
                }
            }
        }

        void Restore()
        {
            // A touch still pending is aborted before the settings go back.
            if (Measuring) Abl.Abort();
            Tools.Buttons.ResetBlinkButton();
            D.Auflösung = AuflösungMem;
            D.AnwenderKorrektur = AnwenderKorrekturMem;
            D.WerksKorrektur = WerksKorrekturMem;
        }

        //----- Messen ANFANG -----
        private void ButtonAntastungUnten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Measuring || Tools.Edit.NumTastActive) return;
            Tools.Buttons.ResetBlinkButton();
            Measuring = true;
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUnten;
        }

        public void NewZVal()
        {
            // vor Init (der Aufrufer wartet auf die Seite) gibt es noch keine Aufnahme
            if (Aufnahme != null) LblInVal.Content = DM.RohToUnitString(Abl.AktPos - Aufnahme.NullPosRoh);
        }

        public void NeuMesswert(int AntastPos)
        {
            if (!Measuring) return;
            Measuring = false;
            // A false result is reported with the deviation-too-large message and does not mark
            // the table as edited.
            if (Aufnahme.NeuMesswert(AntastPos)) KorrEdited = true;
            else WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblTxtAbwZuGross.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);
            ShowWerte();
            DataGridRefresh();
            // The touch button blinks again for the next height.
            Tools.Buttons.SetBlinkButton(ButtonAntastungUnten);
        }
        //----- Messen ENDE -----

        void ShowWerte()
        {
            ButtonSoll.Content = DM.RohToUnitString(Aufnahme.SollRoh);
            ButtonSchritt.Content = DM.RohToUnitString(Aufnahme.SchrittRoh);
            LblAnweisung.Content = Aufnahme.NullGesetzt ? LblMsgEndmass.Content : LblMsgNullpunkt.Content;
            ButtonSoll.IsEnabled = Aufnahme.NullGesetzt;
            // Ok needs an edit and either no rows or at least two rows. A table with a single row
            // cannot be taken.
            App.AppWindow.ButtonOk.IsEnabled = KorrEdited && (Lst.Count > 1 || Lst.Count == 0);
            CtrlButtonsEnabled();
        }

        public void DataGridRefresh()
        {
            DataGrid.ItemsSource = Lst;
            DataGrid.Items.Refresh();
        }

        void CtrlButtonsEnabled()
        {
            // die erste Zeile ist der Bezug und bleibt
            bool Sel = DataGrid.SelectedIndex > 0;
            ButtonAbweichung.IsEnabled = Sel;
            ButtonLöschen.IsEnabled = Sel;
            // Shows the selected row's deviation, which StartEingabe then uses as the starting
            // text.
            ButtonAbweichung.Content = Sel ? DM.RohToUnitString(Lst[DataGrid.SelectedIndex].iAbweichungRoh) : "";
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CtrlButtonsEnabled();
        }

        private void ButtonLöschen_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Row 0 cannot be deleted, matching the rule in CtrlButtonsEnabled.
            if (DataGrid.SelectedIndex <= 0 || Tools.Edit.NumTastActive) return;
            Lst.RemoveAt(DataGrid.SelectedIndex);
            KorrEdited = true;
            DataGridRefresh();
            ShowWerte();
        }

        //----- Eingabe ANFANG -----
        void StartEingabe(Button Btn)
        {
            if (Tools.Edit.NumTastActive || Measuring) return;
            EditButton = Btn;
            // The button text becomes the starting value, and EditButton tells EnterDelegate which
            // value to change.
            TextBox.Text = Btn.Content.ToString();
            TextBox.Visibility = Visibility.Visible;
            D.PreventFocusLost = true;
            Tools.Edit.ShowNumTast(App.AppWindow, 400, 450, true, TextBox);
            Tools.Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(EnterDelegate));
            Tools.Edit.NT.SetCancelDelegate(new Tools.NumTastatur.NumTastCancelDelegate(CancelDelegate));
            // Enabled so Ok can confirm the entry through HandleOk.
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        private void ButtonSoll_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            StartEingabe(ButtonSoll);
        }

        private void ButtonSchritt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            StartEingabe(ButtonSchritt);
        }

        private void ButtonAbweichung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (DataGrid.SelectedIndex > 0) StartEingabe(ButtonAbweichung);
        }

        public bool EnterDelegate()
        {
            D.PreventFocusLost = false;
            TextBox.Visibility = Visibility.Hidden;
            int Roh = DM.UnitStringToRoh(TextBox.Text);
            // leer oder ungültig: der alte Wert bleibt
            if (Roh == int.MaxValue) return CancelDelegate();
            if (EditButton == ButtonSoll) Aufnahme.SollRoh = Roh;
            // Writes the static field too, so the next Init starts with this step.
            if (EditButton == ButtonSchritt) Aufnahme.SchrittRoh = SchrittRoh = Roh;
            // A deviation counts as an edit only when it differs from the stored value.
            if (EditButton == ButtonAbweichung && DataGrid.SelectedIndex > 0 && Lst[DataGrid.SelectedIndex].iAbweichungRoh != Roh)
            {
                Lst[DataGrid.SelectedIndex].iAbweichungRoh = Roh;
                KorrEdited = true;
                DataGrid.Items.Refresh();
            }
            ShowWerte();
            return true;
        }

        public bool CancelDelegate()
        {
            D.PreventFocusLost = false;
            TextBox.Visibility = Visibility.Hidden;
            ShowWerte();
            return true;
        }
        //----- Eingabe ENDE -----

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering uses the sign flag of the current unit and the decimal places of the
            // forced resolution.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled((TextBox)sender, e.Key, D.bVkEinheit[(int)D.Einheit], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Tools.Edit.NT.TB = (TextBox)sender;
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus cannot leave the text box while PreventFocusLost is set by StartEingabe.
            e.Handled = D.PreventFocusLost;
        }

        private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The page also keeps focus while the flag is set; both delegates clear it.
            e.Handled = D.PreventFocusLost;
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }
    }
}
