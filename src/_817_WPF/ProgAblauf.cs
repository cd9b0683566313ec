/*
 * Runs a loaded program as a state machine. Each Tick looks at Zustand and either starts the next
 * step, checks whether the travel has arrived, collects the finished measurement, or waits out a
 * pause. A measuring step goes through zFahren, zMessen and zVerweilen, then back to zBereit with
 * the next index. Header, zero point and calculation steps are handled at once in SchrittBeginnen.
 * Each step with a value adds an Ergebnis numbered from 1, and calculation steps look up earlier
 * results by that number. When the steps run out, Beenden marks the run finished and writes the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PdfFileWriter;

namespace _817_WPF
{
    /// <summary>
    /// Ablauf eines Messprogramms (von PageProgRun über Tick() getaktet, Abl.Zyklus läuft im Messtakt des
    /// Hauptfensters): fährt vor jeder Messung mit D.ProgVerfahrGeschw vor den Sollwert, misst über Abl,
    /// verweilt D.ProgVerweilzeit, setzt Nullpunkte (Werkstücknullpunkt wie D.NullpunktLetzterMesswert),
    /// rechnet Distanz/Symmetrie aus den genannten Schritten, prüft die Toleranzen, trägt die Werte auf
    /// Wunsch in die Messwertliste ein und schreibt die Ergebnisdatei D.ProgResultPath\&lt;Programm&gt;_yyMMdd-HHmmss.
    /// Positionen sind Rohwerte gegen den aktiven Nullpunkt D.Nullpunkt, wie sie die Messwertliste zeigt.
    /// </summary>
    public class ProgAblauf
    {
        /// <summary>
        /// zFertig and zAbbruch are final: Tick does nothing in them. zStop is left only through
        /// Quittieren.
        /// </summary>
        public enum tZustand { zBereit, zFahren, zMessen, zVerweilen, zPause, zStop, zFertig, zAbbruch }

        /// <summary>
        /// Ergebnis eines Schritts mit Messwert (Werte roh, Position relativ zum Programmnullpunkt).
        /// </summary>
        public class Ergebnis
        {
            /// <summary>
            /// Sequence number from 1, counted like Prog's step numbering; CalcIdx1 and CalcIdx2
            /// refer to it.
            /// </summary>
            public int Nr;
            public D.tMesswertTyp MesswertTyp;
            public int Wert;
            public int Roh;     // Maschinenposition (Distanz: die Länge) wie iValueZ1 des Messwerts
            /// <summary>
            /// Second value (iValueExt1) of two-point steps; int.MaxValue when there is none.
            /// </summary>
            public int Wert2 = int.MaxValue;
            public bool Geprüft, Geprüft2;
            /// <summary>
            /// Valid only when the matching Geprüft flag is set.
            /// </summary>
            public int Min, Max, Min2, Max2;
            public bool Ok = true, Ok2 = true;
            /// <summary>
            /// Set only when the header asks for entries in the measured value list.
            /// </summary>
            public Messwert Mw;
        }

        public string ProgName;
        public Prog.sHeader Header;
        public List<object> LstSchritte;
        public List<Ergebnis> LstErgebnis = new List<Ergebnis>();
        /// <summary>
        /// Index into LstSchritte, advanced only by Weiter.
        /// </summary>
        public int SchrittIdx = 0;
        public tZustand Zustand = tZustand.zBereit;
        /// <summary>
        /// When false, Beenden finishes without writing a result file.
        /// </summary>
        public bool Speichern = true;
        /// <summary>
        /// Taken at construction; used in the file name and the first lines of the result.
        /// </summary>
        public DateTime StartZeit = DateTime.Now;
        int Nr = 0;
        /// <summary>
        /// The most recent measurement; an mtNullpunkt step sets the zero point from it.
        /// </summary>
        Messwert LetzterMw;
        DateTime WartenBis;
        /// <summary>
        /// Raw target of the current travel, used for the arrival check in Tick.
        /// </summary>
        int Ziel;
        /// <summary>
        /// Set once the motor has been seen running during the current travel.
        /// </summary>
        bool FahrtLief;

        public ProgAblauf(string Name)
        {
            // Load overwrites the shared Prog.LstProg, so the steps are copied to keep this run
            // independent of later edits.
            Prog.Load(Name);
            ProgName = Name;
            LstSchritte = new List<object>(Prog.LstProg);
            // If there are several headers the last one wins; with none, Header stays default (no
            // list entries, no file).
            foreach (object o in LstSchritte) if (o is Prog.sHeader) Header = (Prog.sHeader)o;
        }

        /// <summary>
        /// True for an empty result list; any result with a failed first or second check makes it
        /// false.
        /// </summary>
        public bool Ok { get { return LstErgebnis.TrueForAll(e => e.Ok && e.Ok2); } }

        public object AktSchritt { get { return SchrittIdx < LstSchritte.Count ? LstSchritte[SchrittIdx] : null; } }

        //----- Ablauf ANFANG -----
        /// <summary>
        /// Einen Takt weiter: nächsten Schritt beginnen, auf Messung, Verweilzeit oder Pause warten.
        /// </summary>
        public void Tick()
        {
            switch (Zustand)
            {
                case tZustand.zBereit:
                    SchrittBeginnen();
                    break;
                case tZustand.zFahren:
                    // Arrival means the motor was seen running and has stopped, or it is already
                    // within 0.05 mm of Ziel without ever starting. The long cast keeps the
                    // difference from overflowing.
                    if (DM.MotorLäuft) FahrtLief = true;
                    else if (FahrtLief || Math.Abs((long)DM.RohPos - Ziel) <= DM.mmToRoh(0.05)) MessungStarten();
                    break;
                case tZustand.zMessen:
                    if (!Abl.Ready()) break;
                    Messwert mw = Abl.LetzterMesswert;
                    // Cleared so a later step cannot pick up this value again; a null measurement
                    // aborts the run.
                    Abl.LetzterMesswert = null;
                    if (mw == null) Zustand = tZustand.zAbbruch;
                    else MessungAuswerten(mw);
                    break;
                case tZustand.zVerweilen:
                case tZustand.zPause:
                    // Shared by dwell and pause; both continue with the next step.
                    if (DateTime.Now >= WartenBis) Weiter();
                    break;
            }
        }

        /// <summary>
        /// OK des Bedieners: setzt einen Stop-Schritt fort, bei zwei Antastungen die zweite.
        /// </summary>
        public void Quittieren()
        {
            // Outside zStop, acknowledgment only clears the wait flag during a measurement.
            if (Zustand == tZustand.zStop) Weiter();
            else if (Zustand == tZustand.zMessen && Abl.MessaufgabeStepWait) Abl.MessaufgabeStepWait = false;
        }

        public void Abbrechen()
        {
            // Aborts an unfinished measurement or stops a running travel before marking the run
            // aborted.
            if (Zustand == tZustand.zMessen && !Abl.Ready()) Abl.Abort();
            if (Zustand == tZustand.zFahren) DM.AddNextAction(DM.tAction.aStopMotor);
            Zustand = tZustand.zAbbruch;
        }

        void Weiter()
        {
            SchrittIdx++;
            // The next Tick starts the following step.
            Zustand = tZustand.zBereit;
        }

        void SchrittBeginnen()
        {
            object o = AktSchritt;
            // Past the last step the run ends and results are written.
            if (o == null) { Beenden(); return; }

            D.tMesswertTyp MT = SchrittTyp(o);
            // Header steps carry no action and are skipped.
            if (o is Prog.sHeader) Weiter();
            else if (o is Prog.sDelay)
            {
                Prog.sDelay PD = (Prog.sDelay)o;
                if (PD.Stop) Zustand = tZustand.zStop;
                else { WartenBis = DateTime.Now.AddSeconds(PD.DelaySek); Zustand = tZustand.zPause; }
            }
            else if (MT == D.tMesswertTyp.mtNullpunkt)
            {
                // Nullpunkt auf die zuletzt gemessene Position
                if (LetzterMw != null) NullpunktSetzen(LetzterMw);
                Weiter();
            }
            else if (Prog.MesswertTypIsCalc(MT))
            {
                Prog.sEinMesspunktNeu P = (Prog.sEinMesspunktNeu)o;
                // A CalcIdx that matches no Nr (for example 0) leaves the result empty and
                // unchecked.
                Ergebnis E1 = LstErgebnis.Find(e => e.Nr == P.CalcIdx1);
                Ergebnis E2 = LstErgebnis.Find(e => e.Nr == P.CalcIdx2);
                int Roh = int.MaxValue, Wert = int.MaxValue;
                // aus den Maschinenpositionen wie D.DistanzMesswert/D.SymmetrieMesswert: Distanz späterer minus
                // früherer Wert, Symmetrie die Mitte, gegen den aktiven Nullpunkt
                if (E1 != null && E2 != null)
                {
                    // Example: E1.Roh 10000 and E2.Roh 25000 give a distance of 15000 and a
                    // symmetry of 17500. The long cast keeps the sum from overflowing, and only
                    // symmetry is shifted by the active zero point.
                    Roh = MT == D.tMesswertTyp.mtDistanz ? E2.Roh - E1.Roh : (int)((E1.Roh + (long)E2.Roh) / 2);
                    Wert = MT == D.tMesswertTyp.mtDistanz ? Roh : Roh - D.Nullpunkt;
                }
                // Calculations have no second value, so an empty second tolerance is passed.
                Ergebnis E = NeuesErgebnis(MT, Wert, int.MaxValue, P.Pos, new Prog.sToleranz());
                E.Roh = Roh;
                // A list entry is made only if both source results have their own entries.
                if (Header.SaveInMwList && E1 != null && E2 != null && E1.Mw != null && E2.Mw != null)
                {
                    E.Mw = MT == D.tMesswertTyp.mtDistanz ? D.DistanzMesswert(E1.Mw, E2.Mw) : D.SymmetrieMesswert(E1.Mw, E2.Mw);
                    D.MesswertSpeichernUndSenden(E.Mw);
                }
                Weiter();
            }
            else Anfahren(o, MT);
        }

        void MessungAuswerten(Messwert mw)
        {
            object o = AktSchritt;
            D.tMesswertTyp MT = SchrittTyp(o);
            // The zero point data in effect now is stamped on the value before it is stored or
            // used.
            mw.NullpunktTyp = D.NullpunktTyp();
            mw.ImageNull = D.ImageNull();
            LetzterMw = mw;
            // A zero point run sets the zero point and adds no Ergebnis, so it uses no number.
            if (MT == D.tMesswertTyp.mtNullpunktFahrt) NullpunktSetzen(mw);
            else
            {
                Prog.sToleranz T, T2 = new Prog.sToleranz();
                if (o is Prog.sZweiMesspunkte) { T = ((Prog.sZweiMesspunkte)o).Pos; T2 = ((Prog.sZweiMesspunkte)o).Abstand; }
                else T = o is Prog.sEinMesspunktNeu ? ((Prog.sEinMesspunktNeu)o).Pos : ((Prog.sEinMesspunkt)o).Pos;
                // The first value is made relative to the active zero point; the second is kept
                // raw.
                Ergebnis E = NeuesErgebnis(MT, mw.iValueZ1 - D.Nullpunkt, mw.iValueExt1, T, T2);
                E.Roh = mw.iValueZ1;
                if (Header.SaveInMwList)
                {
                    // Gets a fresh id before being stored in the list.
                    mw.iId = D.NextMesswertId();
                    E.Mw = mw;
                    D.MesswertSpeichernUndSenden(mw);
                }
            }
            // The dwell time also follows zero point runs, not only measurements.
            WartenBis = DateTime.Now.AddSeconds(D.aProgVerweilzeit[(int)D.ProgVerweilzeit].Wert);
            Zustand = tZustand.zVerweilen;
        }

        // Werkstücknullpunkt auf die Position des Messwerts: der aktive, beim Maschinennullpunkt W01
        static void NullpunktSetzen(Messwert mw)
        {
            // Uses the active zero point, or zero point 1 when zero point 0 is active, then saves
            // the list.
            D.NullpunktSetzen(D.NullpunktAktiv == 0 ? 1 : D.NullpunktAktiv, mw, 0);
            D.SaveLstMesswerte(false);
        }

        Ergebnis NeuesErgebnis(D.tMesswertTyp MT, int Wert, int Wert2, Prog.sToleranz T, Prog.sToleranz T2)
        {
            // The pre-increment makes the first result number 1.
            Ergebnis E = new Ergebnis { Nr = ++Nr, MesswertTyp = MT, Wert = Wert, Wert2 = Wert2 };
            // An empty value (int.MaxValue) is never checked and counts as OK.
            E.Geprüft = Wert != int.MaxValue && Grenzen(T, MT, out E.Min, out E.Max);
            E.Ok = !E.Geprüft || (Wert >= E.Min && Wert <= E.Max);
            // The second value is checked only if present; otherwise Ok2 stays true.
            if (Wert2 != int.MaxValue)
            {
                E.Geprüft2 = Grenzen(T2, MT, out E.Min2, out E.Max2);
                E.Ok2 = !E.Geprüft2 || (Wert2 >= E.Min2 && Wert2 <= E.Max2);
            }
            LstErgebnis.Add(E);
            return E;
        }

        void Beenden()
        {
            Zustand = tZustand.zFertig;
            // zFertig is set before this return, so a run that writes nothing still ends cleanly.
            if (!Speichern || Header.SaveAs == Prog.tSave.sNone) return;
            Directory.CreateDirectory(D.ProgResultPath);
            // The file name has no extension; .txt and .pdf are added per output.
            string FileName = Path.Combine(D.ProgResultPath, ProgName + "_" + StartZeit.ToString("yyMMdd-HHmmss"));
            List<string> Lst = ErgebnisZeilen();
            if (Header.SaveAs == Prog.tSave.sTXT || Header.SaveAs == Prog.tSave.sTXTundPDF)
                File.WriteAllLines(FileName + ".txt", Lst, Encoding.UTF8);
            if (Header.SaveAs == Prog.tSave.sPDF || Header.SaveAs == Prog.tSave.sTXTundPDF)
                ErgebnisPdf(FileName + ".pdf", Lst);
        }
        //----- Ablauf ENDE -----

        //----- Auswertung ANFANG -----
        /// <summary>
        /// Grenzen einer Toleranz (roh); false, wenn nicht geprüft wird (aus, Feld leer, ISO-Passung unbekannt).
        /// ±: Soll ± TolPM; A/B: Soll + Tol1 und Soll + Tol2 (Abmaße, in beliebiger Reihenfolge);
        /// ISO: Soll + Abmaße nach ISO 286 (Bohrung/Nut als Bohrung, Welle/Steg als Welle).
        /// </summary>
        public static bool Grenzen(Prog.sToleranz T, D.tMesswertTyp MT, out int Min, out int Max)
        {
            // The defaults stay in place whenever false is returned.
            Min = int.MinValue; Max = int.MaxValue;
            // ein leeres Feld (int.MaxValue) prüft nicht
            if (T.Soll == int.MaxValue) return false;
            switch (T.TolArt)
            {
                case D.tTolArt.taPlusMinus:
                    if (T.TolPM == int.MaxValue) return false;
                    // Example: Soll 10000 and TolPM -50 give 9950 to 10050; Abs lets the sign be
                    // either.
                    Min = T.Soll - Math.Abs(T.TolPM); Max = T.Soll + Math.Abs(T.TolPM);
                    return true;
                case D.tTolArt.taAB:
                    if (T.Tol1 == int.MaxValue || T.Tol2 == int.MaxValue) return false;
                    // Example: Tol1 +20 and Tol2 -10 give Soll-10 to Soll+20, whichever order they
                    // were entered.
                    Min = T.Soll + Math.Min(T.Tol1, T.Tol2); Max = T.Soll + Math.Max(T.Tol1, T.Tol2);
                    return true;
                case D.tTolArt.taISO:
                    double AbmMax, AbmMin;
                    // The ISO limits are computed in mm and converted back to raw units.
                    double Soll = DM.RohToMm(T.Soll);
                    string s = T.ISO ?? "";
                    // Fit letters are lower case for shafts and upper case for holes, as ISO 286
                    // writes them; any other return value than 1 disables the check.
                    int r = (MT == D.tMesswertTyp.mtWelle || MT == D.tMesswertTyp.mtSteg)
                        ? ISO286LibCSharp.Iso286Lib.Iso286Welle(Soll, s.ToLower(), out AbmMax, out AbmMin)
                        : ISO286LibCSharp.Iso286Lib.Iso286Bohrung(Soll, s.ToUpper(), out AbmMax, out AbmMin);
                    if (r != 1) return false;
                    Min = DM.mmToRoh(Soll + AbmMin); Max = DM.mmToRoh(Soll + AbmMax);
                    return true;
            }
            return false;
        }

        public List<string> ErgebnisZeilen()
        {
            List<string> Lst = new List<string>();
            Lst.Add(ProgName);
            Lst.Add(StartZeit.ToString("dd.MM.yyyy HH:mm:ss"));
            Lst.Add("Nr\tTyp\tIst\tMin\tMax\tErgebnis");
            foreach (Ergebnis E in LstErgebnis)
            {
                // Tab-separated columns; Substring(2) drops the two-character "mt" prefix of the
                // enum name.
                Lst.Add(E.Nr.ToString("000") + "\t" + E.MesswertTyp.ToString().Substring(2) + "\t" + DM.RohToUnitString(E.Wert) + "\t" + GrenzenText(E.Geprüft, E.Min, E.Max, E.Ok));
                if (E.Wert2 != int.MaxValue)
                    Lst.Add(E.Nr.ToString("000") + "\t" + "Abstand" + "\t" + DM.RohToUnitString(E.Wert2) + "\t" + GrenzenText(E.Geprüft2, E.Min2, E.Max2, E.Ok2));
            }
            Lst.Add(Ok ? "i.O." : "n.i.O.");
            return Lst;
        }

        static string GrenzenText(bool Geprüft, int Min, int Max, bool Ok)
        {
            // Two empty columns keep the "-" under the Ergebnis header.
            if (!Geprüft) return "\t\t-";
            return DM.RohToUnitString(Min) + "\t" + DM.RohToUnitString(Max) + "\t" + (Ok ? "i.O." : "n.i.O.");
        }

        void ErgebnisPdf(string FileName, List<string> Lst)
        {
            Pdf P = new Pdf();
            P.LstContents.Add(P.CreateDocument(false, FileName));
            P.KopfSeite1(ProgName);
            // The body starts at y = 196, below the header rule at 204, and moves down 6 per line.
            // Below 15 a new page starts at 274.
            double Zeile = 196;
            foreach (string s in Lst)
            {
                if (Zeile < 15) { P.LstContents.Add(P.AddPage(false)); Zeile = 274; }
                string[] f = s.Split('\t');
                // Each tab field gets a 32 wide column: x = 13, 45, 77, 109, 141, 173.
                for (int i = 0; i < f.Length; i++) P.DrawText(13 + i * 32, Zeile, 10, P.FontNormal, Color.Black, TextJustify.Left, f[i]);
                Zeile -= 6;
            }
            // Footers are drawn only after all pages exist, so that the page total is correct.
            for (int i = 0; i < P.LstContents.Count; i++)
            {
                P.Contents = P.LstContents[i];
                P.RandPlusFussZeile(ProgName, i + 1);
            }
            P.SaveDocument();
        }
        //----- Auswertung ENDE -----

        //----- Messung ANFANG -----
        public static D.tMesswertTyp SchrittTyp(object o)
        {
            if (o is Prog.sEinMesspunkt) return ((Prog.sEinMesspunkt)o).MesswertTyp;
            if (o is Prog.sEinMesspunktNeu) return ((Prog.sEinMesspunktNeu)o).MesswertTyp;
            if (o is Prog.sZweiMesspunkte) return ((Prog.sZweiMesspunkte)o).MesswertTyp;
            if (o is Prog.sDelay) return ((Prog.sDelay)o).MesswertTyp;
            if (o is Prog.sOhneWert) return ((Prog.sOhneWert)o).MesswertTyp;
            // Header steps and unknown objects give mtNone_.
            return D.tMesswertTyp.mtNone_;
        }

        public static Abl.tMessaufgabe Messaufgabe(D.tMesswertTyp MT)
        {
            switch (MT)
            {
                case D.tMesswertTyp.mtAntastenOben: return Abl.tMessaufgabe.maAntastenOben;
                case D.tMesswertTyp.mtAntastenUnten: return Abl.tMessaufgabe.maAntastenUnten;
                case D.tMesswertTyp.mtBohrungOben: return Abl.tMessaufgabe.maBohrungOben;
                case D.tMesswertTyp.mtBohrungUnten: return Abl.tMessaufgabe.maBohrungUnten;
                case D.tMesswertTyp.mtWelleVonOben: return Abl.tMessaufgabe.maWelleVonOben;
                case D.tMesswertTyp.mtWelleVonUnten: return Abl.tMessaufgabe.maWelleVonUnten;
                case D.tMesswertTyp.mtBohrungMitte: return Abl.tMessaufgabe.maBohrungsMittelpunkt;
                case D.tMesswertTyp.mtBohrungDurchm: return Abl.tMessaufgabe.maBohrungDurchm;
                case D.tMesswertTyp.mtWelle: return Abl.tMessaufgabe.maWelle;
                case D.tMesswertTyp.mtNut: return Abl.tMessaufgabe.maNut;
                case D.tMesswertTyp.mtSteg: return Abl.tMessaufgabe.maSteg;
                // A zero point run probes the same way as mtAntastenUnten.
                case D.tMesswertTyp.mtNullpunktFahrt: return Abl.tMessaufgabe.maAntastenUnten;
            }
            return Abl.tMessaufgabe.maNone;
        }

        /// <summary>
        /// Fährt mit D.ProgVerfahrGeschw vor die erste Antastung des Schritts: um D.Abheben_mm vor die
        /// Sollfläche (Bohrung, Nut, Bohrungsmitte: in die Mitte; Welle, Steg: über die obere Fläche).
        /// Ohne Sollwert (Nullpunktfahrt, leeres Feld) wird gleich gemessen.
        /// </summary>
        void Anfahren(object o, D.tMesswertTyp MT)
        {
            int Soll = int.MaxValue, Abstand = 0;
            if (o is Prog.sEinMesspunktNeu) Soll = ((Prog.sEinMesspunktNeu)o).Pos.Soll;
            else if (o is Prog.sEinMesspunkt) Soll = ((Prog.sEinMesspunkt)o).Pos.Soll;
            else if (o is Prog.sZweiMesspunkte) { Soll = ((Prog.sZweiMesspunkte)o).Pos.Soll; Abstand = ((Prog.sZweiMesspunkte)o).Abstand.Soll; }
            // An empty first or second Soll, or a zero point run, skips the travel and measures at
            // the current position.
            if (Soll == int.MaxValue || Abstand == int.MaxValue || MT == D.tMesswertTyp.mtNullpunktFahrt) { MessungStarten(); return; }

            // Turns the relative Soll back into a machine position, the inverse of iValueZ1 -
            // D.Nullpunkt in MessungAuswerten.
            int Fläche = Soll + D.Nullpunkt;
            int Frei = DM.mmToRoh(D.aAbheben_mm[(int)D.Abheben_mm].Wert);
            switch (MT)
            {
                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtBohrungMitte:
                case D.tMesswertTyp.mtNut:
                    // These types start in the middle, directly at the target position.
                    Ziel = Fläche;
                    break;
                case D.tMesswertTyp.mtAntastenOben:
                case D.tMesswertTyp.mtBohrungOben:
                case D.tMesswertTyp.mtWelleVonUnten:
                    // The target lies below the surface by the probe value and the clearance Frei.
                    Ziel = Fläche - D.TasterOffsetPlusDurchmesser(true, false) - Frei;
                    break;
                default:
                    // Example: Fläche 20000, Abstand 4000, probe value 500 and Frei 1000 give
                    // 20000 + 2000 - 500 + 1000 = 22500.
                    Ziel = Fläche + Abstand / 2 - D.TasterOffsetPlusDurchmesser(false, false) + Frei;
                    break;
            }
            // Six parameter bytes: Ziel as a 4-byte int, then the speed times ten as a 2-byte
            // ushort (2.5 gives 25).
            List<byte> p = new List<byte>(BitConverter.GetBytes(Ziel));
            p.AddRange(BitConverter.GetBytes((ushort)(D.aProgVerfahrGeschw[(int)D.ProgVerfahrGeschw].Wert * 10)));
            DM.AddNextParamAction(DM.tAction.aFahren, p.ToArray(), 6);
            // Reset so that Tick waits until it sees the motor running again for this travel.
            FahrtLief = false;
            Zustand = tZustand.zFahren;
        }

        void MessungStarten()
        {
            // Hands over the measuring task for the current step and waits in zMessen for the
            // result.
            Abl.NextMessaufgabe = Messaufgabe(SchrittTyp(AktSchritt));
            Zustand = tZustand.zMessen;
        }

        //----- Messung ENDE -----
    }
}
