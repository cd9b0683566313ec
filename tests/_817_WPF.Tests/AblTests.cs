/*
 * Drives the measuring sequence Abl cycle by cycle against the simulated column Säule and the
 * device layer DM, then checks the values each task leaves behind. The constructor saves the D
 * settings into Alt, fixes known ones, powers and connects the column and runs a reference drive.
 * Dispose restores Alt by the same indices. Each test builds a workpiece from elements, sets
 * Abl.NextMessaufgabe and calls Abl.Zyklus through Laufen until a condition holds. Raw values
 * count 0.0001 mm, so 10 mm reads 100000, and the Collection attribute keeps these tests from
 * running alongside the other classes that share collection "D".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>Messaufgaben gegen die simulierte Säule; Tastkugel 5 mm, der Taster ist mit 5 mm eingemessen.</summary>
    [Collection("D")]
    public class AblTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so Alt holds the settings as they
        /// were. Dispose casts each entry back by its index with the exact type, so a setting added
        /// here needs the same position and type there.
        /// </summary>
        readonly object[] Alt = { D.TasterDurchmesser, D.Entprellzeit, D.AntastGeschw, D.Abhebung, D.Abheben_mm, D.WerksKorrektur, D.AnwenderKorrektur, D.TempKomp,
            D.DoppeltasterAktiv, D.ArticleNo, D.DauerlaufGeschw, D.LogPath, D.DauerlaufCnt, D.Auflösung, D.Einheit, Tools.Cfg.DecSep, D.Signalton, D.MessZaehler };
        int Fertige = 0;
        /// <summary>
        /// Zähle keeps the handler in a field so Dispose removes the very delegate that was added;
        /// a new lambda written there would not match it.
        /// </summary>
        readonly Action Zähle;

        public AblTests()
        {
            D.TasterDurchmesser = 50000; D.Entprellzeit = D.tEntprellzeit.m05s; D.AntastGeschw = D.tAntastGeschw.a6; D.Abhebung = true;
            D.Abheben_mm = D.tAbheben_mm.a2mm; D.WerksKorrektur = true; D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone; D.TempKomp = D.tTempKomp.tkNone;
            D.DoppeltasterAktiv = false; D.Auflösung = D.tAuflösung.a001; D.Einheit = D.tEinheit.eMm; Tools.Cfg.DecSep = "."; D.Signalton = true;
            Abl.Abort(); Abl.Quick = false; Abl.Dauermessen = false;
            Säule.Einschalten(100);
            DM.LstZKorr[0].Clear(); DM.LstZKorr[1].Clear();
            DM.Open("COM7");
            DM.AddNextAction(DM.tAction.aStartReferenceDrive);
            // Gives the reference drive at most 1000 cycles; if it hasn't finished, the assertion
            // fails the test already at construction.
            for (int i = 0; i < 1000 && !DM.Referenziert; i++) Abl.Zyklus();
            Assert.True(DM.Referenziert);      // Kugelmitte an der Referenzmarke, 20 mm
            Zähle = () => Fertige++;
            Abl.AufgabeFertig += Zähle;
        }

        public void Dispose()
        {
            Abl.AufgabeFertig -= Zähle;
            Abl.Abort();
            DM.Close();
            D.TasterDurchmesser = (int)Alt[0]; D.Entprellzeit = (D.tEntprellzeit)Alt[1]; D.AntastGeschw = (D.tAntastGeschw)Alt[2]; D.Abhebung = (bool)Alt[3];
            D.Abheben_mm = (D.tAbheben_mm)Alt[4]; D.WerksKorrektur = (bool)Alt[5]; D.AnwenderKorrektur = (D.tAnwenderKorrektur)Alt[6]; D.TempKomp = (D.tTempKomp)Alt[7];
            D.DoppeltasterAktiv = (bool)Alt[8]; D.ArticleNo = (D.tArticleNo)Alt[9]; D.DauerlaufGeschw = (D.tGeschw)Alt[10]; D.LogPath = (string)Alt[11];
            D.DauerlaufCnt = (int)Alt[12]; D.Auflösung = (D.tAuflösung)Alt[13]; D.Einheit = (D.tEinheit)Alt[14]; Tools.Cfg.DecSep = (string)Alt[15];
            D.Signalton = (bool)Alt[16]; D.MessZaehler = (int)Alt[17];
        }

        /// <summary>Der Benutzer schiebt das Werkstück hin und her (Sägezahn über X 0), damit der Scheitel durchlaufen wird.</summary>
        static int k;
        /// <summary>
        /// Each call moves X one 0.05 mm step along a sawtooth: k % 120 - 60 runs from -60 to 59,
        /// so X goes from -3.0 to 2.95 mm and jumps back. k is static and keeps counting across
        /// tests.
        /// </summary>
        static void Schieben() { k++; Säule.X_mm = (k % 120 - 60) * 0.05; }

        /// <summary>
        /// Checks Ende before every cycle, pushes the workpiece first when Scheitel is set, and
        /// fails the test if Ende is still false after max cycles.
        /// </summary>
        static void Laufen(int max, Func<bool> Ende, bool Scheitel = false)
        {
            for (int i = 0; i < max && !Ende(); i++) { if (Scheitel) Schieben(); Abl.Zyklus(); }
            Assert.True(Ende());
        }

        static void Messen(Abl.tMessaufgabe m, bool Scheitel = false)
        {
            Abl.NextMessaufgabe = m;
            Laufen(5000, Abl.Ready, Scheitel);
        }

        /// <summary>Der Taster wird von Hand (Werkstück beiseite, Handrad) an eine andere Höhe gebracht.</summary>
        static void Umsetzen(double mm) { Säule.X_mm = 100; Säule.Handrad(mm); Säule.X_mm = 0; }

        [Fact]
        public void Plane_FromAboveAndFromBelow()
        {
            // A plane at 10 mm probed from below and one at 40 mm probed from above; the raw
            // results 100000 and 400000 are those heights in 0.0001 mm.
            Säule.Ebene(10, true);
            Säule.Ebene(40, false);
            Messen(Abl.tMessaufgabe.maAntastenUnten);
            Assert.Equal(D.tMesswertTyp.mtAntastenUnten, Abl.LetzterMesswert.MesswertTyp);
            Assert.Equal(100000, Abl.LetzterMesswert.iValueZ1);
            // AntastPos is the ball centre at contact: the 10 mm surface plus the 2.5 mm radius of
            // the 5 mm ball gives 12.5 mm, and the 2 mm lift set in the constructor leaves the
            // column at 14.5 mm.
            Assert.Equal(125000, Abl.AntastPos);
            Assert.Equal(14.5, Säule.Pos_mm, 6);       // 2 mm abgehoben
            BMC.Init(); BMC.StopTimerRead();
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenOben;
            Laufen(5000, () => !BMC.State_GPIO3_Beeper);     // der Wert ist genommen: der Piepser (aktiv low) tönt
            Laufen(5000, Abl.Ready);
            Abl.Zyklus();
            Assert.Equal(20, Säule.MwRate);            // Leerlauf
            Assert.Equal((int)Alt[17] + 2, D.MessZaehler);
            Assert.Equal(D.tMesswertTyp.mtAntastenOben, Abl.LetzterMesswert.MesswertTyp);
            Assert.Equal(400000, Abl.LetzterMesswert.iValueZ1);
            // A one-sided probe has no second value: iValueExt1 holds int.MaxValue, which
            // RohToUnitString shows as an empty string.
            Assert.Equal(int.MaxValue, Abl.LetzterMesswert.iValueExt1);
            Assert.Equal(2, Fertige);
        }

        [Fact]
        public void FinishedTask_HandsOverItsValue_WithAutoChainAndAutoDistance()
        {
            string Pfad = D.CommonDataPath; List<Messwert> Lst = D.LstMesswerte; bool Kette = D.AutoKette, Distanz = D.AutoDistanz;
            string Tmp = Path.Combine(Path.GetTempPath(), "817Mw" + Guid.NewGuid().ToString("N"));
            try
            {
                D.CommonDataPath = Tmp; D.LstMesswerte = new List<Messwert>(); D.AutoKette = true; D.AutoDistanz = true;
                Action<Messwert, D.tWertAnzeigeOben, D.tWertAnzeigeUnten> Add = (mw, o, u) => D.MesswertSpeichernUndSenden(mw);   // wie AddMesswert
                Säule.Element e = Säule.Ebene(10, true);
                // Surfaces at 10, 11 and 10.5 mm: the first task leaves one entry and each later
                // one three (value, chain, distance), giving 1 + 3 + 3 = 7.
                foreach (double z in new double[] { 10, 11, 10.5 })
                {
                    e.Z = z;
                    Messen(Abl.tMessaufgabe.maAntastenUnten);
                    Abl.MesswerteÜbergeben(Add);
                }
                // neuester zuerst: Distanz zum Bezug (10), Kette zum vorigen (11), der Messwert selbst
                List<Messwert> l = D.LstMesswerte;
                Assert.Equal(7, l.Count);
                Assert.Equal(105000, l[2].iValueZ1);
                Assert.Equal(D.tMesswertTyp.mtAntastenUnten, l[2].MesswertTyp);
                Assert.Equal(D.NullpunktTyp(), l[2].NullpunktTyp);
                // Chain: 10.5 - 11 mm = -0.5 mm, so -5000 raw; distance: 10.5 - 10 mm = 0.5 mm, so
                // 5000 raw. Each comment names both ids.
                Assert.Equal(-5000, l[1].iValueZ1);
                Assert.Equal("[" + l[5].sId + "/" + l[2].sId + "]", l[1].Comment);     // Kette: 11 -> 10,5
                Assert.Equal(5000, l[0].iValueZ1);
                Assert.Equal("[" + l[6].sId + "/" + l[2].sId + "]", l[0].Comment);     // Distanz: 10 -> 10,5
                D.AutoKette = false; D.AutoDistanz = false;
                Messen(Abl.tMessaufgabe.maAntastenUnten);
                Abl.MesswerteÜbergeben(Add);
                // With both auto flags off a finished task adds only its own value: 7 + 1 = 8.
                Assert.Equal(8, l.Count);
            }
            finally
            {
                D.CommonDataPath = Pfad; D.LstMesswerte = Lst; D.AutoKette = Kette; D.AutoDistanz = Distanz;
                if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
            }
        }

        [Fact]
        public void Bore_DiameterAndCentre()
        {
            // A bore with centre 20 mm and diameter 30 mm: its walls at 5 and 35 mm give Ext1
            // 300000 as the diameter and Z1 200000 as the centre.
            Säule.Bohrung(20, 30);
            Messen(Abl.tMessaufgabe.maBohrungDurchm, true);
            Assert.Equal(D.tMesswertTyp.mtBohrungDurchm, Abl.LetzterMesswert.MesswertTyp);
            Assert.Equal(300000, Abl.LetzterMesswert.iValueExt1);
            Assert.Equal(200000, Abl.LetzterMesswert.iValueZ1);
            // the two probed surfaces: their distance is the diameter (PageKalibWh takes it so)
            Assert.Equal(50000, Abl.aAntastPos[0]);
            Assert.Equal(350000, Abl.aAntastPos[1]);
        }

        [Fact]
        public void Shaft_DiameterAndCentre_SecondPressContinues()
        {
            int Warten = 0;
            Action w = () => Warten++;
            Abl.StepWait += w;
            try
            {
                // A shaft with centre 50 mm and diameter 20 mm. Umsetzen(50) moves the ball centre
                // from the 20 mm reference to 70 mm, above the shaft's top at 60 mm.
                Säule.Welle(50, 20);
                Umsetzen(50);
                Abl.NextMessaufgabe = Abl.tMessaufgabe.maWelle;
                Laufen(5000, () => Abl.MessaufgabeStepWait, true);
                Assert.Equal(1, Warten);
                for (int i = 0; i < 200; i++) Abl.Zyklus();
                Assert.True(Abl.MessaufgabeStepWait);      // ohne zweiten Druck geht es nicht weiter
                Assert.False(Abl.Ready());
                Umsetzen(-40);
                Abl.MessaufgabeStepWait = false;            // zweiter Druck auf die Taste (ButtonWelle_Click)
                Laufen(5000, Abl.Ready, true);
                Assert.Equal(D.tMesswertTyp.mtWelle, Abl.LetzterMesswert.MesswertTyp);
                Assert.Equal(200000, Abl.LetzterMesswert.iValueExt1);
                Assert.Equal(500000, Abl.LetzterMesswert.iValueZ1);
            }
            finally { Abl.StepWait -= w; }
        }

        [Fact]
        public void GrooveAndWeb_Width()
        {
            // A groove between 16 and 26 mm: the 10 mm width gives Ext1 100000 and the 21 mm
            // middle gives Z1 210000.
            Säule.Nut(16, 26);
            Messen(Abl.tMessaufgabe.maNut);
            Assert.Equal(D.tMesswertTyp.mtNut, Abl.LetzterMesswert.MesswertTyp);
            Assert.Equal(100000, Abl.LetzterMesswert.iValueExt1);
            Assert.Equal(210000, Abl.LetzterMesswert.iValueZ1);

            Säule.Werkstück.Clear();
            Säule.Steg(40, 46, 10);
            Umsetzen(40);
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maSteg;
            Laufen(5000, () => Abl.MessaufgabeStepWait);
            Umsetzen(-20);
            Abl.MessaufgabeStepWait = false;
            Laufen(5000, Abl.Ready);
            Assert.Equal(D.tMesswertTyp.mtSteg, Abl.LetzterMesswert.MesswertTyp);
            // The web between 40 and 46 mm is 6 mm wide, giving Ext1 60000, and its middle at 43
            // mm gives Z1 430000.
            Assert.Equal(60000, Abl.LetzterMesswert.iValueExt1);
            Assert.Equal(430000, Abl.LetzterMesswert.iValueZ1);
        }

        [Fact]
        public void MinMaxScan_FollowsTheSurface_UntilStopped()
        {
            // ein welliges Werkstück wird unter dem Taster bewegt: die Fläche läuft zwischen 9,95 und 10,05 mm
            Säule.Element e = Säule.Ebene(10, true);
            int Min = int.MaxValue, Max = int.MinValue, n = 0;
            Action z = () =>
            {
                if (!DM.Kontakt) return;
                int v = Abl.AktPos + D.TasterOffsetPlusDurchmesser(false, false);   // wie PageMinMax.NewZVal
                Min = Math.Min(Min, v); Max = Math.Max(Max, v);
            };
            Abl.NeuerZWert += z;
            try
            {
                Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUntenOhneStop;
                for (int i = 0; i < 2000; i++)
                {
                    n = i % 40;
                    // n runs 0 to 39. The first 20 steps give n - 10, from -10 to 9, and the next
                    // 20 give 30 - n, from 10 to -9, each times 0.005 mm. The surface thus moves
                    // between 9.95 and 10.05 mm, which reads 99500 and 100500 raw.
                    e.Z = 10 + (n < 20 ? n - 10 : 30 - n) * 0.005;
                    Abl.Zyklus();
                }
                Assert.False(Abl.Ready());
                Assert.Equal(99500, Min);
                Assert.Equal(100500, Max);
                // This task never ends on its own; Abort ends it and raises no AufgabeFertig.
                Abl.Abort();
                Assert.True(Abl.Ready());
                Assert.Equal(0, Fertige);
            }
            finally { Abl.NeuerZWert -= z; }
        }

        [Fact]
        public void AbortedTask_LeavesNoValue()
        {
            Säule.Bohrung(20, 30);
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maBohrungDurchm;
            // Waits only until the bore task's first contact, then aborts mid-task.
            Laufen(5000, () => Abl.AntastungNr == 1);
            Assert.Equal(100, Säule.MwRate);           // D.MwRateMessen während der Aufgabe
            Abl.Abort();
            double p = Säule.Pos_mm;
            for (int i = 0; i < 300; i++) Abl.Zyklus();
            Assert.True(Abl.Ready());
            Assert.Equal(20, Säule.MwRate);
            Assert.Null(Abl.LetzterMesswert);
            Assert.Equal(0, Fertige);
            Assert.Equal(p, Säule.Pos_mm, 1);      // der Motor steht
        }

        [Fact]
        public void EnduranceRun_OneMoveLogged()
        {
            string Dir = Path.Combine(Path.GetTempPath(), "817Abl" + Guid.NewGuid().ToString("N"));
            D.LogPath = Dir;
            D.ArticleNo = D.tArticleNo.an350;
            D.DauerlaufGeschw = D.tGeschw.a60;
            D.DauerlaufCnt = 0;
            // The handler stops the run after its first completed move, so exactly one line
            // reaches the log.
            Action f = () => { D.DauerlaufCnt++; D.LogDauerlauf(); Abl.Abort(); };    // wie PageServiceDauerlauf bei erreichter Anzahl
            Abl.FahrtFertig += f;
            try
            {
                Abl.DauerlaufAufwärts = true;
                Messen(Abl.tMessaufgabe.maDauerlauf);
                Assert.Equal(340, Säule.Pos_mm, 6);
                // die Fahrt abwärts war schon gestartet (abgebrochen): DauerlaufAufwärts nennt die danach, die Pause merkt sich das Gegenteil
                Assert.True(Abl.DauerlaufAufwärts);
                string[] l = File.ReadAllLines(Path.Combine(Dir, "Dauerlauf.log"));
                Assert.Single(l);
                // The line ends with the tab-separated count 1, a time of 00:00:00 and the height
                // 340.00.
                Assert.EndsWith("\t1\t00:00:00\t340.00", l[0]);
            }
            finally { Abl.FahrtFertig -= f; if (Directory.Exists(Dir)) Directory.Delete(Dir, true); }
        }
    }
}
