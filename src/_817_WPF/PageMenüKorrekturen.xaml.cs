/*
 * Lets the user change the user-correction mode and the Celsius/Fahrenheit display on local
 * copies, which are written back to D only by CloseOk, while CloseCancel leaves D untouched.
 * Clicks on the mode and temperature buttons change the copies and redraw the buttons. The Z and
 * right-angle buttons store the copies in static fields, ask whether to start a new correction
 * when saved data exists, and navigate to the recording page. They then pump messages until that
 * page appears in the main frame. Every click handler first calls D.ShowHelp and stops there when
 * it returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static _817_WPF.D;
using static _817_WPF.F;
using static _817_WPF.M;
using WPFMessageBox;
using CD;

namespace _817_WPF
{
    public partial class PageMenüKorrekturen : Page
    {
        /// <summary>
        /// Working copies, taken from D each time a new page instance is built; the buttons change
        /// only these.
        /// </summary>
        tAnwenderKorrektur AnwenderKorrektur = D.AnwenderKorrektur;
        bool TempAnzeigeCelsius = D.TempAnzeigeCelsius;

        /// <summary>
        /// These are static so the edits outlive this page instance while navigation shows another
        /// page and a new instance is later built.
        /// </summary>
        static tAnwenderKorrektur AnwenderKorrekturMem;
        static bool TempAnzeigeCelsiusMem;

        public PageMenüKorrekturen() {
            InitializeComponent();
            // Coming back from Z or X correction or right-angle recording: restore the unconfirmed
            // edits saved before leaving, not the stored settings.
            if (CallMenü == tMenü.mZKorrektur || CallMenü == tMenü.mXKorrektur || CallMenü == tMenü.mRechtWink) {
                AnwenderKorrektur = AnwenderKorrekturMem;
                TempAnzeigeCelsius = TempAnzeigeCelsiusMem;
            }
            // These text and save controls start hidden on every construction.
            CanvasTexte.Visibility = Visibility.Hidden;
            LblAnwKorrSichern.Visibility = Visibility.Hidden;
            ButtonAnwKorrSichern.Visibility = Visibility.Hidden;
            ShowAnwenderKorrektur();
            if (TempAnzeigeCelsius) ButtonTempAnzeige.Content = "°C"; else ButtonTempAnzeige.Content = "°F";
        }
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            Tools.Translate.TranslateChildControls(this);
        }
        /// <summary>
        /// The button background is the OpacityMask brush of an image on the main window: akNone
        /// uses ImageAbbruch, akX uses ImageT. A value outside these four cases leaves the
        /// background as it was.
        /// </summary>
        void ShowAnwenderKorrektur() {
            switch (AnwenderKorrektur) {
                case tAnwenderKorrektur.akNone:
                    ButtonAnwenderKorrektur.Background = App.AppWindow.ImageAbbruch.OpacityMask; break;
                case tAnwenderKorrektur.akZ:
                    ButtonAnwenderKorrektur.Background = App.AppWindow.ImageZ.OpacityMask; break;
                case tAnwenderKorrektur.akX:
                    ButtonAnwenderKorrektur.Background = App.AppWindow.ImageT.OpacityMask; break;
                case tAnwenderKorrektur.akZX:
                    ButtonAnwenderKorrektur.Background = App.AppWindow.ImageZT.OpacityMask; break;
            }
        }

        public void CloseCancel() {
            // Changes not yet saved       
        }
        /// <summary>
        /// Only these two values are written back, and only here.
        /// </summary>
        public void CloseOk() {
            // Changes will be saved       
            D.AnwenderKorrektur = AnwenderKorrektur;
            D.TempAnzeigeCelsius = TempAnzeigeCelsius;
        }
        private void ButtonKalibriernormal_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(tMenü.mMenüKalibNormal, true);
        }
        private void ButtonTempkomp_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            App.AppWindow.NavigateToMenü(tMenü.mMenüTempKomp, true);
        }
        private void ButtonAnwenderKorrektur_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            // Steps to the next mode and wraps to akNone once the numeric value reaches 4, so the
            // order follows the enum's numeric values; for example, 3 + 1 = 4 gives akNone.
            AnwenderKorrektur = AnwenderKorrektur + 1;
            if ((int)AnwenderKorrektur >= 4) AnwenderKorrektur = tAnwenderKorrektur.akNone;
            ShowAnwenderKorrektur();
        }
        private void ButtonTempAnzeige_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            TempAnzeigeCelsius = !TempAnzeigeCelsius;
            if (TempAnzeigeCelsius) ButtonTempAnzeige.Content = "°C"; else ButtonTempAnzeige.Content = "°F";

        }
        /// <summary>
        /// A press anywhere on the grid goes to ShowHelp; its result is ignored here.
        /// </summary>
        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            D.ShowHelp(sender, e);
        }
        private void ButtonAnwKorrZ_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            // Saved so the constructor can restore them when navigation returns with CallMenü set
            // to the recording page.
            AnwenderKorrekturMem = AnwenderKorrektur;
            TempAnzeigeCelsiusMem = TempAnzeigeCelsius;

            // Stays Yes when there is no existing data, so the recording page starts a new
            // correction without asking. The prompt preselects No.
            MessageBoxResult Result = MessageBoxResult.Yes;
            // Checks entry 1 of LstZKorr, the same number 1 that is passed to Init.
            if (DM.LstZKorr[1].Count > 0) {
                Result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgNewKorr.Content.ToString(), LblMsgDelKorr.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            }
            App.AppWindow.NavigateToMenü(tMenü.mZKorrektur, true);
            // Navigation completes asynchronously, so this loop pumps messages until the frame
            // holds the Z page; casting earlier would give null. The loop does not end if that
            // page never appears. Init then receives the user's answer twice, together with data
            // set 1.
            do DoEvents(); while (App.AppWindow.MainFrame.Content as PageZKorrektur == null);
            (App.AppWindow.MainFrame.Content as PageZKorrektur).Init(false, Result == MessageBoxResult.Yes, 1, Result == MessageBoxResult.Yes);
        }
        private void ButtonAnwKorrRechtw_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            AnwenderKorrekturMem = AnwenderKorrektur;
            TempAnzeigeCelsiusMem = TempAnzeigeCelsius;

            MessageBoxResult Result = MessageBoxResult.Yes;
            // An empty list is first loaded from the custom file, so the question appears whenever
            // stored X data exists.
            if (DM.LstXKorrektur[1].Count == 0) F.LoadLstXKorrBinData(1, XKorrCustBinFileName);
            if (DM.LstXKorrektur[1].Count > 0)
                Result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgNewKorr.Content.ToString(), LblMsgDelKorr.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            // Yes goes to right-angle recording; No keeps the existing data and opens the X
            // correction page on data set 1.
            if (Result == MessageBoxResult.Yes) {
                App.AppWindow.NavigateToMenü(tMenü.mRechtWink, true);
                do DoEvents(); while (App.AppWindow.MainFrame.Content as PageRechtWink == null);
            }
            else {
                App.AppWindow.NavigateToMenü(tMenü.mXKorrektur, true);
                do DoEvents(); while (App.AppWindow.MainFrame.Content as PageXKorrektur == null);
                (App.AppWindow.MainFrame.Content as PageXKorrektur).Init(1);
            }
        }
        /// <summary>
        /// Apart from the help check, this click has no effect.
        /// </summary>
        private void ButtonAnwKorrSichern_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
        }
    }
}
