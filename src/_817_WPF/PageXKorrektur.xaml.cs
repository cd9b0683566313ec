/*
 * Shows and edits the X correction points in DM.LstXKorrektur[FactCust], where each row pairs a
 * raw machine position with a raw deviation. Init selects the list and queues device actions
 * through DM. When the points still have to be read, Init shows a wait overlay until
 * ListReadedXKorrFacts fills the grid. An edit runs through StartEdit, the on-screen keypad and
 * EnterDelegate, which converts the millimetre text back to raw values, re-sorts the list and
 * rebinds the grid. While the page is open the resolution is set to a0001; both Close methods
 * restore it, and CloseOk also saves the list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für PageXKorrektur.xaml
    /// </summary>
    public partial class PageXKorrektur : Page
    {
        public int EditIndex;
        public byte FactCust = 0;
        public bool Measuring = false;
        public int MessIdx = 0;
        public int NullVal = 0;
        /// <summary>
        /// Field initialisers run before the constructor body, so this holds the resolution that
        /// was active before the constructor switches D.Auflösung to a0001.
        /// </summary>
        public D.tAuflösung AuflösungMem = D.Auflösung;
        public bool AbwZuGross = false;
        public TextBox LastChangedTextBox;
        /// <summary>
        /// These flags say whether the next LostFocus of each box should record that box in
        /// LastChangedTextBox.
        /// </summary>
        public bool TextBoxMaschinenposChanged = false;
        public bool TextBoxAbweichungChanged = false;
        /// <summary>
        /// Set by EnterDelegate once a row has really changed. It decides whether CloseOk sends and
        /// exports the data, and whether HandleCancel disables Ok again.
        /// </summary>
        public bool KorrEdited = false;

        public PageXKorrektur()
        {
            InitializeComponent();

            DataGrid.EnableColumnVirtualization = true;
            DataGrid.EnableRowVirtualization = true;
            CanvasTexte.Visibility = Visibility.Hidden;

            CanvasEingabe.Visibility = Visibility.Hidden;
            Thickness thicknessCanvasEingabeMargin = CanvasEingabe.Margin;
            thicknessCanvasEingabeMargin.Left = 0;
            CanvasEingabe.Margin = thicknessCanvasEingabeMargin;

            CanvasBitteWarten.Visibility = Visibility.Hidden;
            Thickness thickness = CanvasBitteWarten.Margin;
            thickness.Left = 80;
            CanvasBitteWarten.Margin = thickness;

            DataGrid.CanUserAddRows = false;
            D.Auflösung = D.tAuflösung.a0001;
            App.AppWindow.ButtonOk.IsEnabled = false;
            // Each value button sits 18 units above its text box. The boxes stay hidden until
            // ButtonWert_Click shows one for editing.
            Canvas.SetTop(ButtonMaschinenpos, Canvas.GetTop(TextBoxMaschinenpos) - 18);
            Canvas.SetTop(ButtonAbweichung, Canvas.GetTop(TextBoxAbweichung) - 18);
            TextBoxMaschinenpos.Visibility = Visibility.Hidden;
            TextBoxAbweichung.Visibility = Visibility.Hidden;
            BorderAnweisung.Visibility = Visibility.Hidden;
        }
        internal string Status
        {
            get { return LblHeader.Content.ToString(); }
            set
            {
                // The setter marshals onto the page's dispatcher so it can be called from other
                // threads; the getter reads the label directly and so must run on the UI thread.
                Dispatcher.Invoke(new Action(() =>
                    {
                        LblHeader.Content = value;
                    }));
            }
        }
        // Seite initialisieren
        public void Init(byte factCust)
        {
            // Must be set before DataGridRefresh, which binds the grid to the list at this index.
            FactCust = factCust;
            DM.AddNextAction(DM.tAction.aGetCalibDate);
            Thickness thickness = DataGrid.Margin;
            thickness.Top = 291;
            DataGrid.Margin = thickness;
            DataGrid.Height = 434;

            Color CanvasFooterCol = (ButtonU4.Background as SolidColorBrush).Color;
            ButtonAntastungOben.IsEnabled = false;
            ButtonAntastungUnten.IsEnabled = false;
            ButtonZurück.IsEnabled = false;

            DataGridRefresh();
            CtrlButtonsEnabled();
            // alle Korrekturpunkte lesen
            if (D.CallMenü == D.tMenü.mMenüService)
            {
                // Reading is requested only from the service menu and only if the points were not
                // read yet. The list is emptied first, and the wait overlay stays up until
                // ListReadedXKorrFacts hides it.
                if (!DM.XKorrReaded)
                {
                    // bei Menü Taster-K
                    DM.LstXKorrektur[FactCust].Clear();
                    DM.AddNextParamAction(DM.tAction.aGetAllXCorrFacts, new byte[2], 2);
                    CanvasBitteWarten.Visibility = Visibility.Visible;
                }
                else ListReadedXKorrFacts();
            }
            else ListReadedXKorrFacts();
        }
        
        // alle Korrekturpunkte wurden gelesen
        public void ListReadedXKorrFacts()
        {
            CanvasBitteWarten.Visibility = Visibility.Hidden;
            // Appends the correction date in brackets to the header; each call appends it again.
            LblHeader.Content += " (" + D.sDateKorr + ")";
            ButtonEdit.IsEnabled = true;
            CtrlButtonsEnabled();
            DataGridRefresh();
            // Selecting the first row fills the value labels through
            // DataGrid_SelectedCellsChanged.
            DataGrid.SelectedIndex = 0;
        }

        // Ok-Button freigeben
        private void CtrlOkEnabled()
        {
            int cnt = 0;
            for (int i = 0; i < DM.LstXKorrektur[FactCust].Count; i++)
            {
                // Int32.MaxValue as the raw deviation marks a point without a value. Example:
                // deviations 5, MaxValue and -3 give cnt 2, which enables Ok and disables
                // ButtonTasterkalibrierung.
                if (DM.LstXKorrektur[FactCust][i].iAbweichungRoh != Int32.MaxValue)
                {
                    cnt++;
                }
            }

            // Ok needs at least two points with a value; ButtonTasterkalibrierung is enabled only
            // when no point has one.
            App.AppWindow.ButtonOk.IsEnabled = cnt > 1;
            App.AppWindow.ButtonTasterkalibrierung.IsEnabled = cnt == 0;
        }

        // Seite lädt
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        // Button Ok / (Tastatureingabe)
        public bool HandleOk()
        {
            // While the input canvas is open, Ok commits the keypad entry instead of leaving the
            // page; returning false keeps the page open.
            if (CanvasEingabe.Visibility == Visibility.Visible)
            {
                Tools.Edit.HideNumTast();
                EnterDelegate();
                EnableButtons(true);
                return false;
            }
            else
            {
                return true;
            }
        }

        // Button Abbruch
        public bool HandleCancel()
        {
            if (CanvasEingabe.Visibility == Visibility.Visible)
            {
                CanvasEingabe.Visibility = Visibility.Hidden;
                Tools.Edit.HideNumTast();
                EnableButtons(true);
                // StartEdit enabled Ok; if no edit has been committed yet, Ok goes back to
                // disabled.
                if (!KorrEdited) App.AppWindow.ButtonOk.IsEnabled = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        public void CloseCancel()
        {
            D.Auflösung = AuflösungMem;
        }

        // Seite wird verlassen
        public void CloseOk()
        {
            D.Auflösung = AuflösungMem;
            string FileName;
            // Index 1 uses D.XKorrCustBinFileName; every other index uses D.XKorrFactBinFileName.
            if (FactCust == 1) FileName = D.XKorrCustBinFileName;
            else FileName = D.XKorrFactBinFileName;

            // The binary file is written on every Ok, whether or not anything was edited; the
            // sending and the text export below need KorrEdited.
            F.SaveLstXKorrBinData(FactCust, FileName);
            if (KorrEdited)
            {
                // Only index 0 sets the correction date to today's short date and sends the data
                // through DM.
                if (FactCust == 0)
                {
                    D.sDateKorr = DateTime.Now.ToString("d");
                    DM.SendXKorrData(false);
                }
                F.ExportXKorrTxtFile(FactCust);
            }
        }

        // refreshed Korrektiurliste
        public void DataGridRefresh()
        {
            // Headers are copied from the page's labels so the grid shows the same texts as those
            // labels.
            DataGrid.Columns[0].Header = LblTxtMaschinenPos.Content;
            DataGrid.Columns[1].Header = LblTxtAbweichung.Content;
            // The source is set again on every refresh because EnterDelegate replaces the list
            // object with a sorted copy; Items.Refresh alone would keep showing the old list.
            DataGrid.ItemsSource = DM.LstXKorrektur[FactCust];
            DataGrid.Items.Refresh();
            DataGrid.Columns[0].Width = 171;
            DataGrid.Columns[1].Width = 171;
        }

        // In der Liste wurde geklickt
        private void DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Each click starts from an empty selection; DataGrid_PreviewMouseUp then re-checks
            // the Edit button.
            DataGrid.UnselectAll();
        }

        // Selektierte Zelle hat sich auf ein neue geändert
        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (DataGrid.SelectedIndex >= 0)
            {
                // The labels show the row's unit strings with D.charsToTrim removed from both
                // ends, and MessIdx follows the selected row.
                LblMaschinenPos.Content = DM.LstXKorrektur[FactCust][DataGrid.SelectedIndex].MaschPosInUnitStr.Trim(D.charsToTrim);
                LblAbweichung.Content = DM.LstXKorrektur[FactCust][DataGrid.SelectedIndex].KorrValInUnitStr.Trim(D.charsToTrim);
                MessIdx = DataGrid.SelectedIndex;
            }
        }

        // Rückmeldung am Listenrand unterdrücken
        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the window when touch scrolling
            // reaches the end of the list.
            e.Handled = true;
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Edit mode starts only when focus lands on a cell.
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                DataGrid grid = (DataGrid)sender;
                grid.BeginEdit(e);
            }
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (CanvasEingabe.Visibility == Visibility.Hidden)
            {
                StartEdit();
            }
        }

        // Edit Knopf wird gedrückt (Start)
        private void StartEdit()
        {
            // Nothing opens without a selected row.
            if (DataGrid.SelectedIndex >= 0)
            {
                EditIndex = DataGrid.SelectedIndex;
                CanvasEingabe.Visibility = Visibility.Visible;
                // Raw values are shown in millimetres, using the format of the current resolution,
                // which is a0001 while this page is open.
                TextBoxMaschinenpos.Text = DM.RohToMm(DM.LstXKorrektur[FactCust][DataGrid.SelectedIndex].iMaschinenPosRoh).ToString(D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.tEinheit.eMm].Format);
                TextBoxAbweichung.Text = DM.RohToMm(DM.LstXKorrektur[FactCust][DataGrid.SelectedIndex].iAbweichungRoh).ToString(D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.tEinheit.eMm].Format);
                ButtonMaschinenpos.Content = TextBoxMaschinenpos.Text;
                ButtonAbweichung.Content = TextBoxAbweichung.Text;
                LastChangedTextBox = null;
                // Both flags start as true, so leaving either box for the first time records it in
                // LastChangedTextBox.
                TextBoxMaschinenposChanged = true;
                TextBoxAbweichungChanged = true;
                TextBoxMaschinenpos.Visibility = Visibility.Visible;
                TextBoxAbweichung.Visibility = Visibility.Hidden;
                // The keypad opens at 90,300 aimed at the position box, and the next line routes
                // its Enter key to EnterDelegate.
                Tools.Edit.ShowNumTast(App.AppWindow, 90, 300, true, TextBoxMaschinenpos);
                Tools.Edit.NT.SetEnterDelegate(EnterDelegate);

                // Ok is enabled so the entry can be committed through HandleOk; the other buttons
                // stay disabled until the edit ends.
                App.AppWindow.ButtonOk.IsEnabled = true;
                EnableButtons(false);
            }
        }

        // Messpunkt in Tastatur wird eingegeben / Tastatur >ENTER< wird gedrückt 
        public bool EnterDelegate()
        {
            XKorrZeile EditKorrZeile = new XKorrZeile();
            // Both boxes are read as millimetres and converted back to raw units before they are
            // compared with the stored row.
            EditKorrZeile.iMaschinenPosRoh = DM.mmToRoh(D.StrToDouble(TextBoxMaschinenpos.Text));
            EditKorrZeile.iAbweichungRoh = DM.mmToRoh(D.StrToDouble(TextBoxAbweichung.Text));

            // The row is written only if at least one raw value changed, so confirming unchanged
            // text neither marks the list as edited nor re-sorts it.
            if (EditKorrZeile.iMaschinenPosRoh != DM.LstXKorrektur[FactCust][EditIndex].iMaschinenPosRoh ||
                EditKorrZeile.iAbweichungRoh != DM.LstXKorrektur[FactCust][EditIndex].iAbweichungRoh)
            {
                KorrEdited = true;

                DM.LstXKorrektur[FactCust][EditIndex].iMaschinenPosRoh = EditKorrZeile.iMaschinenPosRoh;
                DM.LstXKorrektur[FactCust][EditIndex].iAbweichungRoh = EditKorrZeile.iAbweichungRoh;
                // OrderBy builds a new list sorted by machine position. It keeps the same row
                // objects, which must be a class for the assignments above to compile, so the
                // edited row is still the same object.
                DM.LstXKorrektur[FactCust] = DM.LstXKorrektur[FactCust].OrderBy(o => o.iMaschinenPosRoh).ToList();

                DataGridRefresh();
                if (DataGrid.SelectedItems.Count == 1)
                {
                    // When exactly one row is selected, EditIndex becomes that row's index after
                    // sorting. Example: moving row 2 past every other position puts it last, and
                    // EditIndex follows it there.
                    EditIndex = DataGrid.Items.IndexOf(DataGrid.SelectedItems[0]);
                }
                DataGrid.ScrollIntoView(DataGrid.Items[EditIndex]);
            }

            // The canvas is hidden whether or not anything changed.
            CanvasEingabe.Visibility = Visibility.Hidden;

            // Ok-Button freigeben (Beenden) ?
            CtrlOkEnabled();
            return true;
        }

        private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When D.PreventFocusLost is set, handling the event cancels the focus change, so
            // keyboard focus stays where it is.
            e.Handled = D.PreventFocusLost;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The boxes hold millimetres (see StartEdit), so the millimetre digit limits apply.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled((TextBox)sender, e.Key, D.bVkEinheit[(int)D.tEinheit.eMm], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.tEinheit.eMm].Nk);
            // The flags mark which box received the key and clear the other, so TextBox_LostFocus
            // records only the box that was typed in.
            TextBoxMaschinenposChanged = sender == TextBoxMaschinenpos;
            TextBoxAbweichungChanged = sender == TextBoxAbweichung;
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keypad output goes to whichever box currently has focus.
            Tools.Edit.NT.TB = (TextBox)sender;
        }

        // Messpunkt wird in der Tastatur geändert
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender == TextBoxMaschinenpos)
            {
                if (TextBoxMaschinenposChanged)
                {
                    double value;
                    Double.TryParse(TextBoxMaschinenpos.Text, out value);
                    TextBoxMaschinenposChanged = false;
                    LastChangedTextBox = TextBoxMaschinenpos;
                }
                // Leaving a box hides it again, and its value button shows in its place.
                TextBoxMaschinenpos.Visibility = Visibility.Hidden;
            }
            if (sender == TextBoxAbweichung)
            {
                if (TextBoxAbweichungChanged)
                {
                    double value = D.StrToDouble(TextBoxAbweichung.Text);
                    TextBoxAbweichungChanged = false;
                    LastChangedTextBox = TextBoxAbweichung;
                }
                TextBoxAbweichung.Visibility = Visibility.Hidden;
            }
            // Both buttons copy the box texts after any focus loss, so they show the values typed
            // so far.
            ButtonMaschinenpos.Content = TextBoxMaschinenpos.Text;
            ButtonAbweichung.Content = TextBoxAbweichung.Text;
        }

        private void CtrlButtonsEnabled()
        {
            if (DataGrid.SelectedItems.Count > 0)
            {
                // Edit is enabled only when the first selected row is not row 0. Example:
                // selecting row 0 gives IndexOf 0 and disables Edit.
                ButtonEdit.IsEnabled = DataGrid.Items.IndexOf(DataGrid.SelectedItems[0]) > 0;
            }
            else
            {
                ButtonEdit.IsEnabled = false;
            }
        }

        private void EnableButtons(bool Enable)
        {
            ButtonEdit.IsEnabled = Enable;
            // Disabling takes effect at once; enabling re-checks the selection instead of simply
            // turning the button on.
            if (Enable)
            {
                CtrlButtonsEnabled();
            }
        }

        private void DataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            CtrlButtonsEnabled();
        }

        // Es wird auf den Wert in dem TextBox gedrückt
        private void ButtonWert_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Shows the box behind the pressed value button and points the keypad at it; focusing
            // it and selecting all lets the next key replace the whole value.
            if (sender == ButtonMaschinenpos)
            {
                TextBoxMaschinenpos.Visibility = Visibility.Visible;
                Tools.Edit.NT.TB = TextBoxMaschinenpos;
            }
            if (sender == ButtonAbweichung)
            {
                TextBoxAbweichung.Visibility = Visibility.Visible;
                Tools.Edit.NT.TB = TextBoxAbweichung;
            }
            Tools.Edit.NT.TB.Focus();
            Tools.Edit.NT.TB.SelectAll();
        }

        private void CanvasLowerMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse down here is only passed to the help check.
            if (!D.ShowHelp(sender, e)) return;
        }
    }
}
