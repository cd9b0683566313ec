/*
 * Runs stored measuring programs through ProgAblauf against the simulated column and checks the
 * results. The constructor snapshots the global settings it changes into Alt, points program and
 * result paths at a fresh temp folder, fixes probe, speed and unit settings, clears zero points,
 * powers the simulation, opens the port and cycles Abl.Zyklus until the reference drive finishes.
 * Each test fills Prog.LstProg, saves it under a name, builds ProgAblauf from that name and
 * alternates Abl.Zyklus and Lauf.Tick until zFertig. It then checks the step results,
 * D.LstMesswerte and any result files. Dispose restores every snapshot value by index and deletes
 * the folder; the "D" collection keeps xUnit from running this class in parallel with others that
 * share the same statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>Ein Messprogramm läuft gegen die simulierte Säule (Tastkugel 5 mm, Taster mit 5 mm eingemessen).</summary>
    [Collection("D")]
    public class ProgLaufTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder under the
        /// temp path.
        /// </summary>
        readonly string Tmp = Path.Combine(Path.GetTempPath(), "817ProgLauf_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The order of this snapshot must match the index casts in Dispose; a new setting is
        /// appended here and restored at the same index there, otherwise a cast fails or the wrong
        /// value is written back.
        /// </summary>
        readonly object[] Alt = { D.ProgDataPath, D.ProgResultPath, D.CommonDataPath, D.TasterDurchmesser, D.Entprellzeit, D.AntastGeschw, D.Abhebung, D.Abheben_mm,
            D.ProgVerfahrGeschw, D.ProgVerweilzeit, D.Auflösung, D.Einheit, Tools.Cfg.DecSep, D.DoppeltasterAktiv, D.AnwenderKorrektur, D.TempKomp };

        public ProgLaufTests()
        {
            D.ProgDataPath = Path.Combine(Tmp, "Programme"); D.ProgResultPath = Path.Combine(Tmp, "Ergebnisse"); D.CommonDataPath = Tmp;
            // 50000 raw is the 5 mm probe ball, so 10000 raw units make one millimetre; the later
            // asserts (100000 = 10 mm, 300000 = 30 mm) use the same scale.
            D.TasterDurchmesser = 50000; D.Entprellzeit = D.tEntprellzeit.m05s; D.AntastGeschw = D.tAntastGeschw.a6; D.Abhebung = true; D.Abheben_mm = D.tAbheben_mm.a2mm;
            D.ProgVerfahrGeschw = D.tProgVerfahrGeschw.a6; D.ProgVerweilzeit = D.tProgVerweilzeit.m0s; D.Auflösung = D.tAuflösung.a0001; D.Einheit = D.tEinheit.eMm;
            Tools.Cfg.DecSep = "."; D.DoppeltasterAktiv = false; D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone; D.TempKomp = D.tTempKomp.tkNone;
            // Clears leftover zero points before the simulation starts, so positions are not
            // shifted by an earlier test.
            NullpunkteLöschen();
            Abl.Abort(); Abl.Quick = false; Abl.Dauermessen = false;
            Säule.Einschalten(100);
            // Both Z correction tables are emptied so no correction changes the raw positions the
            // asserts compare.
            DM.LstZKorr[0].Clear(); DM.LstZKorr[1].Clear();
            DM.Open("COM7");
            DM.AddNextAction(DM.tAction.aStartReferenceDrive);
            // Bounded to 1000 cycles; the assert after it reports a reference drive that never
            // ends instead of hanging the test run.
            for (int i = 0; i < 1000 && !DM.Referenziert; i++) Abl.Zyklus();
            Assert.True(DM.Referenziert);      // Kugelmitte an der Referenzmarke, 20 mm
        }

        public void Dispose()
        {
            // Stops any running sequence before the port is closed and the zero points are
            // cleared.
            Abl.Abort();
            DM.Close();
            NullpunkteLöschen();
            D.ProgDataPath = (string)Alt[0]; D.ProgResultPath = (string)Alt[1]; D.CommonDataPath = (string)Alt[2]; D.TasterDurchmesser = (int)Alt[3];
            D.Entprellzeit = (D.tEntprellzeit)Alt[4]; D.AntastGeschw = (D.tAntastGeschw)Alt[5]; D.Abhebung = (bool)Alt[6]; D.Abheben_mm = (D.tAbheben_mm)Alt[7];
            D.ProgVerfahrGeschw = (D.tProgVerfahrGeschw)Alt[8]; D.ProgVerweilzeit = (D.tProgVerweilzeit)Alt[9]; D.Auflösung = (D.tAuflösung)Alt[10];
            D.Einheit = (D.tEinheit)Alt[11]; Tools.Cfg.DecSep = (string)Alt[12]; D.DoppeltasterAktiv = (bool)Alt[13];
            D.AnwenderKorrektur = (D.tAnwenderKorrektur)Alt[14]; D.TempKomp = (D.tTempKomp)Alt[15];
            // Prog.LstProg is static and would otherwise carry this test's steps into the next
            // one.
            Prog.LstProg.Clear();
            if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
        }

        /// <summary>
        /// Clears the measured values and every raw zero point with its value id, then selects zero
        /// point 0; used in both setup and teardown.
        /// </summary>
        static void NullpunkteLöschen()
        {
            D.LstMesswerte.Clear();
            for (int i = 0; i < D.aNullpunktRoh.Length; i++) D.aNullpunktRoh[i] = D.aNullpunktMwId[i] = 0;
            D.NullpunktWählen(0);
        }

        static Prog.sToleranz PlusMinus(double Soll_mm, double Tol_mm)
        {
            // Soll and TolPM are converted from mm to raw; Tol1 and Tol2 get int.MaxValue, which
            // marks an empty field. Example: PlusMinus(30, 0.01) gives the limits 29.990 and
            // 30.010 written in the result file.
            return new Prog.sToleranz { TolArt = D.tTolArt.taPlusMinus, Soll = DM.mmToRoh(Soll_mm), TolPM = DM.mmToRoh(Tol_mm), Tol1 = int.MaxValue, Tol2 = int.MaxValue };
        }

        [Fact]
        public void ProgramRun_WritesTheResultFileWithPassAndFail()
        {
            Säule.Ebene(10, true);      // Auflage bei 10 mm, Decke (Fläche nach unten) bei 40 mm
            Säule.Ebene(40, false);
            Prog.LstProg.Clear();
            Prog.LstProg.AddRange(new object[]
            {
                new Prog.sHeader { SaveInMwList = true, SaveAs = Prog.tSave.sTXTundPDF },
                new Prog.sOhneWert { MesswertTyp = D.tMesswertTyp.mtNullpunktFahrt },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtAntastenOben, Pos = PlusMinus(30, 0.01) },             // 30.000: i.O.
                new Prog.sDelay { MesswertTyp = D.tMesswertTyp.mtDelay, Stop = true, DelaySek = 10 },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtAntastenUnten, Pos = PlusMinus(0.03, 0.01) },          // 0.000: n.i.O.
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtDistanz, Pos = PlusMinus(-30, 0.005), CalcIdx1 = 1, CalcIdx2 = 2 },   // i.O.
            });
            // ProgAblauf loads the program by name from ProgDataPath, so it must be saved first.
            Prog.Save("Lauf");

            ProgAblauf Lauf = new ProgAblauf("Lauf");
            int Stop = 0;
            List<string> Fahrten = new List<string>();
            // Collects only move commands from the port log; the handler is removed in finally so
            // later tests do not feed this list.
            Action<string> Log = s => { if (s.StartsWith("> aFahren")) Fahrten.Add(s); };
            DM.Log += Log;
            try
            {
                // 20000 cycles bound the run; the delay step with Stop = true holds the run in
                // zStop until Quittieren.
                for (int i = 0; i < 20000 && Lauf.Zustand != ProgAblauf.tZustand.zFertig; i++)
                {
                    Abl.Zyklus();
                    Lauf.Tick();
                    // Stop counts ticks spent in zStop and acknowledges on the 50th; since the
                    // state leaves zStop afterwards, Stop ends at exactly 50 only if the run
                    // waited for the acknowledgement and stopped once.
                    if (Lauf.Zustand == ProgAblauf.tZustand.zStop && ++Stop == 50) Lauf.Quittieren();    // wartet, bis OK kommt
                }
            }
            finally { DM.Log -= Log; }
            Assert.Equal(ProgAblauf.tZustand.zFertig, Lauf.Zustand);
            Assert.Equal(50, Stop);
            // vor jeder Antastung mit 60 mm/s (600) um 2 mm vor die Sollfläche: Kugelmitte 35.5 mm unter der Decke, 14.53 mm über
            // der Auflage (die übrigen Fahrten sind das Abheben mit 20 mm/s)
            Assert.Equal(new[] { "> aFahren B8-6A-05-00-58-02", "> aFahren 94-37-02-00-58-02" }, Fahrten.FindAll(f => f.EndsWith("-58-02")));

            // Nullpunktfahrt: W01 auf der Auflage
            Assert.Equal(1, D.NullpunktTyp());
            // 100000 raw = 10 mm, the support plane found by the zero point move.
            Assert.Equal(100000, D.Nullpunkt);
            // Step 1 reads 30 mm against W01, step 2 reads 0 at the support, and the distance is
            // step 2 minus step 1: 0 − 30 = −30 mm.
            Assert.Equal(new[] { 300000, 0, -300000 }, Lauf.LstErgebnis.ConvertAll(e => e.Wert));
            // Step 2 expects 0.03 ± 0.01, that is 0.020 to 0.040, so 0.000 fails; one failed step
            // makes Lauf.Ok false.
            Assert.Equal(new[] { true, false, true }, Lauf.LstErgebnis.ConvertAll(e => e.Ok));
            Assert.False(Lauf.Ok);

            // in der Messwertliste: zwei Positionen gegen W01 und die Distanz
            Assert.Equal(new[] { "-30.000 mm", "0.000 mm", "30.000 mm" }, D.LstMesswerte.ConvertAll(m => m.sValue1));
            // The list holds the newest value first, so index 0 is the distance, whose comment
            // names the two steps it was computed from.
            Assert.Equal("[001/002]", D.LstMesswerte[0].Comment);

            // Ergebnisdateien (TXT und PDF) Lauf_yyMMdd-HHmm..., wie PageProgSelect den Zeitpunkt liest
            string[] Dateien = Directory.GetFiles(D.ProgResultPath, "*.txt");
            Assert.Single(Dateien);
            Assert.True(File.Exists(Path.ChangeExtension(Dateien[0], ".pdf")));
            string Name = Path.GetFileName(Dateien[0]);
            Assert.StartsWith("Lauf_", Name);
            DateTime dt;
            // Substring(5, 11) skips "Lauf_" (5 characters) and takes the 11 characters of
            // "yyMMdd-HHmm".
            Assert.True(DateTime.TryParseExact(Name.Substring(5, 11), "yyMMdd-HHmm", null, System.Globalization.DateTimeStyles.None, out dt));
            string[] Zeilen = File.ReadAllLines(Dateien[0]);
            Assert.Equal(new[] { "001\tAntastenOben\t30.000\t29.990\t30.010\ti.O.", "002\tAntastenUnten\t0.000\t0.020\t0.040\tn.i.O.", "003\tDistanz\t-30.000\t-30.005\t-29.995\ti.O.", "n.i.O." },
                new[] { Zeilen[3], Zeilen[4], Zeilen[5], Zeilen[Zeilen.Length - 1] });
        }

        [Fact]
        public void ProgramRun_DistanceAndSymmetryAcrossAZeroStep_FromTheMachinePositions()
        {
            // Same planes as the first test; the header saves no result file (sNone) and the
            // program has no Stop step, so the loop needs no acknowledgement.
            Säule.Ebene(10, true);
            Säule.Ebene(40, false);
            Prog.LstProg.Clear();
            Prog.LstProg.AddRange(new object[]
            {
                new Prog.sHeader { SaveInMwList = true, SaveAs = Prog.tSave.sNone },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtAntastenUnten, Pos = PlusMinus(10, 0.01) },     // gegen den Maschinennullpunkt
                new Prog.sOhneWert { MesswertTyp = D.tMesswertTyp.mtNullpunkt },                                             // W01 auf die Auflage
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtAntastenOben, Pos = PlusMinus(30, 0.01) },      // 30 gegen W01
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtDistanz, Pos = PlusMinus(30, 0.005), CalcIdx1 = 1, CalcIdx2 = 2 },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtSymmetrie, Pos = PlusMinus(15, 0.005), CalcIdx1 = 1, CalcIdx2 = 2 },
            });
            Prog.Save("Null");

            ProgAblauf Lauf = new ProgAblauf("Null");
            for (int i = 0; i < 20000 && Lauf.Zustand != ProgAblauf.tZustand.zFertig; i++) { Abl.Zyklus(); Lauf.Tick(); }
            Assert.Equal(ProgAblauf.tZustand.zFertig, Lauf.Zustand);
            // Distanz 30 wie in der Messwertliste, die Mitte (25 über dem Maschinennullpunkt) gegen W01
            Assert.Equal(new[] { 100000, 300000, 300000, 150000 }, Lauf.LstErgebnis.ConvertAll(e => e.Wert));
            Assert.True(Lauf.Ok);
            // Newest first again: index 0 is the symmetry step, index 1 the distance.
            Assert.Equal("30.000 mm", D.LstMesswerte[1].sValue1);
        }
    }
}
