using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Management;

namespace _817_WPF
{
    public partial class PageServiceDauerlauf : Page
    {
        public enum tAction { aNone, aDrive, aPause, EnumCount };

        /// <summary>
        /// aNone means idle, aDrive means the run is active and the second counter ticks, aPause
        /// means the run was aborted but can resume with its counters kept.
        /// </summary>
        public tAction Action = tAction.aNone;
        public bool DauerlaufAufwärts = true;
        /// <summary>
        /// Set by Start or resume and cleared by the next DauerlaufFahrtReady, so the first
        /// completed move after a start is not logged.
        /// </summary>
        private bool Start = false;

        private int iStunden;
        private int iMinuten;

        public PageServiceDauerlauf()
        {
            InitializeComponent();
            CanvasWerkzeug.Visibility = Visibility.Hidden;
            TextBoxAnzahl.Visibility = Visibility.Hidden;
            TextBoxDauerStunden.Visibility = Visibility.Hidden;
            TextBoxDauerMinuten.Visibility = Visibility.Hidden;

            ButtonAnzahl.Content = D.DauerlaufAnzahl.ToString();
            // The stored run time is in whole minutes and is split for the two fields, e.g. 135
            // minutes shows as 2 and 15.
            iStunden = D.DauerlaufMinuten / 60;
            iMinuten = D.DauerlaufMinuten % 60;
            ButtonDauerStunden.Content = iStunden.ToString();
            ButtonDauerMinuten.Content = iMinuten.ToString();

            Tools.Buttons.SetOkButton(ButtonAnzahlSelected, D.DauerlaufAnzahlSelected);
            Tools.Buttons.SetOkButton(ButtonDauerSelected, D.DauerlaufDauerSelected);
            Tools.Buttons.SetOkButton(ButtonBattLog, D.DauerlaufDoLogBatt);
            Tools.Buttons.SetOkButton(ButtonTempLog, D.DauerlaufDoLogTemp);
            ButtonGeschw.Content = D.aGeschw[(int)D.DauerlaufGeschw].Label;

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        /// <summary>Abbruchbutton in der Fusszeile wurde gedrückt.</summary>
        public bool HandleCancel()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }
            Stop(); // nur um nicht gestartet zu lassen!
            return true;
        }

        /// <summary>Ok-Button in der Fusszeile wurde gedrückt.</summary>
        public bool HandleOk()
        {
            if (Tools.Edit.NumTastActive)
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearEnterDelegate();
                return false;
            }
            Stop(); // nur um nicht gestartet zu lassen!
            return true;
        }
         
        public void CloseCancel()
        { D.SaveIni(); }

        public void CloseOk()
        { D.SaveIni(); }



        public void TimerSek_Tick()
        {
            if (Action == tAction.aDrive)
            {
                // Elapsed time only counts while driving, so paused time is not added to the run
                // time limit.
                D.DauerlaufSekCnt++;
                // Formats the seconds as hh:mm:ss, e.g. 3725 gives 01:02:05. Hours are not capped,
                // so past 99 the field gets wider.
                LblDauer.Content = (D.DauerlaufSekCnt / 60 / 60).ToString("00") + ":" + ((D.DauerlaufSekCnt / 60) % 60).ToString("00") + ":" + (D.DauerlaufSekCnt % 60).ToString("00");
            }
        }

        public void NewZVal()
        {
            LblInVal.Content = DM.RohPosToUnitString(true, Abl.AktPos, false, D.NullpunktTyp());
        }

        public void DauerlaufFahrtReady()
        {
            // A completed move is logged only when the counter is above zero and the move did not
            // directly follow a start or resume.
            if ((D.DauerlaufCnt > 0) && (!Start)) D.LogDauerlauf();
            // The count is raised before the limit test, so with DauerlaufAnzahl = 10 the stop
            // comes when the count reaches 11.
            D.DauerlaufCnt++;
            Start = false;
            bool StopExec = false;
            if (D.DauerlaufAnzahlSelected)
            {
               if (D.DauerlaufCnt > D.DauerlaufAnzahl)
                {
                    StopExec = true;
                }
            }
            if (D.DauerlaufDauerSelected)
            {
                // Seconds are compared as fractional minutes, so a limit of 5 minutes stops at the
                // first move ending after 300 seconds, not at exactly 300.
                if (D.DauerlaufSekCnt / 60.0 > D.DauerlaufMinuten)
                {
                    StopExec = true;
                }
            }
            // Low battery always ends the run, whichever limit is selected.
            if (App.AppWindow.BattLow > 0)
            {
                StopExec = true;
            }
            // Any of the three conditions stops the run. With no limit selected the run goes on
            // until stopped or the battery is low.
            if (StopExec)
            {
                Stop();
            }
            else
            {
                LblAnzahl.Content = D.DauerlaufCnt.ToString();
            }
        }

        private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) { }
        }
        /// <summary>Button für die Auswahl Anzahl   .</summary>
        /// <param name="sender">Objekt, das den Event auslöste.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonAnzahlSelected_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonAnzahlSelected, ref D.DauerlaufAnzahlSelected);
        }

        /// <summary>Button für die Auswahl Dauer   .</summary>
        /// <param name="sender">Objekt, das den Event auslöste.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonDauerSelected_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonDauerSelected, ref D.DauerlaufDauerSelected);
        }

        /// <summary>Button für Log-Output der Batteriespannung.
        /// Aufruf aus dem Event-Handler für den Button</summary>
        /// <param name="sender">Das das Event auslösende Objekt.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void ButtonBattLog_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonBattLog, ref D.DauerlaufDoLogBatt);
        }

        /// <summary>Button für Log-Output der Sensortemperatur.
        /// Aufruf aus dem Event-Handler für den Button</summary>
        /// <param name="sender">Das das Event auslösende Objekt.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void ButtonTempLog_Click(object sender, RoutedEventArgs e)
        {
            Tools.Buttons.ToggleOkButton(ButtonTempLog, ref D.DauerlaufDoLogTemp);
        }

        /// <summary>Veränderung eines Textfeldes.</summary>
        /// <param name="sender">das auslösende TextBox-Element.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void TextBoxAnzahl_KeyDown(object sender, KeyEventArgs e)
    { if ((sender as TextBox).SelectedText == "")
        { string s = (sender as TextBox).Text;
            // Six characters at most unless a selection will be replaced. Keys are still blocked
            // once six characters are typed.
            if (s.Length >= 6) e.Handled = true;
        }
    // Only whole numbers are allowed, so both decimal separator keys are blocked.
    if ((e.Key == Key.OemComma) || (e.Key == Key.OemPeriod)) e.Handled = true;
    }
        /// <summary>Ok-Button nur bei nicht leerem Textfeld freigeben.</summary>
        /// <param name="sender">das auslösende TextBox-Element.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void TextBoxAnzahl_KeyUp(object sender, KeyEventArgs e)
        {
            string s = (sender as TextBox).Text;
            App.AppWindow.ButtonOk.IsEnabled = (s.Length > 0);
        }

        private void TextBoxAnzahl_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>Veränderung eines Textfeldes.</summary>
        /// <param name="sender">das auslösende TextBox-Element.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void TextBoxDauer_KeyDown(object sender, KeyEventArgs e)
        {
            if ((sender as TextBox).SelectedText == "")
            {
                string s = (sender as TextBox).Text;
                // Hours and minutes take two digits at most, so the hours field caps at 99.
                if (s.Length >= 2) e.Handled = true;
            }
            if ((e.Key == Key.OemComma) || (e.Key == Key.OemPeriod)) e.Handled = true;
        }
        /// <summary>Ok-Button nur bei nicht leerem Textfeld freigeben.</summary>
        /// <param name="sender">das auslösende TextBox-Element.</param>
        /// <param name="e">Event-Parameter.</param>
        /// <returns>keiner.</returns>
        private void TextBoxDauer_KeyUp(object sender, KeyEventArgs e)
        {
            string s = (sender as TextBox).Text;
            App.AppWindow.ButtonOk.IsEnabled = (s.Length > 0);
        }

        private void TextBoxDauer_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>Umschalten der Geschwindigkeit.
        /// Aufruf aus dem Event-Handler für den Button.
        /// Verwaltung des Eintrages im Button</summary>
        /// <param name="sender">Der Button, der das Event ausgelöst hat.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonGeschw_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.DauerlaufGeschw++;
            // Wraps from the last speed back to a5. Index 7 and above is treated as past the end
            // of aGeschw.
            if ((int)D.DauerlaufGeschw >= 7) D.DauerlaufGeschw = D.tGeschw.a5;
            ButtonGeschw.Content = D.aGeschw[(int)D.DauerlaufGeschw].Label;
        }

        private void ButtonAnzahl_Click(object sender, RoutedEventArgs e)
        {
            Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 280, false, ButtonAnzahl, TextBoxAnzahl, EnterDelegate, CancelDelegate);
        }

        private void ButtonDauerStunden_Click(object sender, RoutedEventArgs e)
        {
            Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 380, false, ButtonDauerStunden, TextBoxDauerStunden, EnterDelegate, CancelDelegate);
        }

        private void ButtonDauerMinuten_Click(object sender, RoutedEventArgs e)
        {
            Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 380, false, ButtonDauerMinuten, TextBoxDauerMinuten, EnterDelegate, CancelDelegate);
        }

        public bool CancelDelegate()
        {
            Tools.Edit.EndNumEdit();
            return true;
        }

        public bool EnterDelegate()
        {
            if (Tools.Edit.TastCallButton == ButtonAnzahl)
            {
                int i = D.StrToInt32(Tools.Edit.NT.TB.Text);
                // int.MaxValue is taken as the StrToInt32 failure value and stored as 0.
                if (i == int.MaxValue) i = 0;
                // The count is stored as UInt16, so larger entries are capped at 65535.
                if (i > UInt16.MaxValue) i = UInt16.MaxValue;
                Tools.Edit.TastCallButton.Content = i.ToString();
                D.DauerlaufAnzahl = (UInt16)i;
            }
            else if (Tools.Edit.TastCallButton == ButtonDauerStunden)
            {
                iStunden = D.StrToInt32(TextBoxDauerStunden.Text);
                if (iStunden == int.MaxValue) iStunden = 0;
                Tools.Edit.TastCallButton.Content = iStunden.ToString("");
                // The total is rebuilt from both fields, e.g. 2 hours and 15 minutes give 135.
                D.DauerlaufMinuten = iStunden * 60 + iMinuten;
            }
            else
            {
                iMinuten = D.StrToInt32(TextBoxDauerMinuten.Text);
                if (iMinuten == int.MaxValue) iMinuten = 0;
                // Minutes are clamped to 0..59 so the hour field alone holds whole hours.
                if (iMinuten > 59) iMinuten = 59;
                Tools.Edit.TastCallButton.Content = iMinuten.ToString("");  
                D.DauerlaufMinuten = iStunden * 60 + iMinuten;
            }
            Tools.Edit.EndNumEdit();
            return true;
        }

        private void TextBoxDauerStunden_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>Button Start.</summary>
        /// <param name="sender">Objekt, das den Event auslöste.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(ButtonStart, null)) return;
            // Nothing starts unless the motion sequencer reports ready.
            if (!Abl.Ready()) return;

            Start = true;
            CanvasEingabe.IsEnabled = false;
            // A fresh start resets the direction and both counters. Resuming from pause keeps
            // them.
            if (Action != tAction.aPause)
            {
                Abl.DauerlaufAufwärts = true;
                D.DauerlaufCnt = 0;
                D.DauerlaufSekCnt = 0;
                LblAnzahl.Content = D.DauerlaufCnt.ToString();
                // This shows the cycle count, which is 0 here, as the initial time text.
                LblDauer.Content = D.DauerlaufCnt.ToString();
            }
            else
            { Abl.DauerlaufAufwärts = DauerlaufAufwärts; // war gepaust! 
                // Resuming an upward move takes one back off the count, so the same cycle is not
                // counted twice after the aborted move completes again.
                if (DauerlaufAufwärts) D.DauerlaufCnt--;   // doppelte Bewegung verhindern
            }
            Tools.Buttons.ShowButtonAktive(ButtonPause, false, false); // ängiges Pause-Fenster wegnehmen
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maDauerlauf;
            Tools.Buttons.ShowButtonAktive(ButtonStart, true, true);  // start ist aktiv
            // The action is set last, so the seconds timer only counts once the measuring task is
            // queued.
            Action = tAction.aDrive;
        }

        /// <summary>Button Pause.</summary>
        /// <param name="sender">Objekt, das den Event auslöste.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {
            if (Action == tAction.aPause)
            {
                Start = true;  // wird direkt gestartet
                Action = tAction.aDrive;
                Abl.DauerlaufAufwärts = DauerlaufAufwärts;
                if (DauerlaufAufwärts) D.DauerlaufCnt--;   // doppelte Bewegung verhindern
                Abl.NextMessaufgabe = Abl.tMessaufgabe.maDauerlauf;
                Tools.Buttons.ShowButtonAktive(ButtonStart, true, true);  // start ist aktiv
                Tools.Buttons.ShowButtonAktive(ButtonPause, false, false); // ängiges Pause-Fenster wegnehmen
            }
            else
            {
                // Stores the reverse of the current direction, so the resume repeats the move that
                // was aborted.
                DauerlaufAufwärts = !Abl.DauerlaufAufwärts;
                Abl.Abort();
                Action = tAction.aPause;
                Tools.Buttons.ShowButtonAktive(ButtonPause, true, false);
            }
        }

        /// <summary>Button Stop.</summary>
        /// <param name="sender">Objekt, das den Event auslöste.</param>
        /// <param name="e">Event-Parameter.</param>
        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        // wird in HandleCancel auch direkt benutzt!
        private void Stop()
        {
            CanvasEingabe.IsEnabled = true;
            // Abort and the state reset run while a move is in progress or a run is driving or
            // paused, so the next Start begins a fresh run.
            if (!Abl.Ready() || Action != tAction.aNone)
            {
                Abl.Abort();
                Tools.Buttons.ShowLastButtonInAktive();
                Action = tAction.aNone;
            }
            Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);
        }

        private void CanvasLowerMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
