/*
 * Records pairs of height and lateral deviation in a KorrAufnahme while the page is open, and
 * shows the span of the deviations. The calling menu, read once when the page is created, decides
 * the target. It is either the factory X table (0), the user X table (1), or a measurement from
 * the main screen (-1) that is never stored. Each deviation is typed on the numeric keypad, and
 * EnterDelegate inserts it at the current position Abl.AktPos. The display resolution is forced to
 * a0001 while the page is open and restored on both close paths.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Rechtwinkligkeit entlang der Säule: an jeder angefahrenen Höhe wird die seitliche
    /// Abweichung (Messuhr am Winkelnormal) eingegeben; Ergebnis ist die Spanne. Aus dem
    /// Service-Menü wird so die X-Tabelle des Werks (0), aus den Korrekturen die des Anwenders (1)
    /// aufgenommen und mit Ok gespeichert.
    /// </summary>
    public partial class PageRechtWink : Page
    {
        /// <summary>
        /// Copied at construction, so the target table stays fixed for the page's lifetime.
        /// </summary>
        private D.tMenü CallMenü = D.CallMenü;
        // -1: Messung vom Hauptbild, 0 Werk, 1 Anwender
        public int FactCust = -1;
        public KorrAufnahme Aufnahme = new KorrAufnahme(new List<XKorrZeile>(), false);
        public D.tAuflösung AuflösungMem = D.Auflösung;

        public PageRechtWink()
        {
            InitializeComponent();
            if (CallMenü == D.tMenü.mMenüService) FactCust = 0;
            if (CallMenü == D.tMenü.mMenüKorrekturen) FactCust = 1;
            if (FactCust == 0) LblHeader.Content = LblTxtXKorrWerk.Content;
            if (FactCust == 1) LblHeader.Content = LblTxtXKorrKunde.Content;
            DataGrid.CanUserAddRows = false;
            TextBox.Visibility = Visibility.Hidden;
            // Forces the resolution for the page. The previous value is kept in AuflösungMem and
            // written back by CloseCancel and CloseOk.
            D.Auflösung = D.tAuflösung.a0001;
            ShowWerte();
        }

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
            return true;
        }

        public void CloseCancel()
        {
            D.Auflösung = AuflösungMem;
        }

        public void CloseOk()
        {
            D.Auflösung = AuflösungMem;
            // A measurement started from the main screen is discarded; only tables 0 and 1 are
            // stored.
            if (FactCust < 0) return;
            // The recorded list replaces the table. It is then written to the binary file for that
            // table and exported as a text file.
            DM.LstXKorrektur[FactCust] = Aufnahme.Lst;
            F.SaveLstXKorrBinData(FactCust, FactCust == 1 ? D.XKorrCustBinFileName : D.XKorrFactBinFileName);
            // Only the factory table gets a new date and is sent with DM.SendXKorrData.
            if (FactCust == 0)
            {
                D.sDateKorr = DateTime.Now.ToString("d");
                DM.SendXKorrData(false);
            }
            F.ExportXKorrTxtFile(FactCust);
        }

        public void NewZVal()
        {
            LblInVal.Content = DM.RohToUnitString(Abl.AktPos);
        }

        void ShowWerte()
        {
            // A span needs two points, so with 0 or 1 rows the result stays blank and Ok stays
            // disabled.
            LblErgebnis.Content = Aufnahme.Lst.Count > 1 ? DM.RohToUnitString(KorrAufnahme.SpanneRoh(Aufnahme.Lst)) : "";
            ButtonLöschen.IsEnabled = DataGrid.SelectedIndex >= 0;
            App.AppWindow.ButtonOk.IsEnabled = Aufnahme.Lst.Count > 1;
            // List<T> raises no change events, so the grid is rebound and refreshed after every
            // change.
            DataGrid.ItemsSource = Aufnahme.Lst;
            DataGrid.Items.Refresh();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ButtonLöschen.IsEnabled = DataGrid.SelectedIndex >= 0;
        }

        private void ButtonLöschen_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (DataGrid.SelectedIndex < 0 || Tools.Edit.NumTastActive) return;
            // The row index in the grid is the index in Aufnahme.Lst, because the grid is bound
            // directly to that list.
            Aufnahme.Lst.RemoveAt(DataGrid.SelectedIndex);
            ShowWerte();
        }

        //----- Eingabe ANFANG -----
        // Eingabe der Abweichung nimmt den Punkt an der aktuellen Position auf
        private void ButtonAbweichung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            TextBox.Text = "";
            TextBox.Visibility = Visibility.Visible;
            // Keeps keyboard focus in the text box while the keypad is open. Both delegates clear
            // the flag again.
            D.PreventFocusLost = true;
            Tools.Edit.ShowNumTast(App.AppWindow, 400, 450, true, TextBox);
            Tools.Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(EnterDelegate));
            Tools.Edit.NT.SetCancelDelegate(new Tools.NumTastatur.NumTastCancelDelegate(CancelDelegate));
            // Ok is enabled so it can confirm the entry: while the keypad is open, HandleOk hides
            // it and runs the enter delegate instead of closing the page.
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        public bool EnterDelegate()
        {
            D.PreventFocusLost = false;
            TextBox.Visibility = Visibility.Hidden;
            double Wert = D.StrToDouble(TextBox.Text);
            // int.MaxValue marks input that could not be read. In that case nothing is inserted,
            // but the entry still closes.
            if (Wert != int.MaxValue)
            {
                // vom Hauptbild gemessen: ohne die Abweichung der X-Tabellen an der Höhe
                Aufnahme.Einfügen(Abl.AktPos, FactCust < 0 ? DM.XKorrigiert(Abl.AktPos, DM.UnitToRoh(Wert)) : DM.UnitToRoh(Wert));
                // The last accepted entry is shown on the button.
                ButtonAbweichung.Content = TextBox.Text;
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
            // Key filtering uses the sign flag of the current unit and the number of decimal
            // places of the forced resolution in that unit.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled((TextBox)sender, e.Key, D.bVkEinheit[(int)D.Einheit], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Points the keypad at this text box.
            Tools.Edit.NT.TB = (TextBox)sender;
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost;
        }

        private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost;
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Suppresses the window bounce at the grid's scroll limit.
            e.Handled = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }
    }
}
