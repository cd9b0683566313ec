/*
 * Tests program storage and evaluation: every step kind round-tripped through Prog.Save and
 * Prog.Load, new programs and programs built from measured values, the step-type predicates, the
 * ISO 286 limit library, copying programs to and from a folder, sorting of ProgZeile, and the
 * limits ProgAblauf.Grenzen derives from a tolerance. The constructor points program and result
 * paths into a per-test temp folder; Dispose restores the old paths, clears the static
 * Prog.LstProg and deletes the folder. The "D" collection keeps these tests from running in
 * parallel with other classes that change the same paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class ProgTests : IDisposable
    {
        readonly string Tmp = Path.Combine(Path.GetTempPath(), "817ProgTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so these capture the paths before
        /// they are redirected.
        /// </summary>
        readonly string AltProgDataPath = D.ProgDataPath, AltProgResultPath = D.ProgResultPath;

        public ProgTests()
        {
            D.ProgDataPath = Path.Combine(Tmp, "Programme");
            D.ProgResultPath = Path.Combine(Tmp, "Ergebnisse");
        }

        public void Dispose()
        {
            D.ProgDataPath = AltProgDataPath;
            D.ProgResultPath = AltProgResultPath;
            Prog.LstProg.Clear();
            if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
        }

        /// <summary>
        /// int.MaxValue marks a tolerance field left empty: CreateFromMwList fills unset fields
        /// with it, and Grenzen returns false when it meets it.
        /// </summary>
        const int Leer = int.MaxValue;

        /// <summary>
        /// Builds a tolerance directly in raw units, with no mm conversion.
        /// </summary>
        static Prog.sToleranz Tol(D.tTolArt A, int Soll, int T1, int T2, int PM, string Iso)
        {
            return new Prog.sToleranz { TolArt = A, Soll = Soll, Tol1 = T1, Tol2 = T2, TolPM = PM, ISO = Iso };
        }

        /// <summary>
        /// Returns a new list on each call so a loaded list can be compared by value against it. It
        /// holds each step struct at least once, including ISO fields that are null, empty or
        /// contain ';', '=' and '%'; because the round trip compares with Assert.Equal, each must
        /// load back exactly as written.
        /// </summary>
        static List<object> AlleSchrittArten()
        {
            return new List<object>
            {
                new Prog.sHeader { SaveInMwList = true, SaveAs = Prog.tSave.sTXTundPDF },
                new Prog.sOhneWert { MesswertTyp = D.tMesswertTyp.mtNullpunktFahrt },
                new Prog.sEinMesspunkt { MesswertTyp = D.tMesswertTyp.mtAntastenOben, Pos = Tol(D.tTolArt.taPlusMinus, 123456, 0, 0, 50, null) },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtBohrungUnten, Pos = Tol(D.tTolArt.taAB, -2000, 30, -40, 0, ""), CalcIdx1 = 0, CalcIdx2 = 0 },
                new Prog.sZweiMesspunkte { MesswertTyp = D.tMesswertTyp.mtBohrungDurchm, Pos = Tol(D.tTolArt.taOff, 50000, 1, 2, 3, null), Abstand = Tol(D.tTolArt.taISO, 25000, 0, 0, 0, "H7") },
                new Prog.sZweiMesspunkte { MesswertTyp = D.tMesswertTyp.mtSteg, Pos = Tol(D.tTolArt.taOff, 0, 0, 0, 0, "a;b=%"), Abstand = Tol(D.tTolArt.taISO, 8000, 0, 0, 0, "js6") },
                new Prog.sOhneWert { MesswertTyp = D.tMesswertTyp.mtNullpunkt },
                new Prog.sDelay { MesswertTyp = D.tMesswertTyp.mtDelay, Stop = true, DelaySek = 10 },
                new Prog.sDelay { MesswertTyp = D.tMesswertTyp.mtDelay, Stop = false, DelaySek = 3 },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtDistanz, Pos = Tol(D.tTolArt.taPlusMinus, 10000, 0, 0, 20, null), CalcIdx1 = 1, CalcIdx2 = 3 },
            };
        }

        [Fact]
        public void Program_WithEveryStepKind_IsLoadedBackEqual()
        {
            Prog.Create("Alle Schritte");
            Prog.LstProg.Clear();
            Prog.LstProg.AddRange(AlleSchrittArten());
            Prog.Save("Alle Schritte");
            Assert.True(File.Exists(Path.Combine(D.ProgDataPath, "Alle Schritte" + D.ProgExt)));

            Prog.LstProg.Clear();
            Prog.Load("Alle Schritte");
            // Same steps in the same order, compared field by field through the structs' equality.
            Assert.Equal(AlleSchrittArten(), Prog.LstProg);
            Assert.Equal("Alle Schritte", Prog.ProgName);

            Prog.Delete("Alle Schritte");
            Assert.False(File.Exists(Path.Combine(D.ProgDataPath, "Alle Schritte" + D.ProgExt)));
        }

        [Fact]
        public void NewProgram_HoldsOnlyTheHeader()
        {
            // A leftover step is added first to show Create replaces the list rather than
            // appending to it.
            Prog.LstProg.Add(new Prog.sOhneWert());
            Prog.Create("Neu");
            Assert.Equal(new List<object> { new Prog.sHeader { SaveInMwList = false, SaveAs = Prog.tSave.sNone } }, Prog.LstProg);
        }

        [Fact]
        public void ProgramFromMeasuredValues_HasOneStepPerValueInMeasuringOrder()
        {
            // Ids are out of order on purpose. The expected program follows iId order and has no
            // step for the mtMax value (iId 2). Positions are taken relative to their zero point:
            // 1000 − 500 = 500 and 40000 − 500 = 39500. The distance, with zero point type −5,
            // keeps 39000. Its comment "[001/003]" becomes CalcIdx 1 and 2, because with value 2
            // dropped, values 1 and 3 are steps 1 and 2.
            List<Messwert> Sel = new List<Messwert>
            {
                new Messwert { iId = 3, MesswertTyp = D.tMesswertTyp.mtBohrungDurchm, iValueZ1 = 40000, iValueExt1 = 12000, NullpunktTyp = 1, iNullpunktRoh = 500 },
                new Messwert { iId = 1, MesswertTyp = D.tMesswertTyp.mtAntastenUnten, iValueZ1 = 1000, iValueExt1 = int.MaxValue, NullpunktTyp = 1, iNullpunktRoh = 500 },
                new Messwert { iId = 2, MesswertTyp = D.tMesswertTyp.mtMax, iValueZ1 = 5, iValueExt1 = int.MaxValue, NullpunktTyp = -5 },
                new Messwert { iId = 4, MesswertTyp = D.tMesswertTyp.mtDistanz, iValueZ1 = 39000, iValueExt1 = int.MaxValue, NullpunktTyp = -5, Comment = "[001/003]" },
            };
            Prog.CreateFromMwList(Sel);

            // Positionen gegen ihren Nullpunkt (500), die Distanz bezieht sich auf die Schritte 1 und 2
            Assert.Equal(new List<object>
            {
                new Prog.sHeader { SaveInMwList = false, SaveAs = Prog.tSave.sNone },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtAntastenUnten, Pos = Tol(D.tTolArt.taOff, 500, Leer, Leer, Leer, null) },
                new Prog.sZweiMesspunkte { MesswertTyp = D.tMesswertTyp.mtBohrungDurchm, Pos = Tol(D.tTolArt.taOff, 39500, Leer, Leer, Leer, null), Abstand = Tol(D.tTolArt.taOff, 12000, Leer, Leer, Leer, "") },
                new Prog.sEinMesspunktNeu { MesswertTyp = D.tMesswertTyp.mtDistanz, Pos = Tol(D.tTolArt.taOff, 39000, Leer, Leer, Leer, null), CalcIdx1 = 1, CalcIdx2 = 2 },
            }, Prog.LstProg);
        }

        [Fact]
        public void StepNumbers_CountMeasuredAndCalculatedSteps_CalculationsUseOnlyPositions()
        {
            // MesswertTypForCalc says whether a type can be used as an input to a calculation,
            // MesswertTypForIdx whether it gets a step number, and MesswertTypIsCalc whether it is
            // itself a calculation; each assert checks one case.
            Assert.True(Prog.MesswertTypForCalc(D.tMesswertTyp.mtWelle));
            Assert.False(Prog.MesswertTypForCalc(D.tMesswertTyp.mtDistanz));
            Assert.True(Prog.MesswertTypForIdx(D.tMesswertTyp.mtSymmetrie));
            Assert.False(Prog.MesswertTypForIdx(D.tMesswertTyp.mtDelay));
            Assert.False(Prog.MesswertTypForIdx(D.tMesswertTyp.mtNullpunktFahrt));
            Assert.True(Prog.MesswertTypIsCalc(D.tMesswertTyp.mtDistanz));
            Assert.False(Prog.MesswertTypIsCalc(D.tMesswertTyp.mtBohrungMitte));
        }

        /// <summary>
        /// For H7 the hole lies from 0 to +IT7 and for h7 the shaft from 0 to −IT7, so each row
        /// gives IT7 for that size range, in mm.
        /// </summary>
        [Theory]
        [InlineData(10, 0.015, 0, 0, -0.015)]      // über 6 bis 10: IT7 = 15 µm
        [InlineData(50, 0.025, 0, 0, -0.025)]      // über 30 bis 50: IT7 = 25 µm
        [InlineData(100, 0.035, 0, 0, -0.035)]     // über 80 bis 120: IT7 = 35 µm
        [InlineData(1000, 0.09, 0, 0, -0.09)]      // über 800 bis 1000: IT7 = 90 µm
        public void Iso286_H7AndH7_GiveTheGradeAboveAndBelowZero(double Nenn, double HMax, double HMin, double hMax, double hMin)
        {
            double Max, Min;
            // A return value of 1 means success; Max and Min are the upper and lower deviations in
            // mm.
            Assert.Equal(1, ISO286LibCSharp.Iso286Lib.Iso286Bohrung(Nenn, "H7", out Max, out Min));
            Assert.Equal(HMax, Max); Assert.Equal(HMin, Min);
            Assert.Equal(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(Nenn, "h7", out Max, out Min));
            Assert.Equal(hMax, Max); Assert.Equal(hMin, Min);
        }

        [Fact]
        public void Iso286_FundamentalDeviationsAndDeltaRule()
        {
            double Max, Min;
            // g6 bei 20 mm: es = -7, ei = -20
            Assert.Equal(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(20, "g6", out Max, out Min));
            Assert.Equal(-0.007, Max); Assert.Equal(-0.020, Min);
            // K7 bei 30 mm: ES = -2 + Δ(8) = +6, EI = -15; N7: -7/-28; P7: -14/-35
            ISO286LibCSharp.Iso286Lib.Iso286Bohrung(30, "K7", out Max, out Min);
            Assert.Equal(0.006, Max); Assert.Equal(-0.015, Min);
            ISO286LibCSharp.Iso286Lib.Iso286Bohrung(30, "N7", out Max, out Min);
            Assert.Equal(-0.007, Max); Assert.Equal(-0.028, Min);
            ISO286LibCSharp.Iso286Lib.Iso286Bohrung(30, "P7", out Max, out Min);
            Assert.Equal(-0.014, Max); Assert.Equal(-0.035, Min);
            // P8 (über IT7) ohne Δ: ES = -22
            ISO286LibCSharp.Iso286Lib.Iso286Bohrung(30, "P8", out Max, out Min);
            // P8 at 30 mm: ES −22 µm and IT8 = 33 µm give EI = −22 − 33 = −55 µm.
            Assert.Equal(-0.022, Max); Assert.Equal(-0.055, Min);
            // js7 bei 80 mm: IT7 = 30 → ±15; JS9 bei 40 mm: IT9 = 62 → ±31; js7 bei 30: IT7 = 21 → ±10
            ISO286LibCSharp.Iso286Lib.Iso286Welle(30, "js7", out Max, out Min);
            // IT7 = 21 µm at 30 mm, so js7 gives ±10 µm.
            Assert.Equal(0.010, Max); Assert.Equal(-0.010, Min);
            // F7 bei 10 mm: EI = +13, ES = +28; IT14 bei 10 mm: 360 µm
            ISO286LibCSharp.Iso286Lib.Iso286Bohrung(10, "F7", out Max, out Min);
            Assert.Equal(0.028, Max); Assert.Equal(0.013, Min);
            ISO286LibCSharp.Iso286Lib.Iso286Welle(10, "h14", out Max, out Min);
            // h14 has upper deviation 0, so only the lower one, −IT14, is checked.
            Assert.Equal(-0.36, Min);
        }

        [Fact]
        public void Iso286_UnknownFitOrSize_IsRefused()
        {
            double Max, Min;
            // Refused: an unknown letter, a grade beyond the table, a lower-case shaft letter
            // passed to the hole function, an empty fit, and sizes outside the covered range (4000
            // and 0 mm).
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Bohrung(10, "I7", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Bohrung(10, "H19", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Bohrung(10, "h7", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(10, "", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(4000, "h7", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(0, "h7", out Max, out Min));
            // a gibt es nur bis 500 mm, t erst über 24 mm
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(600, "a11", out Max, out Min));
            Assert.NotEqual(1, ISO286LibCSharp.Iso286Lib.Iso286Welle(20, "t6", out Max, out Min));
        }

        [Fact]
        public void UsbExportThenImport_CopiesThePrograms()
        {
            // An ordinary folder under Tmp acts as the stick.
            string Stick = Path.Combine(Tmp, "Stick");
            Directory.CreateDirectory(Stick);
            Prog.Create("P1"); Prog.Save("P1");
            Prog.LstProg.Clear(); Prog.LstProg.AddRange(AlleSchrittArten()); Prog.Save("P2");
            // notiz.txt does not match *.PRG, so it must not be counted or copied.
            File.WriteAllText(Path.Combine(D.ProgDataPath, "notiz.txt"), "");

            Assert.Equal(2, D.CopyFiles("*.PRG", D.ProgDataPath, Stick));
            Assert.Equal(2, Directory.GetFiles(Stick).Length);

            // Programme2 is not created here, so the count of 2 also shows the copy succeeds into
            // a missing folder.
            D.ProgDataPath = Path.Combine(Tmp, "Programme2");
            Assert.Equal(2, D.CopyFiles("*.PRG", Stick, D.ProgDataPath));
            Prog.Load("P2");
            // P2 holds every step kind, so loading it from the copied file checks that the copy is
            // complete.
            Assert.Equal(AlleSchrittArten(), Prog.LstProg);
        }

        [Fact]
        public void ProgZeile_SortsResultsNewestFirstAndProgramsByName()
        {
            List<ProgZeile> Lst = new List<ProgZeile>
            {
                new ProgZeile { FileName = "b.PRG" },
                new ProgZeile { FileName = "x_ohne.txt", DT = D.DtUndef },
                new ProgZeile { FileName = "A_240101-1200.txt", DT = new DateTime(2024, 1, 1, 12, 0, 0), FNameHasDT = true },
                new ProgZeile { FileName = "a.PRG" },
                new ProgZeile { FileName = "A_240301-0800.txt", DT = new DateTime(2024, 3, 1, 8, 0, 0), FNameHasDT = true },
            };
            Lst.Sort();
            // Results with a time in the name come first, newest first; then programs by name; a
            // result without a time comes last.
            Assert.Equal(new[] { "A_240301-0800.txt", "A_240101-1200.txt", "a.PRG", "b.PRG", "x_ohne.txt" }, Lst.ConvertAll(z => z.FileName));
            // ProgName is the file name without its extension.
            Assert.Equal("A_240301-0800", Lst[0].ProgName);
        }

        [Fact]
        public void Tolerance_PlusMinusLimitsAndFit()
        {
            int Min, Max;
            // TolPM −20 still gives 980 to 1020, so the sign of the ± value is ignored.
            Assert.True(ProgAblauf.Grenzen(Tol(D.tTolArt.taPlusMinus, 1000, 0, 0, -20, null), D.tMesswertTyp.mtAntastenOben, out Min, out Max));
            Assert.Equal(980, Min); Assert.Equal(1020, Max);
            // taAB takes Tol1 = +30 and Tol2 = −10 as deviations: 1000 − 10 = 990 and 1000 + 30 =
            // 1030.
            Assert.True(ProgAblauf.Grenzen(Tol(D.tTolArt.taAB, 1000, 30, -10, 0, null), D.tMesswertTyp.mtAntastenOben, out Min, out Max));
            Assert.Equal(990, Min); Assert.Equal(1030, Max);
            // taOff checks nothing, whatever the other fields hold.
            Assert.False(ProgAblauf.Grenzen(Tol(D.tTolArt.taOff, 1000, 30, -10, 5, null), D.tMesswertTyp.mtAntastenOben, out Min, out Max));
            // ISO: Bohrung/Nut als Bohrung (Großbuchstaben), Welle/Steg als Welle; 25 mm, IT7 = 21 µm
            Assert.True(ProgAblauf.Grenzen(Tol(D.tTolArt.taISO, 250000, 0, 0, 0, "h7"), D.tMesswertTyp.mtWelle, out Min, out Max));
            // 250000 raw = 25 mm; IT7 = 21 µm = 210 raw, so h7 on a shaft gives 249790 to 250000.
            Assert.Equal(249790, Min); Assert.Equal(250000, Max);
            Assert.True(ProgAblauf.Grenzen(Tol(D.tTolArt.taISO, 250000, 0, 0, 0, "h7"), D.tMesswertTyp.mtBohrungDurchm, out Min, out Max));
            // The same "h7" text on a bore measurement gives 250000 to 250210, the hole position.
            Assert.Equal(250000, Min); Assert.Equal(250210, Max);
            Assert.False(ProgAblauf.Grenzen(Tol(D.tTolArt.taISO, 250000, 0, 0, 0, "i7"), D.tMesswertTyp.mtWelle, out Min, out Max));
            // leere Felder (nicht eingegeben) prüfen nicht
            Assert.False(ProgAblauf.Grenzen(Tol(D.tTolArt.taPlusMinus, 1000, 0, 0, Leer, null), D.tMesswertTyp.mtAntastenOben, out Min, out Max));
            Assert.False(ProgAblauf.Grenzen(Tol(D.tTolArt.taAB, Leer, 30, -10, 0, null), D.tMesswertTyp.mtAntastenOben, out Min, out Max));
        }
    }
}
