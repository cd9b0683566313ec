/*
 * Lets the operator pick the active zero point from five buttons and set it from the single
 * position row selected in the main window's data grid. The position of a button in aButton is the
 * zero-point index that is passed to D.NullpunktWählen and compared with D.NullpunktAktiv. The
 * preset at index 4 first needs a value typed on the numeric keypad. The zero-point state in D is
 * copied when the page is created, so CloseCancel can write it back; CloseOk keeps the current
 * state and calls D.SaveLstMesswerte.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Nullpunkte: Maschinennullpunkt (Abs), Werkstücknullpunkte W01-W03 und Preset Pr wählen und
    /// auf den im DataGrid des Hauptfensters gewählten Messwert setzen (Pr mit eingegebenem Wert).
    /// </summary>
    public partial class PageNullpunkte : Page
    {
        // Alte Werte merken (falls abgebrochen wird)
        private readonly int NullpunktAktivMem = D.NullpunktAktiv;
        /// <summary>
        /// Field initializers run before the constructor, so these copies hold the state as it was
        /// when the page opened. Clone gives separate arrays that later writes to D do not touch.
        /// </summary>
        private readonly int[] aNullpunktRohMem = (int[])D.aNullpunktRoh.Clone();
        private readonly int[] aNullpunktMwIdMem = (int[])D.aNullpunktMwId.Clone();
        private readonly Button[] aButton;
        private Messwert PresetMw;

        public PageNullpunkte()
        {
            InitializeComponent();
            // The order must match the zero-point indices: 0 Abs, 1 to 3 for W01 to W03, and 4 for
            // the preset. Anzeigen and ButtonNullpunkt_Click map between button and index by
            // position only.
            aButton = new Button[] { ButtonAbs, ButtonW01, ButtonW02, ButtonW03, ButtonPr };
            TextBoxPreset.Visibility = Visibility.Hidden;
            Anzeigen();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this);
        }

        private void Anzeigen()
        {
            for (int i = 0; i < aButton.Length; i++)
            {
                // Index 0 shows only its name. Every other index appends its stored raw value,
                // converted to unit text with DM.RohToUnitString.
                aButton[i].Content = D.aNullpunkt[i] + (i == 0 ? "" : "  " + DM.RohToUnitString(D.aNullpunktRoh[i]));
                Tools.Buttons.ShowButtonAktive(aButton[i], i == D.NullpunktAktiv);
            }
            App.AppWindow.NullpunktAnzeigen();
            CtrlButtonsEnabled();
        }

        /// <summary>Der im DataGrid gewählte Messwert, wenn es genau eine Position ist.</summary>
        private Messwert Gewählt()
        {
            // Returns null for no selection, for several selected rows, or for a row that is not a
            // position. Any of these keeps ButtonSetzen disabled.
            if (App.AppWindow.DataGrid.SelectedItems.Count != 1) return null;
            Messwert mw = (Messwert)App.AppWindow.DataGrid.SelectedItems[0];
            return mw.IstPosition ? mw : null;
        }

        public void CtrlButtonsEnabled()
        {
            // Abs (index 0) can never be set, and an open keypad also blocks setting.
            ButtonSetzen.IsEnabled = D.NullpunktAktiv > 0 && Gewählt() != null && !Tools.Edit.NumTastActive;
        }

        private void ButtonNullpunkt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            // IndexOf gives the clicked button's position in aButton, which is the zero-point
            // index.
            D.NullpunktWählen(Array.IndexOf(aButton, sender));
            Anzeigen();
        }

        private void ButtonSetzen_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Messwert mw = Gewählt();
            if (mw == null) return;
            if (D.NullpunktAktiv == 4)
            {
                // Preset: der gewählte Messwert soll den eingegebenen Wert zeigen
                PresetMw = mw;
                TextBoxPreset.Text = "";
                TextBoxPreset.Visibility = Visibility.Visible;
                Tools.Edit.ShowNumTast(App.AppWindow, 150, 250, true, TextBoxPreset);
                Tools.Edit.NT.SetEnterDelegate(PresetEnterDelegate);
                Tools.Edit.NT.SetCancelDelegate(PresetCancelDelegate);
                TextBoxPreset.Focus();
                // The button stays disabled until Anzeigen runs again from PresetCancelDelegate.
                ButtonSetzen.IsEnabled = false;
                return;
            }
            // Every zero point except the preset takes the selected value with 0 as the last
            // argument.
            D.NullpunktSetzen(D.NullpunktAktiv, mw, 0);
            Anzeigen();
        }

        public bool PresetEnterDelegate()
        {
            double Wert = D.StrToDouble(TextBoxPreset.Text);
            // A D.StrToDouble result equal to int.MaxValue marks unusable input. Returning false
            // then sets nothing and leaves the keypad to the caller.
            if (Wert == int.MaxValue) return false;
            D.NullpunktSetzen(4, PresetMw, DM.UnitToRoh(Wert));
            return PresetCancelDelegate();
        }

        public bool PresetCancelDelegate()
        {
            Tools.Edit.HideNumTast();
            TextBoxPreset.Visibility = Visibility.Hidden;
            Anzeigen();
            return true;
        }

        private void TextBoxPreset_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost;
        }

        public bool HandleCancel()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }
            return true;
        }

        public bool HandleOk()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.NT.HandleAndClearEnterDelegate();
                // ein ungültiger Wert beendet die Eingabe ohne Preset
                if (TextBoxPreset.Visibility == Visibility.Visible) PresetCancelDelegate();
                return false;
            }
            return true;
        }

        public void CloseCancel()
        {
            // Copying into the existing arrays, rather than replacing them, restores the values
            // inside the same array objects that D holds.
            Array.Copy(aNullpunktRohMem, D.aNullpunktRoh, aNullpunktRohMem.Length);
            Array.Copy(aNullpunktMwIdMem, D.aNullpunktMwId, aNullpunktMwIdMem.Length);
            D.NullpunktWählen(NullpunktAktivMem);
            App.AppWindow.NullpunktAnzeigen();
        }

        public void CloseOk()
        {
            D.SaveLstMesswerte(false);
            App.AppWindow.CtrlButtonsEnabled();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
        }
    }
}
