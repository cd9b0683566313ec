/*
 * Runs a measuring program by polling a ProgAblauf every 100 ms from a dispatcher timer and
 * mirroring its results and state on the page. ProgLoad must be called first: it creates the run
 * and starts the timer. On each tick the run advances with Tick, then Anzeigen appends only
 * results not yet listed and labels the current step. The timer stops once the run is finished or
 * aborted. HandleOk acknowledges a stop step and HandleCancel aborts the run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Führt ein Messprogramm aus (ProgAblauf) und zeigt Schritt, Werte und i.O./n.i.O.
    /// </summary>
    public partial class PageProgRun : Page
    {
        ProgAblauf Ablauf;
        /// <summary>
        /// Counts the entries of Ablauf.LstErgebnis already written to the list box, so each
        /// refresh adds only the new ones.
        /// </summary>
        int AnzErgebnisse = 0;
        System.Windows.Threading.DispatcherTimer TimerAblauf = new System.Windows.Threading.DispatcherTimer();

        public PageProgRun()
        {
            InitializeComponent();
            CanvasTexte.Visibility = Visibility.Hidden;
            // Sets the polling period: Tick and the refresh run ten times a second.
            TimerAblauf.Interval = TimeSpan.FromMilliseconds(100);
            TimerAblauf.Tick += TimerAblauf_Tick;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        /// <summary>
        /// Lädt das Programm und startet es. Bei voller Ergebnisliste (500) wird ohne Speichern gestartet,
        /// wie PageProgSelect es angefragt hat.
        /// </summary>
        public void ProgLoad(string ProgName)
        {
            LblProgName.Content = ProgName;
            // Saving is on only while fewer than 500 files are in the result path. With 499 files
            // the program starts with saving, with 500 it starts without.
            Ablauf = new ProgAblauf(ProgName) { Speichern = D.FileCount(D.ProgResultPath) < 500 };
            ListBoxErgebnis.Items.Clear();
            // Reset together with the cleared list box, so a reloaded program lists its results
            // from the first one again.
            AnzErgebnisse = 0;
            TimerAblauf.Start();
        }

        private void TimerAblauf_Tick(object sender, EventArgs e)
        {
            Ablauf.Tick();
            Anzeigen();
            if (Ablauf.Zustand == ProgAblauf.tZustand.zFertig || Ablauf.Zustand == ProgAblauf.tZustand.zAbbruch) TimerAblauf.Stop();
        }

        void Anzeigen()
        {
            // Each result gives one line, plus a second line when Wert2 is not int.MaxValue. A
            // value that was not tested shows a dash instead of the verdict.
            for (; AnzErgebnisse < Ablauf.LstErgebnis.Count; AnzErgebnisse++)
            {
                ProgAblauf.Ergebnis E = Ablauf.LstErgebnis[AnzErgebnisse];
                ListBoxErgebnis.Items.Add(E.Nr.ToString("000") + "  " + DM.RohToUnitString(E.Wert).PadLeft(10) + "  " + (E.Geprüft ? (E.Ok ? LblTxtIO.Content : LblTxtNIO.Content) : "-"));
                if (E.Wert2 != int.MaxValue)
                    ListBoxErgebnis.Items.Add("     " + DM.RohToUnitString(E.Wert2).PadLeft(10) + "  " + (E.Geprüft2 ? (E.Ok2 ? LblTxtIO.Content : LblTxtNIO.Content) : "-"));
                // Keeps the newest line visible as results arrive.
                ListBoxErgebnis.ScrollIntoView(ListBoxErgebnis.Items[ListBoxErgebnis.Items.Count - 1]);
            }

            string s = "";
            D.tMesswertTyp MT = ProgAblauf.SchrittTyp(Ablauf.AktSchritt);
            switch (Ablauf.Zustand)
            {
                case ProgAblauf.tZustand.zFahren:
                case ProgAblauf.tZustand.zMessen:
                    // Substring(2) drops the first two characters of the enum name, the mt prefix.
                    s = MT == D.tMesswertTyp.mtNullpunktFahrt ? LblTxtNullpunktFahrt.Content.ToString() : LblTxtMessen.Content + " " + MT.ToString().Substring(2);
                    // Welle und Steg warten zwischen den Antastungen auf OK
                    if (Ablauf.Zustand == ProgAblauf.tZustand.zMessen && Abl.MessaufgabeStepWait) s += " - " + LblTxtStop.Content;
                    break;
                case ProgAblauf.tZustand.zStop: s = LblTxtStop.Content.ToString(); break;
                case ProgAblauf.tZustand.zPause: s = LblTxtPause.Content.ToString(); break;
                case ProgAblauf.tZustand.zVerweilen: s = LblTxtVerweilen.Content.ToString(); break;
                case ProgAblauf.tZustand.zFertig: s = LblTxtFertig.Content.ToString(); break;
                case ProgAblauf.tZustand.zAbbruch: s = LblTxtAbbruch.Content.ToString(); break;
            }
            LblSchritt.Content = s;
            // The overall verdict appears only once at least one result exists.
            if (Ablauf.LstErgebnis.Count > 0) LblGesamt.Content = Ablauf.Ok ? LblTxtIO.Content : LblTxtNIO.Content;
        }

        /// <summary>
        /// OK setzt einen Stop-Schritt fort; nach dem Ende schließt es die Seite.
        /// </summary>
        public bool HandleOk()
        {
            // Without a loaded program there is nothing to acknowledge, so the page may close.
            if (Ablauf == null) return true;
            // Returning false after Quittieren keeps the page open while the run continues.
            if (Ablauf.Zustand == ProgAblauf.tZustand.zStop || (Ablauf.Zustand == ProgAblauf.tZustand.zMessen && Abl.MessaufgabeStepWait)) { Ablauf.Quittieren(); return false; }
            return Ablauf.Zustand == ProgAblauf.tZustand.zFertig || Ablauf.Zustand == ProgAblauf.tZustand.zAbbruch;
        }

        /// <summary>
        /// Abbruch beendet ein laufendes Programm (ohne Ergebnisdatei) und schließt die Seite.
        /// </summary>
        public bool HandleCancel()
        {
            // A finished run is not aborted, so its results stay as they are. The timer is stopped
            // in either case.
            if (Ablauf != null && Ablauf.Zustand != ProgAblauf.tZustand.zFertig) Ablauf.Abbrechen();
            TimerAblauf.Stop();
            return true;
        }

        public void CloseOk()
        {
            TimerAblauf.Stop();
        }

        public void CloseCancel()
        {
            TimerAblauf.Stop();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void ListBoxErgebnis_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when touch scrolling
            // reaches the end of the list.
            e.Handled = true;
        }
    }
}
