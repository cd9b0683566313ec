/*
 * Lets the user edit the two diameters of the calibration standard, bore and shaft, which are held
 * as raw increments. Working copies start from D's values and are shown as unit strings on two
 * buttons. A button press opens its text box with the on-screen number pad; Enter converts the
 * typed value back to raw, and Cancel drops it. Only CloseOk writes the copies back to D, so
 * CloseCancel leaves the stored values as they were.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Maße des Kalibriernormals (Bohrung und Welle, Rohwerte in D.KalibDurchmBohrung/Welle),
    /// gebraucht von der Tasterkalibrierung und der Wiederholmessung.
    /// </summary>
    public partial class PageKalibNormal : Page
    {
        // Arbeitskopien, D wird erst in CloseOk geschrieben
        private int KalibDurchmBohrung = D.KalibDurchmBohrung;
        private int KalibDurchmWelle = D.KalibDurchmWelle;

        public PageKalibNormal()
        {
            InitializeComponent();
            // Both boxes start hidden, and stay hidden except during an entry; EnterDelegate uses
            // their visibility to tell which of the two values is being edited.
            TextBoxBohrung.Visibility = Visibility.Collapsed;
            TextBoxWelle.Visibility = Visibility.Collapsed;
            // The unit label is set once here, so it follows the unit that was set when the page
            // opened.
            LblEinheit.Content = D.aLabelEinheit[(int)D.Einheit];
            ShowWerte();
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        void ShowWerte()
        {
            ButtonBohrung.Content = DM.RohToUnitString(KalibDurchmBohrung);
            ButtonWelle.Content = DM.RohToUnitString(KalibDurchmWelle);
        }

        public bool HandleCancel()
        {
            // With the number pad open, Cancel only closes it and runs its cancel delegate
            // (CancelDelegate), then returns false; with no pad open it returns true.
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
            // Same as HandleCancel, but OK runs the enter delegate, so OK stores the typed value
            // just as the pad's Enter key would.
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearEnterDelegate();
                return false;
            }
            return true;
        }

        public void CloseCancel()
        {
        }

        public void CloseOk()
        {
            D.KalibDurchmBohrung = KalibDurchmBohrung;
            D.KalibDurchmWelle = KalibDurchmWelle;
        }

        //----- Eingabe ANFANG -----
        void StartEingabe(Button Btn, TextBox TB)
        {
            // A second button press while the pad is open does nothing, so at most one text box is
            // visible at a time.
            if (Tools.Edit.NumTastActive) return;
            // The box starts with the displayed value, so Enter with untouched text keeps the same
            // number in the shown resolution.
            TB.Text = Btn.Content.ToString();
            TB.Visibility = Visibility.Visible;
            Tools.Edit.ShowNumTast(App.AppWindow, 260, 700, false, TB);
            Tools.Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(EnterDelegate));
            Tools.Edit.NT.SetCancelDelegate(new Tools.NumTastatur.NumTastCancelDelegate(CancelDelegate));
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        private void ButtonBohrung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            StartEingabe(ButtonBohrung, TextBoxBohrung);
        }

        private void ButtonWelle_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            StartEingabe(ButtonWelle, TextBoxWelle);
        }

        public bool EnterDelegate()
        {
            // int.MaxValue: keine Zahl, der alte Wert bleibt
            double Bohrung = D.StrToDouble(TextBoxBohrung.Text), Welle = D.StrToDouble(TextBoxWelle.Text);
            if (TextBoxBohrung.Visibility == Visibility.Visible && Bohrung != int.MaxValue) KalibDurchmBohrung = DM.UnitToRoh(Bohrung);
            if (TextBoxWelle.Visibility == Visibility.Visible && Welle != int.MaxValue) KalibDurchmWelle = DM.UnitToRoh(Welle);
            // Enter finishes like Cancel: both boxes are hidden and the buttons are redrawn from
            // the working copies.
            return CancelDelegate();
        }

        public bool CancelDelegate()
        {
            TextBoxBohrung.Visibility = Visibility.Collapsed;
            TextBoxWelle.Visibility = Visibility.Collapsed;
            ShowWerte();
            return true;
        }
        //----- Eingabe ENDE -----

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are filtered for the current unit and for the number of decimals of the set
            // resolution in that unit.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled((TextBox)sender, e.Key, D.bVkEinheit[(int)D.Einheit], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk);
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
    }
}
