/*
 * Tests the value list in D. Values are created with Position and stored through
 * MesswertSpeichernUndSenden, then checked as display strings, TXT lines, zero-point references,
 * derived distance, symmetry and cone values, a saved and reloaded list, pruning of old files and
 * a multi-page PDF read back with PdfPig. The constructor points CommonDataPath at a temp folder,
 * fixes mm, resolution a0001, a point separator and decimal angles, and clears the list and zero
 * points. Dispose clears them again and restores every captured setting, so no values or zero
 * points leak between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>The value list, zero points, calculations, TXT and PDF export (D's static state in a temp folder).</summary>
    [Collection("D")]
    public class MesswertTests : IDisposable
    {
        readonly string Tmp = Path.Combine(Path.GetTempPath(), "817mw" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Initializers run before the constructor body, so these are the settings as they were
        /// before the test.
        /// </summary>
        readonly string AltPath = D.CommonDataPath, AltDecSep = Tools.Cfg.DecSep, AltLogo = D.ProtLogo, AltHeader = D.ProtHeader1;
        readonly D.tEinheit AltEinheit = D.Einheit;
        readonly D.tAuflösung AltAuflösung = D.Auflösung;
        readonly bool AltWinkel = D.WinkelDezimal, AltEinheitSenden = D.EinheitSenden;

        public MesswertTests()
        {
            Directory.CreateDirectory(Tmp);
            D.CommonDataPath = Tmp;
            D.Einheit = D.tEinheit.eMm;
            D.Auflösung = D.tAuflösung.a0001;
            Tools.Cfg.DecSep = ".";
            D.WinkelDezimal = true;
            Reset();
        }

        public void Dispose()
        {
            Reset();
            D.CommonDataPath = AltPath; D.Einheit = AltEinheit; D.Auflösung = AltAuflösung; D.WinkelDezimal = AltWinkel; D.EinheitSenden = AltEinheitSenden;
            Tools.Cfg.DecSep = AltDecSep; D.ProtLogo = AltLogo; D.ProtHeader1 = AltHeader;
            Directory.Delete(Tmp, true);
        }

        static void Reset()
        {
            D.LstMesswerte.Clear();
            // Clears the raw value and reference id of every zero point, then selects zero 0,
            // which the tests treat as the machine zero.
            for (int i = 0; i < D.aNullpunktRoh.Length; i++) D.aNullpunktRoh[i] = D.aNullpunktMwId[i] = 0;
            D.NullpunktWählen(0);
        }

        static Messwert Position(double mm, D.tMesswertTyp Typ = D.tMesswertTyp.mtAntastenOben, double Ext_mm = double.NaN)
        {
            // The value is stamped with the active zero type and image and the next id. A missing
            // Ext becomes int.MaxValue, printed as no second value.
            Messwert mw = new Messwert
            {
                MesswertTyp = Typ, NullpunktTyp = D.NullpunktTyp(), ImageNull = D.ImageNull(), iId = D.NextMesswertId(), iValueZ1 = DM.mmToRoh(mm),
                iValueExt1 = double.IsNaN(Ext_mm) ? int.MaxValue : DM.mmToRoh(Ext_mm), Image1 = D.aMesswertTypImage1[(int)Typ], Comment = ""
            };
            // Asserting here makes a test fail at the very value that was rejected.
            Assert.True(D.MesswertSpeichernUndSenden(mw));
            return mw;
        }

        [Fact]
        public void ValuesOfSeveralTypes_GiveDisplayStringsAndTxtLinesInMmAndInch()
        {
            Position(12.7);
            D.NullpunktLetzterMesswert();                       // W01 at 12.7 mm
            // A 38.1 mm bore with Ext 12.7 mm. Against W01 at 12.7 it shows 38.1 − 12.7 = 25.4 mm.
            Messwert Bohrung = Position(38.1, D.tMesswertTyp.mtBohrungDurchm, 12.7);
            // NullpunktTyp −5 gives an empty zero column, as the expected Distanz and KegelWinkel
            // rows show.
            D.MesswertSpeichernUndSenden(new Messwert { MesswertTyp = D.tMesswertTyp.mtDistanz, NullpunktTyp = -5, iId = D.NextMesswertId(), iValueZ1 = DM.mmToRoh(-2.54), iValueExt1 = int.MaxValue, Comment = "[001/002]" });
            // Angles are stored in hundred-thousandths of a degree: 571059 is 5.71059°, printed as
            // 5.7106°.
            D.MesswertSpeichernUndSenden(new Messwert { MesswertTyp = D.tMesswertTyp.mtKegelWinkel_, NullpunktTyp = -5, iId = D.NextMesswertId(), iValueZ1 = 571059, iValueExt1 = int.MaxValue, Comment = "" });

            Assert.Equal("25.400 mm", Bohrung.sValue1Func(true, D.tSendDest.PDF, true, false));
            Assert.Equal("W01 12.700 mm", Bohrung.sValue1Func(true, D.tSendDest.PDF, false, true));
            Assert.Equal(D.PrintPath + "Bohrung.bmp", Bohrung.Image1);
            List<Messwert> Lst = D.LstMesswerte.ToList();
            // The list is held newest first; sorting puts it in ascending id order for the export.
            Lst.Sort();
            string f = Path.Combine(Tmp, D.FileNamePrj("Results", new DateTime(2026, 12, 13, 17, 30, 5)) + ".txt");
            Assert.EndsWith("817_Results_261213-173005.txt", f);
            D.ExportLstMesswerte(f, Lst, false);
            Assert.Equal(new[]
            {
                "001\tAntastenOben\t12.700 mm\t\t\t",
                "002\tBohrung\t25.400 mm\t12.700 mm\tW01 12.700 mm\t",
                "003\tDistanz\t-2.540 mm\t\t\t[001/002]",
                "004\tKegelWinkel\t5.7106°\t\t\t",
            }, File.ReadAllLines(f));

            // 25.4 mm becomes 1.00000 inch with five decimals, and 5.71059° in degrees, minutes
            // and seconds is 5°42'38".
            D.Einheit = D.tEinheit.eInch;
            D.WinkelDezimal = false;
            D.ExportLstMesswerte(f, Lst.Skip(1).ToList(), false);
            Assert.Equal(new[]
            {
                "002\tBohrung\t1.00000 inch\t0.50000 inch\tW01 0.50000 inch\t",
                "003\tDistanz\t-0.10000 inch\t\t\t[001/002]",
                "004\tKegelWinkel\t5°42'38\"\t\t\t",
            }, File.ReadAllLines(f));

            // the display follows the decimal separator, the radio always sends a point; sending units as set
            Tools.Cfg.DecSep = ",";
            D.EinheitSenden = false;
            bool Blk;
            Assert.Equal("1,00000 inch", Bohrung.sValue1);
            // The radio output uses a point and no unit, because EinheitSenden is off.
            Assert.Equal("1.00000", Bohrung.sValue1Func(false, D.tSendDest.Funk, true, false));
            Assert.Equal("0.50000", Bohrung.sValue2Func(D.tSendDest.Funk, out Blk));
            Assert.False(Blk);
            // The distance has no second value: the empty string comes with Blk set to true.
            Assert.Equal("", Lst[2].sValue2Func(D.tSendDest.PDF, out Blk));
            Assert.True(Blk);
        }

        [Fact]
        public void ZeroPoints_AValueKeepsItsZero_AndTheListSurvivesARestart()
        {
            Messwert a = Position(50);
            // No zero point refers to a yet, so it is not a reference value.
            Assert.False(D.BezugswertInListe(new List<Messwert> { a }));
            Assert.True(D.NullpunktLetzterMesswert());          // machine zero active: W01 is set
            Assert.Equal(1, D.NullpunktTyp());
            Assert.Equal(DM.mmToRoh(50), D.Nullpunkt);
            Assert.True(D.BezugswertInListe(new List<Messwert> { a }));
            Messwert b = Position(62.5);
            // 62.5 − 50 = 12.5 against W01.
            Assert.Equal("12.500 mm", b.sValue1);
            Assert.Equal(D.PrintPath + "NullpunktW01.bmp", b.ImageNull);

            // preset: value b shows 100 from now on; b itself keeps W01
            D.NullpunktSetzen(4, b, DM.mmToRoh(100));
            Messwert c = Position(70);
            Assert.Equal("107.500 mm", c.sValue1);
            Assert.Equal("Pr -37.500 mm", c.sNullwert);
            Assert.Equal("12.500 mm", b.sValue1);
            D.NullpunktWählen(1);
            // Setting W01 at c moves it to 70 mm. b still shows 12.5 because it keeps the zero
            // value it was stored with.
            D.NullpunktSetzen(1, c, 0);
            Assert.Equal("12.500 mm", b.sValue1);

            // restart: values and zero points come back
            D.SaveLstMesswerte(false);
            Reset();
            D.LoadLstMesswerte();
            // The list reloads newest first, with each value's stored zero and the active zero
            // type and value.
            Assert.Equal(new[] { 3, 2, 1 }, D.LstMesswerte.Select(m => m.iId));
            Assert.Equal("12.500 mm", D.LstMesswerte[1].sValue1);
            Assert.Equal(1, D.NullpunktTyp());
            Assert.Equal(DM.mmToRoh(70), D.Nullpunkt);

            // deleting a reference value keeps the zero but not the reference
            Assert.True(D.BezugswertInListe(D.LstMesswerte));
            D.MesswerteLöschen(D.LstMesswerte.ToList());
            Assert.Empty(D.LstMesswerte);
            // Deleting every value restarts the ids at 1.
            Assert.Equal(1, D.NextMesswertId());
            Assert.False(D.BezugswertInListe(new List<Messwert> { Position(1) }));
            // The zero is still at 70 mm, so a new value at 1 mm shows 1 − 70 = −69.
            Assert.Equal("-69.000 mm", D.LstMesswerte[0].sValue1);
        }

        [Fact]
        public void TwoSelectedValues_GiveDistanceSymmetryAndConeValues()
        {
            // Zero 2 is set at 10 mm from a value with id 0, so no value in the list becomes its
            // reference.
            D.NullpunktSetzen(2, new Messwert { iId = 0, iValueZ1 = DM.mmToRoh(10) }, 0);
            Messwert a = Position(20), b = Position(23);
            Messwert Nut = Position(5, D.tMesswertTyp.mtNut, 4);
            D.MesswertSpeichernUndSenden(D.DistanzMesswert(a, b));

            int Idx1, Idx2, W1, W2;
            string s1, s2;
            Assert.True(D.MesswertBerechnungsWerte(new List<Messwert> { b, a }, out Idx1, out Idx2, out s1, out s2, out W1, out W2));
            // The indices point into the list, which is held newest first: the distance at 0, Nut
            // at 1, b at 2, a at 3. Ids come out in ascending order whatever the selection order,
            // and W1 and W2 are raw machine values, not zero-relative.
            Assert.Equal(new object[] { 3, 2, "001", "002", DM.mmToRoh(20), DM.mmToRoh(23) }, new object[] { Idx1, Idx2, s1, s2, W1, W2 });
            // the cone angle as the main window stores it: 3 mm over 30 mm
            Messwert Konus = new Messwert { MesswertTyp = D.tMesswertTyp.mtKegelWinkel_, NullpunktTyp = -5, iValueZ1 = (int)(Math.Atan(DM.RohToUnit(W2 - W1) / 30) * 180 / Math.PI * 100000) };
            Assert.Equal("5.7106°", Konus.sValue1);
            Assert.False(D.MesswertBerechnungsWerte(new List<Messwert> { a }, out Idx1, out Idx2, out s1, out s2, out W1, out W2));
            Assert.False(D.MesswertBerechnungsWerte(new List<Messwert> { a, b, Nut }, out Idx1, out Idx2, out s1, out s2, out W1, out W2));
            // One value, three values, or a pair that includes the stored distance are all
            // refused.
            Assert.False(D.MesswertBerechnungsWerte(new List<Messwert> { a, D.LstMesswerte[0] }, out Idx1, out Idx2, out s1, out s2, out W1, out W2));

            Messwert Distanz = D.LstMesswerte[0];
            Assert.Equal(new[] { "004", "3.000 mm", "", "[001/002]" }, new[] { Distanz.sId, Distanz.sValue1, Distanz.sNullwert, Distanz.Comment });
            Messwert Sym = D.SymmetrieMesswert(Nut, b);
            Assert.Equal(new[] { "005", "4.000 mm", "W02 10.000 mm", "[003/002]" }, new[] { Sym.sId, Sym.sValue1, Sym.sNullwert, Sym.Comment });
        }

        [Fact]
        public void DeleteOldestFiles_KeepsTheNewest500()
        {
            string Dir = Path.Combine(Tmp, "Messdaten");
            Directory.CreateDirectory(Dir);
            DateTime t = new DateTime(2026, 1, 1);
            for (int i = 0; i < 503; i++)
            {
                string f = Path.Combine(Dir, "R" + i + (i % 2 == 0 ? ".pdf" : ".txt"));
                File.WriteAllText(f, "");
                File.SetLastWriteTime(f, t.AddMinutes(i));
            }
            Assert.Equal(503, D.FileCount(Dir));
            // 503 files one minute apart: the three oldest, R0 to R2, go. Of the rest, the odd
            // indices 3 to 501 are the 250 txt files.
            D.DeleteOldestFiles(Dir);
            Assert.Equal(500, D.FileCount(Dir));
            Assert.Equal(250, D.FileCount("*.txt", Dir));
            Assert.False(File.Exists(Path.Combine(Dir, "R2.pdf")));
            Assert.True(File.Exists(Path.Combine(Dir, "R3.txt")));
            // A folder that does not exist counts as 0 files.
            Assert.Equal(0, D.FileCount(Path.Combine(Tmp, "fehlt")));
        }

        [Fact]
        public void PdfOfSeveralPages_HoldsHeaderValuesAndPageNumbers()
        {
            D.ProtHeader1 = "Werkstatt Nord";
            D.ProtLogo = D.PrintPath + "Max.bmp";
            for (int i = 0; i < 40; i++) Position(i + 0.25, D.tMesswertTyp.mtBohrungDurchm, 8);
            List<Messwert> Lst = D.LstMesswerte.ToList();
            Lst.Sort();
            string f = Path.Combine(Tmp, "Results.pdf");

            // as MainWindow.SaveMesswertListeToPDF and PdfDataGrid draw the list
            Pdf Pdf = new Pdf();
            Pdf.LstContents.Add(Pdf.CreateDocument(false, f));
            Pdf.Contents.SaveGraphicsState();
            Pdf.KopfSeite1("Messwerte");
            Pdf.Contents.RestoreGraphicsState();
            // The first page starts at 196 and each row takes 12; a new page starts at 274 once a
            // row would fall below 15. That gives 16 rows on page 1, 22 on page 2 and the last 2
            // on page 3.
            double Zeile = 196;
            foreach (Messwert mw in Lst)
            {
                if (Zeile < 15) { Pdf.LstContents.Add(Pdf.AddPage(false)); Zeile = 274; }
                Pdf.DrawText(13, Zeile + 3, 15, Pdf.FontNormal, System.Drawing.Color.Black, PdfFileWriter.TextJustify.Left, mw.sId);
                Pdf.DrawImagefromUri(30, Zeile, 10, 10, mw.Image1);
                Pdf.DrawImagefromUri(40.5, Zeile, 10, 10, "");
                Pdf.DrawText(80, Zeile + 3, 15, Pdf.FontNormal, System.Drawing.Color.Black, PdfFileWriter.TextJustify.Right, mw.sValue1Func(true, D.tSendDest.PDF, true, false));
                Pdf.DrawLine(10, Zeile + 1, 205, Zeile + 1, 0.2, System.Drawing.Color.Black, null);
                Zeile -= 12;
            }
            // Footers are drawn only after all pages exist, so each one can print its number out
            // of the final total.
            for (int i = 0; i < Pdf.LstContents.Count; i++)
            {
                Pdf.Contents = Pdf.LstContents[i];
                Pdf.RandPlusFussZeile("Messwerte", i + 1);
            }
            Pdf.SaveDocument();

            using (PdfDocument Doc = PdfDocument.Open(f))
            {
                Assert.Equal(3, Doc.NumberOfPages);
                string[] Text = Doc.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToArray();
                Assert.Contains("Werkstatt Nord", Text[0]);
                Assert.Contains("001", Text[0]);
                Assert.Contains("0.250 mm", Text[0]);
                Assert.Contains("39.250 mm", Text[2]);
                for (int i = 0; i < 3; i++) Assert.Contains((i + 1) + "/3", Text[i]);
                // The logo plus one bore image for each of the 16 rows on page 1; the draws with
                // an empty URI add no image.
                Assert.Equal(1 + 16, Doc.GetPage(1).GetImages().Count());
            }
        }
    }
}
