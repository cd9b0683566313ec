/*
 * Wires the main window's buttons, labels and checkboxes to the measuring sequence (Abl), to the
 * shared settings and state in D, and to the FT260 and DM devices. Most measuring buttons go
 * through StartMessenOrHelp: help comes first, and only then StartMessen hands a task to Abl,
 * while Abl.Ready() and the KonusMessung flag block new starts. The cone-angle measurement runs a
 * numeric keypad dialog, whose enter and cancel delegates both reset KonusMessung and re-enable
 * the buttons. Battery readings drive a small state machine in BattLow and BattLowShutDown that
 * shows warning boxes and times a shutdown. A scrolling raw-value curve is drawn from LstL, x,
 * yNull and yAlt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using WPFMessageBox;
using MessageBox = WPFMessageBox.MessageBox;
using MessageBoxButton = WPFMessageBox.MessageBoxButton;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>

    public partial class MainWindow
    {
        //---------------------------MESSUNG ANFANG--------------------
        //-------------------Messung ANFANG--------------------------
        public bool StartMessen(Button Button, Abl.tMessaufgabe Messaufgabe)
        {

            // Refuses a new task while the sequencer still reports a task in progress, so two
            // measuring buttons can never run at once.
            if (!Abl.Ready()) return false; // wenn gerade noch ein Button![] aktiv ist beenden !!!!!!

            // KonusMessung is set while the cone-angle input dialog is open, so every measuring
            // button is blocked until that dialog's enter or cancel delegate clears it.
            if (KonusMessung) return false;   //Button(s) die von der KonusMessung gesperrt sind !


            if (Button == ButtonDemoAblauf) Abl.DemoZielPunktPosIdx = -1;  // DemoAblaufMessungen beginnen immer mit dem 1 Punkt ..!!!
            // Assigning NextMessaufgabe is what hands the task to the sequencer; the button state
            // below is computed after this hand-off, so Abl.Ready() is asked again here.
            Abl.NextMessaufgabe = Messaufgabe;        //Messaufgabe für die Ablaufsteuerung aufrufen


            Tools.Buttons.ShowButtonAktive(Button, true, true);  //Active Button blinken lassen

            // Evaluates as (!Abl.Ready() && Abl.AntastAblauf()) || D.Demo, because && binds
            // tighter than ||, so demo mode always enables OK.
            ButtonOk.IsEnabled = !Abl.Ready() && Abl.AntastAblauf() || D.Demo;

            ResetWertAnzeigen();

            ButtonAbbruch.IsEnabled = true;

            return true;

        }

        /// <summary>
        /// Sets both the stored choice in D and the visible display: the upper field shows the
        /// scale and the lower field nothing, and both value labels get the text DM.RohToUnitString
        /// gives for int.MaxValue.
        /// </summary>
        public void ResetWertAnzeigen()
        {
            D.WertAnzeigeOben = D.tWertAnzeigeOben.waMassstab;
            WertAnzeigeOben(D.tWertAnzeigeOben.waMassstab);
            
            LblInValOben.Content = DM.RohToUnitString(int.MaxValue) + " ";

            D.WertAnzeigeUnten = D.tWertAnzeigeUnten.waNone;  //'2D':WertAnzeigeUnten = nichts anzeigen
            WertAnzeigeUnten(D.tWertAnzeigeUnten.waNone);
            LblInValUnten.Content = DM.RohToUnitString(int.MaxValue) + " ";
        }
        //-------------------Messung ENDE--------------------------
        //---------------------------MESSUNG ENDE--------------------
        public bool StartMessenOrHelp(Button Button, Abl.tMessaufgabe Messaufgabe)
        {
            // When D.ShowHelp returns true the click was used for help, so no measurement starts
            // and false is returned to the click handler.
            if (D.ShowHelp(Button, null)) return false;
            return StartMessen(Button, Messaufgabe);
        }
        //---------------------------MESSUNG ANFANG--------------------
        //-------------------Mausclick Antastung Oben ANFANG--------------------------
        private void ButtonAntastungOben_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonAntastungOben, Abl.tMessaufgabe.maAntastenOben)) return;
        }
        //-------------------Mausclick Antastung Oben ENDE--------------------------
        //-------------------Mausclick Antastung Unten ANFANG--------------------------
        private void ButtonAntastungUnten_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonAntastungUnten, Abl.tMessaufgabe.maAntastenUnten)) return;
        }
        //-------------------Mausclick Antastung Unten ENDE--------------------------
        //---------------------------MESSUNG ENDE--------------------
        //-------------------Messung ENDE--------------------------



        //-------------------Mausclick Bohrung ANFANG--------------------------
        private void ButtonBohrung_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonBohrung, Abl.tMessaufgabe.maBohrungDurchm)) return;
        }
        //-------------------Mausclick Bohrung ENDE--------------------------

        //-------------------Mausclick Welle ANFANG--------------------------
        private void ButtonWelle_Click(object sender, RoutedEventArgs e)
        {
            // A second click on a running shaft task, with help off, does not restart it; it only
            // releases a step that waits for the user. If the task runs but is not waiting, the
            // click does nothing. With help on, the else branch lets ShowHelp handle the click.
            if (Abl.AktMessaufgabe == Abl.tMessaufgabe.maWelle && !D.HelpActive)//Help aktiv oder inaktive
            {
                if (Abl.MessaufgabeStepWait)
                {
                    // Clearing MessaufgabeStepWait lets the sequencer continue, and the blink is
                    // reset and restarted so the button shows it is active again.
                    Abl.MessaufgabeStepWait = false;
                    Tools.Buttons.ResetBlinkButton();
                    Tools.Buttons.ShowButtonAktive(ButtonWelle, true, true); //Active Button blinken lassen 
                }
            }


            else if (!StartMessenOrHelp(ButtonWelle, Abl.tMessaufgabe.maWelle)) return;

        }
        //-------------------Mausclick Welle ENDE--------------------------

        private void ButtonBohrungUnten_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonBohrungUnten, Abl.tMessaufgabe.maBohrungUnten)) return;
        }
        //-------------------Mausclick BohrungUnten ENDE--------------------------

        //-------------------Mausclick BohrungOben ANFANG--------------------------
        private void ButtonBohrungOben_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonBohrungOben, Abl.tMessaufgabe.maBohrungOben)) return;
        }
        //-------------------Mausclick BohrungOben ENDE--------------------------



        //-------------------Mausclick WelleVonUnten ANFANG--------------------------
        private void ButtonWelleVonUnten_Click(object sender, RoutedEventArgs e)
        {
            // The button is taken from sender, so this handler works for any button wired to it.
            if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maWelleVonUnten)) return;
        }
        //-------------------Mausclick WelleVonUnten ENDE--------------------------



        //-------------------Mausclick WelleVonOben ANFANG--------------------------
        private void ButtonWelleVonOben_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maWelleVonOben)) return;
        }
        //-------------------Mausclick WelleVonOben ENDE--------------------------


        //-------------------Mausclick Nut ANFANG--------------------------
        private void ButtonNut_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonNut, Abl.tMessaufgabe.maNut)) return;
        }
        //-------------------Mausclick Nut ENDE--------------------------



        //-------------------Mausclick Steg ANFANG--------------------------
        private void ButtonSteg_Click(object sender, RoutedEventArgs e)
        {
            // Same two-step pattern as the shaft button: a repeat click on a running web-width
            // task releases the waiting step instead of starting a new task.
            if (Abl.AktMessaufgabe == Abl.tMessaufgabe.maSteg && !D.HelpActive)//Help aktiv oder inaktive
            {
                if (Abl.MessaufgabeStepWait)
                {
                    Abl.MessaufgabeStepWait = false;
                    Tools.Buttons.ResetBlinkButton();
                    Tools.Buttons.ShowButtonAktive(ButtonSteg, true, true); //Active Button blinken lassen 
                }
            }


            else if (!StartMessenOrHelp(ButtonSteg, Abl.tMessaufgabe.maSteg)) return;
        }
        //-------------------Mausclick Steg ENDE--------------------------

        //-------------------Mausclick MinMax ANFANG--------------------------
        private void ButtonMinMaxFunkt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // These menu buttons do not open while the sequencer is busy; the help check comes
            // first so help still works during a measurement.
            if (!Abl.Ready()) return;

            DataGrid.Visibility = Visibility.Hidden;//DataGrid ausblenden


            NavigateToMenü(D.tMenü.mMinMax, true);

        }
        //-------------------Mausclick MinMax ENDE--------------------------

        //-------------------Mausclick Rechtwinkligkeit ANFANG--------------------------
        private void ButtonRechtwinkligkeit_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            if (!Abl.Ready()) return;

            DataGrid.Visibility = Visibility.Hidden;//DataGrid ausblenden



            NavigateToMenü(D.tMenü.mRechtWink, true);

        }
        //-------------------Mausclick Rechtwinkligkeit ENDE--------------------------

        //-------------------Mausclick 2D ANFANG--------------------------
        private void Button2D_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            if (!Abl.Ready()) return; //beende Funktion, solange immer noch über DM gemessen wird.

            DataGrid.Visibility = Visibility.Hidden;//DataGrid ausblenden

            // The 2D state is reset before navigating, so the 2D page starts with no earlier data.
            D.Reset2D();

            NavigateToMenü(D.tMenü.m2D, true);

        }
        //-------------------Mausclick 2D ENDE--------------------------

        //-------------------Mausclick Datum ANFANG--------------------------
        private void LblDate_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (D.Ew) CloseAll(true);
        }
        //-------------------Mausclick Datum ENDE--------------------------

        //-------------------Mausclick Datagrid ANFANG--------------------------
        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releases the left Ctrl key that DataGrid_PreviewMouseDown pressed in the main menu,
            // then updates the plus and minus buttons for the new selection.
            switch (D.ActMenü)
            {
                case D.tMenü.mMain: //Ctrl-Taste loslassen
                    D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, Tools.NumTastatur.KEYEVENTF_KEYUP, 0);
                    CtrlButtonsEnabled(); //Freischaltung des "+" & "-" Button
                    break;
                case D.tMenü.mNullpunkte:
                    (MainFrame.Content as PageNullpunkte).CtrlButtonsEnabled();
                    break;
                default: break;
            }

        }
        //-------------------Mausclick Datagrid ENDE--------------------------

        private void DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // A selection made by code is dropped on the user's first click, and the flag is
            // cleared so later clicks keep their selection.
            if (DataGridAutoSelected) DataGrid.UnselectAll();
            DataGridAutoSelected = false;

            switch (D.ActMenü)
            {
                // In the main menu a left Ctrl press is simulated before the click reaches the
                // grid, so each click toggles one row like a Ctrl-click and rows add to the
                // selection; DataGrid_MouseUp releases the key.
                case D.tMenü.mMain: D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, Tools.NumTastatur.KEYEVENTF_EXTENDEDKEY, 0); break;//Ctrl-Taste gedrückt
                case D.tMenü.mNullpunkte: DataGrid.UnselectAll(); break;  //immer Selection löschen
                default: break;
            }

        }

        private void ButtonAddVal_Click(object sender, RoutedEventArgs e)
        {
            // Appends one tab-separated line with the raw probe position and its converted unit
            // text, for collecting test data by hand.
            TextBoxTestDM.Text += Abl.AntastPos + "\t" + DM.RohToUnitString(Abl.AntastPos) + "\r\n";
        }

        private void ButtonSaveText_Click(object sender, RoutedEventArgs e)
        {
            var d = new System.Windows.Forms.SaveFileDialog
            {
                FileName = "Testdata.txt",
                Filter = "Text file|*.txt",
                Title = "Save an Image File"
            };


            // Show save file dialog box
            var result = d.ShowDialog();

            // Save document
            if (result == System.Windows.Forms.DialogResult.OK && d.FileName != "")
            {
                // Writes only when the dialog was confirmed with a non-empty file name; on cancel
                // nothing is written.
                File.WriteAllText(d.FileName, TextBoxTestDM.Text);
            }

        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            TextBoxTestDM.Text = "";
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {

            // Marking the event handled stops WPF from bouncing the whole window when touch
            // scrolling hits the end of the grid.
            e.Handled = true;
        }

        private void LblTime_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opening the diagnostic canvas needs D.Ew or D.DiagWin; once it is visible, a click
            // always closes it.
            if (!D.Ew && !D.DiagWin && CanvasDiag.Visibility == Visibility.Hidden) return;

            if (CanvasDiag.Visibility != Visibility.Visible)
            {
                CanvasDiag.Visibility = Visibility.Visible;

                D.WertAnzeigeOben = D.tWertAnzeigeOben.waMassstab;
                WertAnzeigeOben(D.tWertAnzeigeOben.waMassstab);

                // The COM port list is rebuilt on each opening, so ports that were plugged in
                // meanwhile appear, and the first port is selected when there is at least one.
                ListBoxComPorts.Items.Clear();
                List<string> l = D.GetAllComPorts();
                for (int i = 0; i < l.Count; i++)
                {
                    ListBoxComPorts.Items.Add(l[i]);
                }
                if (l.Count > 0) ListBoxComPorts.SelectedIndex = 0;

            }

            else
            {
                CanvasDiag.Visibility = Visibility.Hidden;
            }


        }

        private void LabelUnit_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The curve canvas opens only with D.DiagWin set, but it can always be closed; each
            // toggle clears the plotted curve, so a reopened curve starts with a new baseline.
            if (!D.DiagWin && CanvasCurve.Visibility == Visibility.Hidden) return;


            if (CanvasCurve.Visibility == Visibility.Hidden) CanvasCurve.Visibility = Visibility.Visible;

            else CanvasCurve.Visibility = Visibility.Hidden;

            ResetCurve();

        }

        private void CBxDoDmLog_Checked(object sender, RoutedEventArgs e)
        {
            D.DoCmdLog = true;
        }

        private void CBxDoDmLog_Unchecked(object sender, RoutedEventArgs e)
        {
            D.DoCmdLog = false;
        }

        private void OberhalbDatagrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            DataGrid.UnselectAll();
        }

        //-------------------Mausclick Bohrung ANFANG--------------------------
        private void ButtonBohrungMittePositionsanzeige_Click(object sender, RoutedEventArgs e)
        {
            if (!StartMessenOrHelp(ButtonBohrungMittePositionsanzeige, Abl.tMessaufgabe.maBohrungsMittelpunkt)) return;
        }
        //-------------------Mausclick Bohrung ENDE--------------------------


        public void TasterAnzeigen()
        {
            if (D.DoppeltasterAktiv)
            {
                ButtonTasterkalibrierung.Background = ImageDoppeltasterSchwarz.OpacityMask;
                ButtonDoppeltasterOben.Visibility = Visibility.Visible;
                ButtonDoppeltasterUnten.Visibility = Visibility.Visible;
                // With the double probe active, the auto-distance and auto-chain click handlers
                // are run as if clicked when their flags are set, and only then are those buttons
                // hidden.
                if (D.AutoDistanz) ButtonAutoDistanz_Click(null, new RoutedEventArgs());
                if (D.AutoKette) ButtonAutoKette_Click(null, new RoutedEventArgs());
                ButtonAutoKette.Visibility = Visibility.Hidden;
                ButtonAutoDistanz.Visibility = Visibility.Hidden;

                // Exactly one of the two double-probe buttons shows the active image, chosen by
                // D.DoppeltasterOben.
                if (D.DoppeltasterOben)
                {
                    ButtonDoppeltasterOben.Background = ImageDoppeltasterObenAktiv.OpacityMask;
                    ButtonDoppeltasterUnten.Background = ImageDoppeltasterUntenInaktiv.OpacityMask;
                }

                else
                {
                    ButtonDoppeltasterOben.Background = ImageDoppeltasterObenInaktiv.OpacityMask;
                    ButtonDoppeltasterUnten.Background = ImageDoppeltasterUntenAktiv.OpacityMask;
                }

            }
            else
            {
                ButtonTasterkalibrierung.Background = ImageTasterSchwarz.OpacityMask;
                ButtonDoppeltasterOben.Visibility = Visibility.Hidden;
                ButtonDoppeltasterUnten.Visibility = Visibility.Hidden;
                ButtonAutoKette.Visibility = Visibility.Visible;
                ButtonAutoDistanz.Visibility = Visibility.Visible;


            }
        }

        public void SchnelltastenAnzeigen()
        {
            // Values other than stDoppelt and stEinfach leave the current image unchanged.
            switch (D.Schnelltasten)
            {
                case D.tSchnelltasten.stDoppelt: ImgSchnelltasten.Source = ImgSchnelltastenDoppelt.Source; break;
                case D.tSchnelltasten.stEinfach: ImgSchnelltasten.Source = ImgSchnelltastenEinfach.Source; break;
            }
        }

        public void ShowTK()
        {
            // Thickness is a struct, so the margin is copied, changed and assigned back at the
            // end; every case sets Top to 0 and keeps the other sides.
            Thickness th = LblHeat.Margin;
            switch (D.TempKomp)
            {
                case D.tTempKomp.tkNone:
                    ImgTKW.Visibility = Visibility.Hidden;
                    ImgTK.Visibility = Visibility.Hidden;
                    th.Top = 0;
                    break;
                case D.tTempKomp.tkUmgebung:
                    ImgTKW.Visibility = Visibility.Hidden;
                    ImgTK.Visibility = Visibility.Visible;
                    th.Top = 0;
                    break;
                case D.tTempKomp.tkWerkstück:
                    ImgTKW.Visibility = Visibility.Visible;
                    ImgTK.Visibility = Visibility.Hidden;
                    th.Top = 0;
                    break;

            }
            LblHeat.Margin = th;
        }


        public void ShowKorr()
        {
            Thickness th = LblKorr.Margin;
            // Picks one of three correction images, or none, and a gray label for no correction or
            // a white one otherwise.
            switch (D.AnwenderKorrektur)
            {
                case D.tAnwenderKorrektur.akNone:
                    ImgKZ.Visibility = Visibility.Hidden;
                    ImgKR.Visibility = Visibility.Hidden;
                    ImgKZR.Visibility = Visibility.Hidden;
                    LblKorr.Foreground = System.Windows.Media.Brushes.Gray;
                    th.Top = 0;
                    break;
                case D.tAnwenderKorrektur.akZ:
                    ImgKZ.Visibility = Visibility.Visible;
                    ImgKR.Visibility = Visibility.Hidden;
                    ImgKZR.Visibility = Visibility.Hidden;
                    LblKorr.Foreground = System.Windows.Media.Brushes.White;
                    th.Top = 0;
                    break;
                case D.tAnwenderKorrektur.akX:
                    ImgKZ.Visibility = Visibility.Hidden;
                    ImgKR.Visibility = Visibility.Visible;
                    ImgKZR.Visibility = Visibility.Hidden;
                    LblKorr.Foreground = System.Windows.Media.Brushes.White;
                    th.Top = 0;
                    break;
                case D.tAnwenderKorrektur.akZX:
                    ImgKZ.Visibility = Visibility.Hidden;
                    ImgKR.Visibility = Visibility.Hidden;
                    ImgKZR.Visibility = Visibility.Visible;
                    LblKorr.Foreground = System.Windows.Media.Brushes.White;
                    th.Top = 0;
                    break;

            }
            // Red overrides the color chosen above whenever correction is off, the device is not
            // referenced, or the first Z correction list has fewer than two entries.
            if (!DM.KorrState || !DM.Referenziert || DM.LstZKorr[0].Count < 2) LblKorr.Foreground = System.Windows.Media.Brushes.Red;

            if (DM.Referenziert) LblReferenziert.Content = "JA";
            else LblReferenziert.Content = "NEIN";

            LblKorr.Margin = th;
        }




        /// <summary>
        /// Removes every drawn line from the canvas and sets x back to 0, so the next AddValToCurve
        /// call takes its value as the new baseline.
        /// </summary>
        void ResetCurve()
        {
            for (int i = 0; i < LstL.Count; i++)
            {
                CanvasCurve.Children.Remove(LstL[i]);
            }
            LstL.Clear();
            x = 0;
        }

        void RepaintCurve(int yOffset)
        {
            for (int i = 0; i < LstL.Count; i++)
            {
                CanvasCurve.Children.Remove(LstL[i]);
            }
            LstL.Clear();
        }

        /// <summary>
        /// Draws one segment per raw value from the last value to the new one, one pixel to the
        /// right each time. Screen Y is 270 - (value - yNull), so larger values are drawn higher.
        /// </summary>
        void AddValToCurve(int RohVal)
        {
            if (x == 0)
            {
                // The first value sets the baseline yNull and draws the gray zero line across the
                // full width at Y 270.
                yNull = RohVal;
                yAlt = RohVal;
                x = 1;
                LstL.Add(new Line() { X1 = 0, Y1 = 270, X2 = 695, Y2 = 270, Stroke = System.Windows.Media.Brushes.DarkGray, StrokeThickness = 1 });
                CanvasCurve.Children.Add(LstL[LstL.Count - 1]);
            }
            else
            {
                // Past 695 pixels the curve is cleared and the value is drawn again as the first
                // point of a new curve; since x is then 0, the recursion goes only one level deep.
                if (x > 695)
                {
                    ResetCurve();
                    AddValToCurve(RohVal);
                    return;
                }

                // When a value leaves the ±270 band around yNull, the baseline moves by 540.
                // Example: yNull 0 and value 300 gives 300 > 270, so yNull becomes 540 and the
                // point is drawn at 270 - (300 - 540) = 510.
                if (RohVal - yNull > 270)
                {
                    yNull += 540;
                    RepaintCurve(-540);
                }
                if (RohVal - yNull < -270)
                {
                    yNull -= 540;
                    RepaintCurve(+540);
                }


                // Y1 uses the previous value against the current yNull, so right after a baseline
                // move the segment starts from the shifted position.
                LstL.Add(new Line() { X1 = x - 1, Y1 = 270 - (yAlt - yNull), X2 = x, Y2 = 270 - (RohVal - yNull), Stroke = System.Windows.Media.Brushes.Black, StrokeThickness = 1 });
                CanvasCurve.Children.Add(LstL[LstL.Count - 1]);
                yAlt = RohVal;
                x++;
            }


        }



        void HandleBattRoh(uint BattRoh)
        {

        }

        void HandleBattProzent1(int BattProz, int State)
        {

            // Without a battery, the missing-battery image and the red bar are shown and the
            // percentage label and level bar are hidden; none of the low-battery logic below runs.
            if (!FT260.BatteryPresent)
            {
                ImgBattFehlt.Visibility = Visibility.Visible;
                LblBattProz.Visibility = Visibility.Hidden;
                RectBatt.Visibility = Visibility.Hidden;
                RectBattRed.Visibility = Visibility.Visible;

            }
            else
            {
                ImgBattFehlt.Visibility = Visibility.Hidden;//Bett Fehlt 817
                ImgBatt.Visibility = Visibility.Visible;
                LblBattProz.Visibility = Visibility.Visible;
                LblBattProz.Visibility = Visibility.Visible;
                RectBatt.Visibility = Visibility.Visible;
                // Builds a tab-separated log line: percentage padded to three digits, current and
                // maximum battery values, and the read error code as four hex digits.
                D.BattLogString = BattProz.ToString("000") + " %\t" + FT260.BattValAct.ToString() + "\t" + FT260.BattValMax.ToString() + " \t" + FT260.ReadBattError.ToString("X4");
                if (D.DoLogBatt)
                {
                    D.LogBatt(D.BattLogString);
                    BattProzAlt = BattProz;
                }

                // Any state other than -2 cancels a running shutdown countdown, so the countdown
                // continues only while readings keep reporting -2.
                if (State != -2) BattLowShutDown = 0;
                if (State == -1)  //Error at reading Battery
                {
                    // The label still holds the previous percentage here, because the new one is
                    // written further down, so the last good reading is logged.
                    AddToDmLog(LblBattProz.Content.ToString());
                    RectBattRed.Visibility = Visibility.Visible;
                }
                else if (State == -2) //Battery Low shut down the system
                {
                    AddToDmLog("Error Batt 0");
                    RectBattRed.Visibility = Visibility.Visible;
                    // State -2 marks the battery as empty. Without a power adapter the countdown
                    // starts once and keeps its first tick on later -2 readings; with an adapter
                    // any open warnings are closed and the countdown is cancelled.
                    BattLow = 2;
                    if (!FT260.PowerAdapterPresent)
                    {
                        if (BattLowShutDown == 0)
                        {
                            BattLowShutDown = 1;
                            BattLowShutDownStartTick = BattLowShutDownBoxTick = Environment.TickCount;
                        }
                    }
                    else
                    {
                        if (BattLow > 1)
                        {
                            MessageBox.Close(ref MessageBoxBattLow);
                            MessageBox.Close(ref MessageBoxBattLowShutDown);
                        }
                        BattLowShutDown = 0;
                        // 101 is above any percentage, so after this reset the next low reading
                        // counts as a new minimum.
                        BattProzMin = 101;
                    }
                }
                else if (State == -3) //Battery Low 
                {
                    RectBattRed.Visibility = Visibility.Visible;
                    if (!FT260.PowerAdapterPresent)
                    {
                        // A low-battery warning is queued only when the percentage drops below the
                        // lowest value already warned about. Example: after the reset to 101, a -3
                        // reading of 15% warns; another 15% does not; 14% warns again.
                        if (BattLow < 2 && BattProz < BattProzMin)
                        {
                            BattLow = 1;
                            BattProzMin = BattProz;
                        }
                    }
                    else
                    {
                        if (BattLow > 0)
                        {
                            MessageBox.Close(ref MessageBoxBattLow);
                            MessageBox.Close(ref MessageBoxBattLowShutDown);
                        }
                        BattLow = 0;
                        BattLowShutDown = 0;
                        BattProzMin = 101;
                    }
                }
                else
                {
                    // A normal reading sets the minimum to the current value, so a later low
                    // reading must drop below it to warn.
                    if (State != -1) BattProzMin = BattProz;


                    RectBattRed.Visibility = Visibility.Hidden;
                    if (State == -4)
                    {
                        // State -4 closes the current message box only when a low warning was
                        // pending or shown, then clears the warning state.
                        if (BattLow > 0) MessageBox.CloseCurrent();
                        BattLow = 0;

                    }
                }
                LblBattProz.Content = BattProz.ToString() + " %";
                // The level bar is up to 35 pixels wide and integer division truncates. Example:
                // 57% gives 35 * 57 / 100 = 1995 / 100 = 19 pixels.
                RectBatt.Width = 35 * BattProz / 100;

                if (BattLowShutDown > 0)
                {

                    // The 30 s shutdown counts from the start of the countdown; the 10 s branch
                    // restarts only BattLowShutDownBoxTick, the tick of the box it re-shows.
                    // BattLowShutDown = 3 makes sure the UART command and Windows shutdown are
                    // issued only once.
                    if (Environment.TickCount > BattLowShutDownStartTick + 30 * 1000) //nach 30 s
                    {
                        if (BattLowShutDown < 3)
                        {
                            BattLowShutDown = 3;
                            D.UartCmdAndWindowsShutDown();
                        }
                    }
                    // The 10 s step closes the battery-low box, shows the shutdown box, then sets
                    // the state back to 1 and restarts the box tick. The shutdown warning then comes
                    // back about every 10 s for as long as State stays -2 and no power adapter is
                    // present.
                    if (Environment.TickCount > BattLowShutDownBoxTick + 10 * 1000) //nach 10s
                    {
                        // Only state 1 shows the box; state 2 is used only while the box is being
                        // created, and state 3 means the shutdown has been issued, which stops
                        // further boxes.
                        if (BattLowShutDown == 1) //alle 10 s neu das MessageBoxShutDown anzeigen
                        {
                            BattLowShutDown = 2;
                            MessageBox.Close(ref MessageBoxBattLow);
                            MessageBoxBattLowShutDown = MessageBox.Create(Tools.Translate.ButtonContents, LblMsgBattLowShutDown.Content.ToString(), "", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
                            MessageBox.Show(MessageBoxBattLowShutDown);
                            BattLowShutDownBoxTick = Environment.TickCount;
                            BattLowShutDown = 1;
                        }




                    }

                }

                // The plain low-battery box is shown only when no shutdown countdown is running,
                // so it never appears over a shutdown warning.
                if (BattLowShutDown == 0 && BattLow > 0)
                {
                    if (BattLow == 1)  //Show Battery Low Once 
                    {
                        // Any shutdown box is closed first. BattLow ends at 0 after the box is
                        // shown, so the box appears once per queued warning, and the next one
                        // needs a new lower reading from the branch above.
                        BattLow = 2;
                        MessageBox.Close(ref MessageBoxBattLowShutDown);
                        MessageBoxBattLow = MessageBox.Create(Tools.Translate.ButtonContents, LblMsgBattLow.Content.ToString(), "", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
                        MessageBox.Show(MessageBoxBattLow);
                        BattLowStartTick = Environment.TickCount;
                        BattLow = 0;
                    }
                }

            }//else Bateriy present


        }

        void HandleBattProzent5(int BattProzent5, int State)
        {



            // The label and bar are made visible on each call; for states other than -1 and -2 the
            // value is kept in BattProz5Alt.
            LblBattProz.Visibility = Visibility.Visible;
            RectBatt.Visibility = Visibility.Visible;

            //{-1=Error im Communicationport; 0Normal, 1=;}

            if (State == -1 || State == -2)
            {
            }
            else
            {
                if (BattProzent5 != BattProz5Alt)
                {
                    BattProz5Alt = BattProzent5;
                }



            }



        }


        //-------------------Mausclick KonusWinkelmessung ANFANG---------------------
        private void ButtonKonusWinkelmessung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (!Abl.Ready()) return; //Beende Funktion, solange noch eine Messung Active



            if (KonusMessung) return;   //Button(s) die von der KonusMessung gesperrt sind !
            // All buttons are disabled and only the cone button is re-enabled, so the user can
            // only finish or cancel the input; OK starts enabled only when the input box already
            // holds text.
            Tools.Buttons.DisableAllButtons(App.AppWindow, 0); //Einstellung wie bei DiameterMessung
            ButtonKonusWinkelmessung.IsEnabled = true;
            Tools.Buttons.ShowButtonAktive(ButtonKonusWinkelmessung, true, true);  //Active Button blinken lassen
            ButtonOk.IsEnabled = TextBoxEingabe.Text != "";
            ButtonAbbruch.IsEnabled = true;




            Tools.Edit.ShowNumTast(App.AppWindow, 150, 300, false, TextBoxEingabe);
            // The keypad's Enter and Cancel keys are routed to the two delegates below, which
            // close the dialog and undo the button locking.
            Tools.Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(KonusWinkelmessungEnterDelegate));
            Tools.Edit.NT.SetCancelDelegate(new Tools.NumTastatur.NumTastCancelDelegate(KonusWinkelmessungCancelDelegate));
            CanvasEingabe.Visibility = Visibility.Visible;

            TextBoxEingabe.Focus();
            TextBoxEingabe.SelectAll();
            // KonusMessung is set last, once the dialog is fully set up; StartMessen and this
            // handler refuse to start while it is true.
            KonusMessung = true;

            return;
        }


        public bool KonusWinkelmessungEnterDelegate()
        {

            string s = TextBoxEingabe.Text;
            double dDist;
            // A failed parse leaves dDist at 0, so non-numeric text and an entered zero are both
            // rejected; returning false keeps the dialog open.
            double.TryParse(s, out dDist);
            if (dDist == 0) return false;//kein gültiger Wert
            else
            {

                int iSelGridIdx;//DataGrid.SelectedItems
                int iSelCanvasIdx;
                string sKoord1;
                string sKoord2;

                int iXKegel;
                int iXKeglwinkel;

                // Gets the two selected raw X values and their coordinate texts; if this lookup
                // fails no value is added, but the dialog is still closed below.
                if (D.GetSelectedMesswertBerechnungsIdxsAndIdsAndValues(out iSelGridIdx, out iSelCanvasIdx, out sKoord1, out sKoord2, out iXKeglwinkel, out iXKegel))
                {
                    double dx = DM.RohToUnit(iXKegel - iXKeglwinkel);

                    if (dx < 0) { dx = -dx; }

                    // The angle is atan of the absolute raw X difference, in units, over the
                    // entered distance, in degrees. Example: dx 1 and distance 10 gives atan(0.1)
                    // = 5.7106 degrees.
                    double dWinkel = Math.Atan(dx / dDist) * 180 / Math.PI;
                    //Messwert Winkel hinzufügen

                    Messwert mw = new Messwert();
                    mw.MesswertTyp = D.tMesswertTyp.mtKegelWinkel_;
                    mw.NullpunktTyp = -5;
                    mw.ImageNull = "";
                    mw.iId = D.NextMesswertId();
                    // The angle is stored as an integer scaled by 100000, and the cast truncates:
                    // 5.710593 degrees becomes 571059. A negative distance gives a negative angle.
                    mw.iValueZ1 = (int)(dWinkel * 100000);
                    // The second value gets int.MaxValue, the same value ResetWertAnzeigen passes
                    // to RohToUnitString for its cleared labels.
                    mw.iValueExt1 = int.MaxValue;
                    // The comment records which two coordinates the angle came from, in the form
                    // [Koord1/Koord2].
                    mw.Comment = "[" + sKoord1 + "/" + sKoord2 + "]";


                    AddMesswert(mw, D.tWertAnzeigeOben.waKonusWinkel, D.tWertAnzeigeUnten.waNone);
                }



                CanvasEingabe.Visibility = Visibility.Hidden;

                Tools.Edit.HideNumTast();

                Tools.Buttons.ShowLastButtonInAktive();
                Tools.Buttons.EnableAllDisabledButtons();
                CtrlButtonsEnabled();
                // Resetting the flag after the buttons are re-enabled lets measuring buttons start
                // tasks again.
                KonusMessung = false;

                return true;
            }
        }

        /// <summary>
        /// Cancel undoes the same locking as a successful enter, but adds no value.
        /// </summary>
        public bool KonusWinkelmessungCancelDelegate()
        {
            Tools.Edit.HideNumTast();
            CanvasEingabe.Visibility = Visibility.Hidden;
            Tools.Buttons.ShowLastButtonInAktive();
            KonusMessung = false;
            Tools.Buttons.EnableAllDisabledButtons();
            CtrlButtonsEnabled();
            return true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Filters keys by whether the current unit allows a sign and by the Nk value of the
            // current resolution and unit, so only valid position input reaches the box.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled(sender as TextBox, e.Key, D.bVkEinheit[(int)D.Einheit], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            string s = (sender as TextBox).Text;
            // OK is enabled exactly when the box has text; the value itself is checked later in
            // the enter delegate.
            App.AppWindow.ButtonOk.IsEnabled = s.Length > 0;
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // While D.PreventFocusLost is set, the keyboard focus cannot leave the input box, so
            // the keypad keeps writing into it.
            e.Handled = D.PreventFocusLost;
        }

        void HandleKonusMessungCancel()
        {
            KonusWinkelmessungCancelDelegate();


        }

        void HandleKonusMessungOk()
        {


            // When the input is rejected, the dialog stays open and the buttons stay locked, so
            // the user can correct the value.
            if (!KonusWinkelmessungEnterDelegate()) return;
            Tools.Buttons.EnableAllDisabledButtons();
            KonusMessung = false;
        }
        //-------------------Mausclick KonusWinkelmessung ENDE---------------------









        //-------------------Getrennte Log-Dateien ANFANG------------------
        private void CbxDoLogMw_Checked(object sender, RoutedEventArgs e)
        {

            // The checkbox state drives the log; StopMwLog below unchecks the box, and WPF then
            // raises the Unchecked handler, which stops the log in D.
            D.StartMwLog();
        }

        private void CbxDoLogMw_Unchecked(object sender, RoutedEventArgs e)
        {
            D.StopMwLog();
        }

        public void StopMwLog()
        {
            // Lets other code stop the log through the checkbox, so the box and the log state stay
            // in step.
            CbxDoLogMw.IsChecked = false;
        }

        private void CbxDoLogBrightness_Checked(object sender, RoutedEventArgs e)
        {
            D.StartBrightLog();
        }

        private void CbxDoLogBrightness_Unchecked(object sender, RoutedEventArgs e)
        {
            D.StopBrightLog();
        }

        public void StopBrightLog()
        {
            // As with StopMwLog, unchecking the box raises its Unchecked handler, which calls
            // D.StopBrightLog.
            CbxDoLogBrightness.IsChecked = false;
        }
        //-------------------Getrennte Log-Dateien ENDE---------------------





        private void ButtonProg_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Unlike the measuring buttons, this aborts a running task instead of refusing, and
            // stops the active button blinking.
            if (!Abl.Ready())
            {
                Abl.Abort();
                Tools.Buttons.ShowLastButtonInAktive();
            }

            int iSelect = DataGrid.SelectedItems.Count;

            //-------------------Abfrage nach ProgMw-ANFANG---------------------
            MessageBoxResult mbr = MessageBoxResult.No;
            // The question is asked only with two or more measured values; with fewer, mbr stays
            // No and the program selection opens directly.
            if (D.LstMesswerte.Count > 1)
            {

                if (iSelect == 0)
                {
                    // With nothing selected, all rows are selected, so answering Yes builds the
                    // program from every measured value.
                    DataGrid.SelectAll();
                }
                mbr = MessageBox.Show(Tools.Translate.ButtonContents, LblMsgProgAusMesswerten.Content.ToString(), "", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);

            }

            if (mbr == MessageBoxResult.Cancel)
            {
                // Cancel drops any selection, including the user's own, and keeps the grid
                // visible; both other answers hide it.
                DataGrid.UnselectAll();
            }
            else
            {
                DataGrid.Visibility = Visibility.Hidden; //(2) Datagrid aus
            }
            //-------------------Abfrage nach ProgMw-ENDE---------------------

            if (mbr == MessageBoxResult.Yes)
            {

                int iSelect2 = DataGrid.SelectedItems.Count;
                // More than 100 selected values are refused with a message, the grid is shown
                // again and the menu does not change.
                if (iSelect2 > 100)
                {
                    WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgZuVieleProgSchritte.Content.ToString(), "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.None);
                    DataGrid.Visibility = Visibility.Visible;

                }

                else
                {
                    // The calling menu is stored before navigating, so the program selection page
                    // knows where it was opened from.
                    D.ProgSelectCallMenü = D.ActMenü;
                    NavigateToMenü(D.tMenü.mProgSelect, true);


                    // Navigation does not replace the frame content right away, so UI events are
                    // pumped until the PageProgSelect is loaded and ProgFromMwList can be called
                    // on it.
                    do { D.DoEvents(); } while (MainFrame.Content as PageProgSelect == null);
                    (MainFrame.Content as PageProgSelect).ProgFromMwList();
                }
            }
            else if (mbr == MessageBoxResult.No)
            {

                // No navigates to the program selection without building a program from the
                // measured values.
                D.ProgSelectCallMenü = D.ActMenü;
                NavigateToMenü(D.tMenü.mProgSelect, true);

            }
        }


        //-------------------Aufzeichnen ANFANG---------------------------------


        private bool KillHelp()
        {
            return false;
        }
        //-------------------Aufzeichnen ENDE-----------------------------------

        private void BtnBeep_Click(object sender, RoutedEventArgs e)
        {
            // Plays the tone through BMC and through the console speaker with the same duration,
            // then labels the button with that duration.
            BMC.Beep(1, Duration, 0);
            Console.Beep(800, Duration);
            BtnBeep.Content = "Beep " + Duration.ToString() + "ms";

            // Each click lengthens the next beep by 50 ms.
            Duration += 50;
        }

        private void BtnTest1_Click(object sender, RoutedEventArgs e)
        {
            FT260.AddNextUartCmd(76);


        }


        private void BtnShutDown2_Click(object sender, RoutedEventArgs e)
        {
            D.WindowsShutDown();
        }

        private void BtnShutDown3_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnShutDown4_Click(object sender, RoutedEventArgs e)
        {


        }

        private void BtnShutDown4_Copy_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonClearLog_Click(object sender, RoutedEventArgs e)
        {
            TextBoxDmLog.Clear();
        }

        private void BtnBootloader_Click(object sender, RoutedEventArgs e)
        {
            FT260.SetBootLoader();
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // The FT260 connection is closed before it is initialized again, so Init starts from a
            // closed device.
            FT260.Close();
            FT260.Init();
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // A click on empty canvas clears the selection of whichever list the current menu
            // shows; the type checks make sure the page in the frame matches before it is cast.
            if (D.ActMenü == D.tMenü.mMain) DataGrid.UnselectAll();
            if (D.ActMenü == D.tMenü.mProgSelect) if (MainFrame.Content is PageProgSelect) (MainFrame.Content as PageProgSelect).UnselectAll();
            if (D.ActMenü == D.tMenü.mMenüMessdaten) if (MainFrame.Content is PageMenüMessdaten) (MainFrame.Content as PageMenüMessdaten).UnselectAll();

        }

        private void BtnTest2_Click(object sender, RoutedEventArgs e)
        {
            DM.SendXKorrDataTest();
        }

        /// <summary>
        /// Static fields shared by every MainWindow instance; BattValAct and BattValMax start at
        /// 100 and 1000 and are separate from the FT260 values of the same names that
        /// HandleBattProzent1 logs.
        /// </summary>
        private static bool BattTest = false;
        private static int BattValAct = 100;
        private static int BattValMax = 1000;
        private static bool HelpOpenAlt = false;
    }
}
