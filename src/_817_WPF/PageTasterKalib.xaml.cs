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

        public PageTasterKalib()
        {
            InitializeComponent();
            LblNormal.Content = DM.RohToUnitString(D.KalibDurchmBohrung);
            App.AppWindow.ButtonOk.IsEnabled = false;
            Tools.Buttons.SetBlinkButton(ButtonBohrungUnten);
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
        }

        public void CloseOk()
        {
            Tools.Buttons.ResetBlinkButton();
            if (Kalib.Fertig) Kalib.Übernehmen();
        }

        //----- Messen ANFANG -----
        void Start(Abl.tMessaufgabe Ma)
        {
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
        }

        public void NeuMesswert(int AntastPos)
        {
            if (Messaufgabe == Abl.tMessaufgabe.maBohrungUnten)
            {
                Kalib.PosVonObenRoh = AntastPos;
                LblValOben.Content = DM.RohToUnitString(AntastPos);
            }
            if (Messaufgabe == Abl.tMessaufgabe.maBohrungOben)
            {
                Kalib.PosVonUntenRoh = AntastPos;
                LblValUnten.Content = DM.RohToUnitString(AntastPos);
            }
            Messaufgabe = Abl.tMessaufgabe.maNone;
            if (Kalib.Fertig) LblTaster.Content = DM.RohToUnitString(Kalib.TasterDurchmesserRoh);
            else if (Kalib.PosVonObenRoh == int.MaxValue) Tools.Buttons.SetBlinkButton(ButtonBohrungUnten);
            else Tools.Buttons.SetBlinkButton(ButtonBohrungOben);
            App.AppWindow.ButtonOk.IsEnabled = Kalib.Fertig;
        }
        //----- Messen ENDE -----

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }
    }
}
