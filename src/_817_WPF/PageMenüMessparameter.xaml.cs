/*
 * Lets the user edit the measurement parameters on local copies of D's values, which are written
 * back to D only in CloseOk. Each button shows its value through a lookup table indexed by the
 * enum's numeric value. Cycling buttons step to the next value and wrap after a fixed count. The
 * resolution label depends on both resolution and unit, so changing the unit redraws it. Every
 * click handler returns early when D.ShowHelp reports true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static _817_WPF.D;
using static _817_WPF.F;
using static _817_WPF.M;

namespace _817_WPF
{
    public partial class PageMenüMessparameter : Page
    {
        tEinheit Einheit               = D.Einheit;
        tEntprellzeit Entprellzeit     = D.Entprellzeit;
        tAntastGeschw AntastGeschw     = D.AntastGeschw;
        tAuflösung Auflösung           = D.Auflösung;
        bool Abhebung           = D.Abhebung;
        bool Signalton          = D.Signalton;
        bool WinkelDezimal      = D.WinkelDezimal;

        public PageMenüMessparameter() {
            InitializeComponent();
            ButtonEinheit.Content = aLabelEinheit[(int)Einheit];
            ButtonEntprellzeit.Content = aEntprellzeit[(int)Entprellzeit].Label;
            ButtonAntastGeschw.Content = aAntastGeschw[(int)AntastGeschw].Label;
            // The label is looked up by resolution and then by unit; at construction D.Einheit
            // equals the local copy.
            ButtonAuflösung.Content = aAuflösung[(int)Auflösung].aAuflösungUnit[(int)D.Einheit].Label;
            // BoolToInt selects the aWinkel entry that matches the decimal flag.
            ButtonWinkeldarstellung.Content = aWinkel[BoolToInt(WinkelDezimal)];
            // Sets each on/off button to show its current flag.
            Tools.Buttons.SetOkButton (ButtonAbhebung, Abhebung);
            Tools.Buttons.SetOkButton(ButtonSignalton, Signalton);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            Tools.Translate.TranslateChildControls(this);
        }

        public void CloseCancel() {
            // Changes not yet saved       
        }

        public void CloseOk() {
            // Changes will be saved       
            D.Einheit           = Einheit;
            D.Entprellzeit      = Entprellzeit;
            D.AntastGeschw      = AntastGeschw;
            D.Auflösung         = Auflösung;
            D.Abhebung          = Abhebung;
            D.Signalton         = Signalton;
            D.WinkelDezimal     = WinkelDezimal;
        }

        private void ButtonEntprellzeit_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            Entprellzeit = Entprellzeit + 1; 
            // Wraps once the numeric value reaches 5; for example, 4 + 1 = 5 gives m05s.
            if ((int)Entprellzeit >= 5) Entprellzeit = tEntprellzeit.m05s;
            ButtonEntprellzeit.Content = aEntprellzeit[(int)Entprellzeit].Label;

        }

        private void ButtonEinheit_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;
            // When only millimetres are allowed, the click is ignored and the unit stays
            // unchanged.
            if (D.EinheitAllowed == tEinheitAllowed.eMm) return;

            if (Einheit == tEinheit.eInch) Einheit = tEinheit.eMm; else Einheit = tEinheit.eInch;
            ButtonEinheit.Content = aLabelEinheit[(int)Einheit];
            // Resolution labels differ per unit, so this label is read again for the new unit.
            ButtonAuflösung.Content = aAuflösung[(int)Auflösung].aAuflösungUnit[(int)Einheit].Label;
        }

        private void ButtonAntastGeschw_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            AntastGeschw = AntastGeschw + 1;
            // Six steps, so 5 + 1 = 6 wraps to a0.
            if ((int)AntastGeschw >= 6) AntastGeschw = tAntastGeschw.a0;
            ButtonAntastGeschw.Content = aAntastGeschw[(int)AntastGeschw].Label;

        }

        private void ButtonAuflösung_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            Auflösung = Auflösung + 1; 
            // Wraps to a01 once the value reaches 5.
            if ((int)Auflösung >= 5) Auflösung = tAuflösung.a01;
            ButtonAuflösung.Content = aAuflösung[(int)Auflösung].aAuflösungUnit[(int)Einheit].Label;

        }

        private void ButtonAbhebung_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            // Passed by ref, so the helper changes the field itself along with the button.
            Tools.Buttons.ToggleOkButton (ButtonAbhebung, ref Abhebung);
        }

        private void ButtonSignalton_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonSignalton, ref Signalton);

        }
        private void ButtonWinkeldarstellung_Click(object sender, RoutedEventArgs e) {
            if (D.ShowHelp(sender, e)) return;

            WinkelDezimal = !WinkelDezimal;
            ButtonWinkeldarstellung.Content = aWinkel[BoolToInt(WinkelDezimal)];

        }

        /// <summary>
        /// A press on the grid goes to ShowHelp and the result is ignored.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
            D.ShowHelp(sender, e);
        }


    }


}
