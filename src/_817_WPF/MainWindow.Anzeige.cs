/*
 * Dims the display and shuts the PC down after idle time, and shows the automatic brightness
 * values. Any mouse, touch or key input stores the current tick in D.EingabeTick. A 2 s timer asks
 * D how long the idle time is and whether the display or PC limit is reached. When the display is
 * dark, the first input only restores the saved brightness.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace _817_WPF
{
    public partial class MainWindow
    {
        // Auto-Aus und automatische Helligkeit alle 2 s prüfen
        DispatcherTimer TimerAnzeige = new DispatcherTimer();
        bool DisplayAus = false;
        /// <summary>
        /// Brightness read just before dimming. Eingabe writes it back on wake.
        /// </summary>
        byte HelligkeitVorAus = 0;
        /// <summary>
        /// Keeps the shutdown command to one per idle period. Any input clears it.
        /// </summary>
        bool PcAusGemeldet = false;

        //-------------------Anzeige ANFANG--------------------------
        /// <summary>Aus MainWin_Loaded: Eingaben des Fensters und der Timer für Auto-Aus und Helligkeit.</summary>
        void AnzeigeStart()
        {
            // Preview events reach the window before its child controls, so a waking input marked
            // handled does not also press a button.
            PreviewMouseDown += (s, e) => Eingabe(e);
            PreviewTouchDown += (s, e) => Eingabe(e);
            PreviewKeyDown += (s, e) => Eingabe(e);
            D.EingabeTick = Environment.TickCount;
            TimerAnzeige.Tick += TimerAnzeige_Tick;
            TimerAnzeige.Interval = new TimeSpan(0, 0, 2);
            TimerAnzeige.Start();
        }

        /// <summary>Jede Eingabe beginnt die Ruhezeit neu; ist das Display dunkel, weckt sie es und tut sonst nichts.</summary>
        void Eingabe(RoutedEventArgs e)
        {
            D.EingabeTick = Environment.TickCount;
            PcAusGemeldet = false;
            if (DisplayAus)
            {
                DisplayAus = false;
                FT260.SetBrightness(HelligkeitVorAus);
                e.Handled = true;
            }
        }

        private void TimerAnzeige_Tick(object sender, EventArgs e)
        {
            // nach CloseAll sind die Geräte geschlossen
            if (AllesGeschlossen)
            {
                TimerAnzeige.Stop();
                return;
            }
            int Ruhe = D.RuheMs(Environment.TickCount);
            if (!DisplayAus && D.DisplayAutoOffErreicht(Ruhe))
            {
                // Saved before setting 0, because reading FT260.Brightness afterwards would return
                // the dimmed level.
                HelligkeitVorAus = FT260.Brightness;
                FT260.SetBrightness(0);
                DisplayAus = true;
            }
            if (!PcAusGemeldet && D.PcAutoOffErreicht(Ruhe))
            {
                PcAusGemeldet = true;
                D.UartCmdAndWindowsShutDown();
            }
            if (D.BrightnessAuto && FT260.SensorBrightnessExists && !DisplayAus)
            {
                // The smoothed reading is shown next to the raw sensor value and the brightness
                // actually set on the LCD.
                int Lesung = D.HelligkeitAuto();
                LblReadedHelligkeitRoh.Content = FT260.SensorBrightness + " %";
                LblReadedHelligkeit.Content = Lesung + " %";
                LblLcdHelligkeit.Content = FT260.Brightness + " %";
            }
            else D.HellZurücksetzen();
        }
        //-------------------Anzeige ENDE--------------------------
    }
}
