using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Ablaufsteuerung der Messaufgaben.
    /// Zyklus() ist ein Schritt: der Messtakt des Hauptfensters ruft ihn alle DM.ZyklusMs auf (Tests in einer Schleife).
    /// Jede Messaufgabe ist eine Folge von Antastungen der Säule mit D.AntastGeschw: bis zum Kontakt fahren, die
    /// Entprellzeit lang im Kontakt bleiben (bei Scheitelpunkten von Bohrung und Welle gilt der Extremwert, der die
    /// Entprellzeit lang nicht überboten wurde), dann abheben (D.Abhebung, D.Abheben_mm). Positionen sind Rohwerte
    /// der Kugelmitte (AktPos, AntastPos); aAntastPos und die Werte der Messwerte sind Antastflächen (Rohwert plus
    /// D.TasterOffsetPlusDurchmesser der Antastrichtung), so ist der Abstand der beiden aAntastPos ein Durchmesser.
    /// </summary>
    public static class Abl
    {
        public enum tMessaufgabe
        {
            maNone, maAntastenOben, maAntastenUnten, maAntastenObenOhneStop, maAntastenUntenOhneStop,
            maBohrungOben, maBohrungUnten, maWelleVonOben, maWelleVonUnten, maBohrungDurchm, maWelle,
            maNut, maSteg, maBohrungsMittelpunkt, maDauerlauf, maDemoAblauf
        }

        public static tMessaufgabe NextMessaufgabe = tMessaufgabe.maNone;
        public static tMessaufgabe AktMessaufgabe = tMessaufgabe.maNone;
        public static int AktPos = 0;
        public static int AntastPos = 0;
        public static int[] aAntastPos = new int[2];
        public static bool MessaufgabeStepWait = false;
        public static bool Dauermessen = false;
        public static bool DauerlaufAufwärts = true;
        public static bool FährtAufwärts = false;
        public static int DemoZielPunktPosIdx = -1;
        public static Random rnd = new Random();

        /// <summary>Quick-Modus: ebene Antastung bleibt im Kontakt und nimmt einen neuen Wert, wenn die Fläche sich um D.QuickDeltaPos verschoben hat und D.QuickDeltaTime lang ruht.</summary>
        public static bool Quick = false;
        /// <summary>Ergebnis der letzten Messaufgabe (Id und Nullpunkt setzt MesswerteÜbergeben) und die Anzeige dazu.</summary>
        public static Messwert LetzterMesswert;
        public static D.tWertAnzeigeUnten LetzteAnzeigeUnten;
        /// <summary>Nummer der laufenden Antastung der Aufgabe (0: erste).</summary>
        public static int AntastungNr;

        // Ereignisse am Ende eines Zyklus (das Hauptfenster gibt sie an die Seite im MainFrame weiter)
        public static event Action NeuerZWert;      // neue Position AktPos
        public static event Action AufgabeFertig;   // Messaufgabe (oder eine Dauermessung) fertig abgehoben: AntastPos, LetzterMesswert
        public static event Action FahrtFertig;     // eine Fahrt des Dauerlaufs ist fertig
        public static event Action StepWait;        // die Aufgabe wartet auf den zweiten Druck (MessaufgabeStepWait)
        public static event Action Beendet;         // die Aufgabe ist zu Ende (nicht bei Abort)

        enum tSchritt { sNone, sAntasten, sKontakt, sAbheben, sWarten, sFahrt, sPause, sQuick }
        static tSchritt Schritt = tSchritt.sNone;
        static int SchrittMs, Idx, Extrem, QuickWert, QuickLetzte;
        // Antastungen der Aufgabe: Vorzeichen die Richtung (+ aufwärts), 1 Fläche, 2 Scheitel (Maximum), 3 Scheitel (Minimum), 0 warten auf den zweiten Druck
        static int[] Folge = new int[0];
        static List<int> Werte = new List<int>();
        public static Messwert Bezug;
        static List<Action> Ereignisse = new List<Action>();

        public static bool Ready()
        {
            return AktMessaufgabe == tMessaufgabe.maNone && NextMessaufgabe == tMessaufgabe.maNone;
        }

        /// <summary>true, wenn die laufende oder anstehende Aufgabe antastet (nicht Dauerlauf oder Demo).</summary>
        public static bool AntastAblauf()
        {
            tMessaufgabe m = AktMessaufgabe != tMessaufgabe.maNone ? AktMessaufgabe : NextMessaufgabe;
            return m != tMessaufgabe.maNone && m != tMessaufgabe.maDauerlauf && m != tMessaufgabe.maDemoAblauf;
        }

        /// <summary>Bricht die Aufgabe ab: Motor steht, kein Wert.</summary>
        public static void Abort()
        {
            if (!Ready())
            {
                DM.AddNextAction(DM.tAction.aStopMotor);
                DM.AddNextParamAction(DM.tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateLeerlauf].Rate }, 1);
            }
            AktMessaufgabe = tMessaufgabe.maNone;
            NextMessaufgabe = tMessaufgabe.maNone;
            Schritt = tSchritt.sNone;
            MessaufgabeStepWait = false;
        }

        public static bool AbhebenReady()
        {
            return Schritt != tSchritt.sAbheben;
        }

        /// <summary>OK während der Messung: der Kontaktwert gilt sofort (Quick: Ende). false, wenn gerade nichts zu übernehmen ist.</summary>
        public static bool Übernehmen()
        {
            if (Schritt == tSchritt.sKontakt && !OhneStop()) { Angetastet(); return true; }
            if (Schritt == tSchritt.sQuick) { DM.AddNextAction(DM.tAction.aStopMotor); Beenden(); return true; }
            return false;
        }

        //----- Zyklus ANFANG -----
        public static void Zyklus()
        {
            DM.Zyklus();
            if (DM.NeuePos) { AktPos = DM.Pos; Ereignisse.Add(NeuerZWert); }
            SchrittMs += DM.ZyklusMs;
            if (AktMessaufgabe == tMessaufgabe.maNone && NextMessaufgabe != tMessaufgabe.maNone) Starten();
            switch (Schritt)
            {
                case tSchritt.sAntasten:
                    if (SchrittMs > DM.ZyklusMs && DM.Kontakt) { Schritt = tSchritt.sKontakt; SchrittMs = 0; Extrem = AktPos; }
                    break;
                case tSchritt.sKontakt:
                    // Kontakt verloren (Werkstück weggezogen): die Säule tastet weiter
                    if (!DM.Kontakt) { Schritt = tSchritt.sAntasten; SchrittMs = 0; break; }
                    int Art = Math.Abs(Folge[Idx]);
                    if (Art == 1) Extrem = AktPos;
                    if (Art == 2 && AktPos > Extrem || Art == 3 && AktPos < Extrem) { Extrem = AktPos; SchrittMs = 0; }
                    if (!OhneStop() && SchrittMs >= D.aEntprellzeit[(int)D.Entprellzeit].Wert * 1000) Angetastet();
                    break;
                case tSchritt.sAbheben:
                    if (SchrittMs > DM.ZyklusMs && !DM.MotorLäuft) Weiter();
                    break;
                case tSchritt.sWarten:
                    if (!MessaufgabeStepWait) { Idx++; AntastenStarten(); }
                    break;
                case tSchritt.sPause:
                    if (!Dauermessen) Beenden();
                    else if (SchrittMs >= D.aDauermessInterval[(int)D.DauermessInterval].Wert * 1000) AntastenStarten();
                    break;
                case tSchritt.sFahrt:
                    if (SchrittMs > DM.ZyklusMs && !DM.MotorLäuft)
                    {
                        if (AktMessaufgabe == tMessaufgabe.maDauerlauf) { Ereignisse.Add(FahrtFertig); Fahrt(); }
                        else DemoFahrt();
                    }
                    break;
                case tSchritt.sQuick:
                    QuickSchritt();
                    break;
            }
            // Ereignisse erst jetzt, der Zustand ist fertig (eine Seite darf darin Abort oder NextMessaufgabe setzen)
            List<Action> l = Ereignisse;
            Ereignisse = new List<Action>();
            foreach (Action a in l) if (a != null) a();
        }

        static void Starten()
        {
            AktMessaufgabe = NextMessaufgabe;
            NextMessaufgabe = tMessaufgabe.maNone;
            MessaufgabeStepWait = false;
            LetzterMesswert = null;
            DM.AddNextParamAction(DM.tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateMessen].Rate }, 1);
            Werte.Clear();
            Idx = 0;
            switch (AktMessaufgabe)
            {
                case tMessaufgabe.maAntastenOben: case tMessaufgabe.maAntastenObenOhneStop: Folge = new int[] { 1 }; break;
                case tMessaufgabe.maAntastenUnten: case tMessaufgabe.maAntastenUntenOhneStop: Folge = new int[] { -1 }; break;
                case tMessaufgabe.maBohrungOben: Folge = new int[] { 2 }; break;
                case tMessaufgabe.maBohrungUnten: Folge = new int[] { -3 }; break;
                case tMessaufgabe.maWelleVonOben: Folge = new int[] { -2 }; break;
                case tMessaufgabe.maWelleVonUnten: Folge = new int[] { 3 }; break;
                case tMessaufgabe.maBohrungDurchm: case tMessaufgabe.maBohrungsMittelpunkt: Folge = new int[] { -3, 2 }; break;
                case tMessaufgabe.maWelle: Folge = new int[] { -2, 0, 3 }; break;
                case tMessaufgabe.maNut: Folge = new int[] { -1, 1 }; break;
                case tMessaufgabe.maSteg: Folge = new int[] { -1, 0, 1 }; break;
                case tMessaufgabe.maDauerlauf: Fahrt(); return;
                default: DemoFahrt(); return;
            }
            AntastenStarten();
        }

        static bool OhneStop()
        {
            return AktMessaufgabe == tMessaufgabe.maAntastenObenOhneStop || AktMessaufgabe == tMessaufgabe.maAntastenUntenOhneStop;
        }

        static void AntastenStarten()
        {
            FährtAufwärts = Folge[Idx] > 0;
            AntastungNr = Werte.Count;
            byte[] v = BitConverter.GetBytes((ushort)(D.aAntastGeschw[(int)D.AntastGeschw].Wert * 10));
            DM.AddNextParamAction(DM.tAction.aAntasten, new byte[] { (byte)(FährtAufwärts ? 1 : 0), v[0], v[1] }, 3);
            Schritt = tSchritt.sAntasten;
            SchrittMs = 0;
        }

        static void Fahren(int ZielRoh, double mms)
        {
            FährtAufwärts = ZielRoh > DM.RohPos;
            List<byte> p = new List<byte>(BitConverter.GetBytes(ZielRoh));
            p.AddRange(BitConverter.GetBytes((ushort)(mms * 10)));
            DM.AddNextParamAction(DM.tAction.aFahren, p.ToArray(), 6);
            Schritt = tSchritt.sFahrt;
            SchrittMs = 0;
        }

        /// <summary>Der Kontaktwert gilt: merken, dann abheben (bei Quick im Kontakt bleiben).</summary>
        static void Angetastet()
        {
            AntastPos = Extrem;
            D.MessZaehler++;
            BMC.Beep(1, 100, 0);
            if (Werte.Count < 2) aAntastPos[Werte.Count] = Extrem + D.TasterOffsetPlusDurchmesser(FährtAufwärts, false);
            Werte.Add(Extrem + D.TasterOffsetPlusDurchmesser(FährtAufwärts, false));
            // Quick gilt für die Messungen des Hauptbildschirms, nicht für die Abläufe der Seiten
            if (Quick && D.ActMenü == D.tMenü.mMain && Folge.Length == 1 && Math.Abs(Folge[0]) == 1 && !Dauermessen)
            {
                Ergebnis();
                Ereignisse.Add(AufgabeFertig);
                QuickWert = QuickLetzte = AktPos;
                Schritt = tSchritt.sQuick;
                SchrittMs = 0;
                return;
            }
            if (!Dauermessen && !D.Abhebung) { DM.AddNextAction(DM.tAction.aStopMotor); Weiter(); return; }
            double mm = Dauermessen ? D.aAbheben_mm[(int)D.DauermessAbheben_mm].Wert : D.aAbheben_mm[(int)D.Abheben_mm].Wert;
            double v = Dauermessen ? D.aGeschw[(int)D.DauermessGeschwAbh].Wert : D.aAntastGeschw[(int)D.AntastGeschw].Wert;
            bool Auf = FährtAufwärts;
            Fahren(DM.RohPos + (Auf ? -1 : 1) * DM.mmToRoh(mm), v);
            FährtAufwärts = Auf;
            Schritt = tSchritt.sAbheben;
        }

        static void Weiter()
        {
            Idx++;
            if (Idx >= Folge.Length) { Fertig(); return; }
            if (Folge[Idx] != 0) { AntastenStarten(); return; }
            MessaufgabeStepWait = true;
            Schritt = tSchritt.sWarten;
            Ereignisse.Add(StepWait);
        }

        static void Fertig()
        {
            Ergebnis();
            Ereignisse.Add(AufgabeFertig);
            if (Dauermessen && Folge.Length == 1)
            {
                // Dauermessung: nach der Pause dieselbe Antastung noch einmal
                Idx = 0;
                Werte.Clear();
                Schritt = tSchritt.sPause;
                SchrittMs = 0;
                return;
            }
            Beenden();
        }

        static void Beenden()
        {
            AktMessaufgabe = tMessaufgabe.maNone;
            Schritt = tSchritt.sNone;
            MessaufgabeStepWait = false;
            DM.AddNextParamAction(DM.tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateLeerlauf].Rate }, 1);
            Ereignisse.Add(Beendet);
        }

        /// <summary>LetzterMesswert aus den Antastflächen der Aufgabe: eine Position, oder Mitte (Z1) und Durchmesser bzw. Breite (Ext1).</summary>
        static void Ergebnis()
        {
            D.tMesswertTyp T;
            LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waNone;
            switch (AktMessaufgabe)
            {
                case tMessaufgabe.maAntastenOben: T = D.tMesswertTyp.mtAntastenOben; break;
                case tMessaufgabe.maAntastenUnten: T = D.tMesswertTyp.mtAntastenUnten; break;
                case tMessaufgabe.maBohrungOben: T = D.tMesswertTyp.mtBohrungOben; break;
                case tMessaufgabe.maBohrungUnten: T = D.tMesswertTyp.mtBohrungUnten; break;
                case tMessaufgabe.maWelleVonOben: T = D.tMesswertTyp.mtWelleVonOben; break;
                case tMessaufgabe.maWelleVonUnten: T = D.tMesswertTyp.mtWelleVonUnten; break;
                case tMessaufgabe.maBohrungDurchm: T = D.tMesswertTyp.mtBohrungDurchm; LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waDurchmesser; break;
                case tMessaufgabe.maBohrungsMittelpunkt: T = D.tMesswertTyp.mtBohrungMitte; LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waMittelpunkt; break;
                case tMessaufgabe.maWelle: T = D.tMesswertTyp.mtWelle; LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waDurchmesser; break;
                case tMessaufgabe.maNut: T = D.tMesswertTyp.mtNut; LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waDistanz; break;
                default: T = D.tMesswertTyp.mtSteg; LetzteAnzeigeUnten = D.tWertAnzeigeUnten.waDistanz; break;
            }
            Messwert mw = new Messwert { MesswertTyp = T, Image1 = D.aMesswertTypImage1[(int)T], iValueExt1 = int.MaxValue, Comment = "" };
            if (Werte.Count == 1) mw.iValueZ1 = Werte[0];
            else
            {
                mw.iValueZ1 = (Werte[0] + Werte[1]) / 2;
                mw.iValueExt1 = Math.Abs(Werte[1] - Werte[0]);
            }
            LetzterMesswert = mw;
        }

        /// <summary>
        /// Übergibt LetzterMesswert mit Id und aktivem Nullpunkt an Add (das Hauptfenster: AddMesswert), dann bei
        /// D.AutoKette die Distanz zur vorigen gemessenen Position der Liste und bei D.AutoDistanz die Distanz zum
        /// Bezug (der erste Wert, seit AutoDistanz an ist, solange er in der Liste steht).
        /// </summary>
        public static void MesswerteÜbergeben(Action<Messwert, D.tWertAnzeigeOben, D.tWertAnzeigeUnten> Add)
        {
            Messwert mw = LetzterMesswert;
            if (mw == null) return;
            LetzterMesswert = null;
            Messwert Vor = null;
            foreach (Messwert m in D.LstMesswerte) if (m.IstPosition && (Vor == null || m.iId > Vor.iId)) Vor = m;
            if (!D.AutoDistanz || !D.LstMesswerte.Contains(Bezug)) Bezug = null;
            mw.iId = D.NextMesswertId();
            mw.NullpunktTyp = D.NullpunktTyp();
            mw.ImageNull = D.ImageNull();
            Add(mw, D.tWertAnzeigeOben.waMassstab, LetzteAnzeigeUnten);
            if (D.AutoKette && Vor != null) Add(D.DistanzMesswert(Vor, mw), D.tWertAnzeigeOben.waMassstab, D.tWertAnzeigeUnten.waDistanz);
            if (D.AutoDistanz && Bezug != null) Add(D.DistanzMesswert(Bezug, mw), D.tWertAnzeigeOben.waMassstab, D.tWertAnzeigeUnten.waDistanz);
            if (D.AutoDistanz && Bezug == null) Bezug = mw;
        }

        static void QuickSchritt()
        {
            if (!Quick) { DM.AddNextAction(DM.tAction.aStopMotor); Beenden(); return; }
            // Bewegung (mehr als 1 µm) startet die Ruhezeit neu
            if (Math.Abs(AktPos - QuickLetzte) > 10) { QuickLetzte = AktPos; SchrittMs = 0; }
            if (DM.Kontakt && Math.Abs(AktPos - QuickWert) >= DM.mmToRoh(D.aQuickDeltaPos[(int)D.QuickDeltaPos].mm) && SchrittMs >= D.aQuickDeltaTime[(int)D.QuickDeltaTime].ms)
            {
                Werte.Clear();
                AntastPos = aAntastPos[0] = QuickWert = AktPos;
                BMC.Beep(1, 100, 0);
                Werte.Add(AktPos + D.TasterOffsetPlusDurchmesser(FährtAufwärts, false));
                Ergebnis();
                Ereignisse.Add(AufgabeFertig);
            }
        }

        /// <summary>Dauerlauf: eine Fahrt an das obere oder untere Ende des Messbereichs; DauerlaufAufwärts ist die Richtung der nächsten Fahrt.</summary>
        static void Fahrt()
        {
            int Ziel = DM.mmToRoh(DauerlaufAufwärts ? D.aArticleNo[(int)D.ArticleNo].Messbereich_mm - 10 : 10);
            DauerlaufAufwärts = !DauerlaufAufwärts;
            Fahren(Ziel, D.aGeschw[(int)D.DauerlaufGeschw].Wert);
        }

        /// <summary>Demoablauf: die Zielpunkte (Anteile des Messbereichs) nacheinander anfahren.</summary>
        static void DemoFahrt()
        {
            double[] Punkte = { 0.2, 0.6, 0.4 };
            if (++DemoZielPunktPosIdx >= Punkte.Length) { Beenden(); return; }
            Fahren(DM.mmToRoh(Punkte[DemoZielPunktPosIdx] * D.aArticleNo[(int)D.ArticleNo].Messbereich_mm), D.aProgVerfahrGeschw[(int)D.ProgVerfahrGeschw].Wert);
        }
        //----- Zyklus ENDE -----
    }
}
