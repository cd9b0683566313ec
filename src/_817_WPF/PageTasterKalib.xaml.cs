/*
 * Calibrates the probe by touching the bore of the calibration standard in two directions and
 * collecting both positions per probe tip in a TasterKalibrierung. A button click sets the task in
 * Messaufgabe and hands it to Abl.NextMessaufgabe. The next NeuMesswert call stores the touch
 * position and clears the task, so only one touch is pending at a time. Ok becomes available once
 * either tip has both positions, and CloseOk then calls Übernehmen. CloseCancel only restores the
 * single or double probe choice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Tasterkalibrierung (mTasterKalib): Bohrung des Kalibriernormals von oben und von unten
    /// antasten, Ok übernimmt die Tasterkonstante für die Messabläufe.
    /// </summary>
    public partial class PageTasterKalib : Page
    {
        public TasterKalibrierung Kalib = new TasterKalibrierung();
        public Abl.tMessaufgabe Messaufgabe = Abl.tMessaufgabe.maNone;
        /// <summary>
        /// Holds the probe type on entry. CloseCancel restores it because ButtonTasterTyp_Click
        /// changes D.DoppeltasterAktiv directly.
        /// </summary>
        bool DoppeltasterAktivAlt = D.DoppeltasterAktiv;

        public PageTasterKalib()
        {
            InitializeComponent();
            LblNormal.Content = DM.RohToUnitString(D.KalibDurchmBohrung);
            // Ok stays off until ShowWerte finds a finished tip.
            App.AppWindow.ButtonOk.IsEnabled = false;
            Tools.Buttons.SetBlinkButton(ButtonBohrungUnten);
            ShowTasterTyp();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        public bool HandleOk()
        {
            return true;
        }

        public bool HandleCancel()
        {
            // The first Cancel aborts a pending touch and keeps the page open. A Cancel with
            // nothing pending closes the page.
            if (Messaufgabe != Abl.tMessaufgabe.maNone)
            {
                Abl.Abort();
                Messaufgabe = Abl.tMessaufgabe.maNone;
                return false;
            }
            return true;
        }

        public void CloseCancel()
        {
            Tools.Buttons.ResetBlinkButton();
            D.DoppeltasterAktiv = DoppeltasterAktivAlt;
            App.AppWindow.TasterAnzeigen();
        }

        public void CloseOk()
        {
            Tools.Buttons.ResetBlinkButton();
            // A touch still pending is aborted before the values are taken over.
            if (Messaufgabe != Abl.tMessaufgabe.maNone) Abl.Abort();
            Kalib.Übernehmen();
        }

        //----- Messen ANFANG -----
        void Start(Abl.tMessaufgabe Ma)
        {
            // Ignored while a touch is pending, so a second button press cannot replace the
            // running task.
            if (Messaufgabe != Abl.tMessaufgabe.maNone) return;
            Tools.Buttons.ResetBlinkButton();
            Messaufgabe = Ma;
            Abl.NextMessaufgabe = Ma;
        }

        private void ButtonBohrungUnten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Start(Abl.tMessaufgabe.maBohrungUnten);
        }

        private void ButtonBohrungOben_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Start(Abl.tMessaufgabe.maBohrungOben);
        }

        public void NewZVal()
        {
            LblInVal.Content = DM.RohToUnitString(Abl.AktPos);
            ShowWerte();
        }

        public void NeuMesswert(int AntastPos)
        {
            // Positions arriving without a requested task are dropped.
            if (Messaufgabe == Abl.tMessaufgabe.maNone) return;
            Kalib.NeuMesswert(Messaufgabe == Abl.tMessaufgabe.maBohrungUnten, AntastPos);
            Messaufgabe = Abl.tMessaufgabe.maNone;
            ShowWerte();
            int T = TasterKalibrierung.Taster;
            // The button blinks for the first position of tip T that is still int.MaxValue, which
            // shows the next touch to make. When both positions are set, nothing blinks.
            if (Kalib.PosRoh[T, 0] == int.MaxValue) Tools.Buttons.SetBlinkButton(ButtonBohrungUnten);
            else if (Kalib.PosRoh[T, 1] == int.MaxValue) Tools.Buttons.SetBlinkButton(ButtonBohrungOben);
        }

        // Werte des gewählten Tasters (beim Doppeltaster im Hauptfenster umschaltbar)
        void ShowWerte()
        {
            int T = TasterKalibrierung.Taster;
            LblValOben.Content = DM.RohToUnitString(Kalib.PosRoh[T, 0]);
            LblValUnten.Content = DM.RohToUnitString(Kalib.PosRoh[T, 1]);
            LblTaster.Content = Kalib.Fertig(T) ? DM.RohToUnitString(Kalib.DurchmesserRoh(T)) : "";
            // Ok needs only one tip with both positions, not both tips.
            App.AppWindow.ButtonOk.IsEnabled = Kalib.Fertig(0) || Kalib.Fertig(1);
        }
        //----- Messen ENDE -----

        // Einfach- oder Doppeltaster; beim Doppeltaster wird die Spitze im Hauptfenster gewählt
        private void ButtonTasterTyp_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // The probe type cannot change while a touch is pending.
            if (Messaufgabe != Abl.tMessaufgabe.maNone) return;
            D.DoppeltasterAktiv = !D.DoppeltasterAktiv;
            App.AppWindow.TasterAnzeigen();
            ShowTasterTyp();
            ShowWerte();
        }

        void ShowTasterTyp()
        {
            ButtonTasterTyp.Content = Tools.Translate.TranslateString(D.DoppeltasterAktiv ? "S~Doppeltaster" : "S~Einfachtaster");
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }
    }
}
