/*
 * Checks the correction and calibration tables, the probe calibration and the repeatability report
 * against the static state of D and DM, with every table file path pointed into a per-test temp
 * folder. The table tests work on the lists directly: fill DM's lists, save through F, clear, load
 * back and compare, or export a text file and compare its lines. The tests in the simulated-column
 * block drive complete measuring cycles. Verbinden powers the column, opens DM and references it.
 * Messen runs Abl.Zyklus until a measuring task is ready. Trennen restores every setting captured
 * in Alt, and each such test calls it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>
    /// Korrektur- und Kalibriertabellen, Tasterkalibrierung, Wiederholmessung. D's Pfade zeigen
    /// während eines Tests in einen eigenen Ordner.
    /// </summary>
    [Collection("D")]
    public class KorrTests : IDisposable
    {
        readonly string Dir = Path.Combine(Path.GetTempPath(), "817korr_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor body overwrites them; Dispose restores them by the same
        /// index order.
        /// </summary>
        readonly string[] PfadeMem = { D.CommonDataPath, D.ZKorrFactBinFileName, D.ZKorrCustBinFileName, D.XKorrFactBinFileName, D.XKorrCustBinFileName, D.KalibBinFileName };

        public KorrTests()
        {
            Directory.CreateDirectory(Dir);
            D.CommonDataPath = Dir;
            D.ZKorrFactBinFileName = Path.Combine(Dir, "ZKorrFact.bin");
            D.ZKorrCustBinFileName = Path.Combine(Dir, "ZKorrCust.bin");
            D.XKorrFactBinFileName = Path.Combine(Dir, "XKorrFact.bin");
            D.XKorrCustBinFileName = Path.Combine(Dir, "XKorrCust.bin");
            D.KalibBinFileName = Path.Combine(Dir, "Kalib.bin");
        }

        public void Dispose()
        {
            D.CommonDataPath = PfadeMem[0];
            D.ZKorrFactBinFileName = PfadeMem[1];
            D.ZKorrCustBinFileName = PfadeMem[2];
            D.XKorrFactBinFileName = PfadeMem[3];
            D.XKorrCustBinFileName = PfadeMem[4];
            D.KalibBinFileName = PfadeMem[5];
            // The lists are replaced rather than restored, so each test leaves DM with empty Z, X
            // and calibration tables and an empty repeatability list.
            for (int i = 0; i < 2; i++) { DM.LstZKorr[i] = new List<XKorrZeile>(); DM.LstXKorrektur[i] = new List<XKorrZeile>(); }
            DM.LstKalib = new List<XKorrZeile>();
            D.LstKalibWh.Clear();
            Directory.Delete(Dir, true);
        }

        static List<XKorrZeile> Tabelle(int Start)
        {
            // Seven points 50000 raw apart from Start, with deviations of alternating sign: i=0
            // gives −90, i=1 gives −(37−90)=53, i=2 gives −16. A final row of Int32.MinValue and
            // Int32.MaxValue makes the round trip carry extreme values too. A different Start per
            // table makes a file loaded into the wrong list show as a mismatch.
            return Enumerable.Range(0, 7).Select(i => new XKorrZeile { iMaschinenPosRoh = Start + i * 50000, iAbweichungRoh = (i * 37 - 90) * (i % 2 == 0 ? 1 : -1) })
                .Concat(new[] { new XKorrZeile { iMaschinenPosRoh = Int32.MinValue, iAbweichungRoh = Int32.MaxValue } }).ToList();
        }

        static void Gleich(List<XKorrZeile> Soll, List<XKorrZeile> Ist)
        {
            // Compares position and deviation pairs in order; other members of XKorrZeile are not
            // compared.
            Assert.Equal(Soll.Select(o => Tuple.Create(o.iMaschinenPosRoh, o.iAbweichungRoh)), Ist.Select(o => Tuple.Create(o.iMaschinenPosRoh, o.iAbweichungRoh)));
        }

        [Fact]
        public void EveryTableSavedAndLoadedBackIsEqual_AMissingFileGivesAnEmptyTable()
        {
            List<XKorrZeile>[] Soll = { Tabelle(1), Tabelle(2), Tabelle(3), Tabelle(4), Tabelle(5) };
            // Clearing the DM lists below must leave Soll intact, which the comparisons after
            // loading rely on.
            DM.LstZKorr[0] = KorrAufnahme.Kopie(Soll[0]);
            DM.LstZKorr[1] = KorrAufnahme.Kopie(Soll[1]);
            DM.LstXKorrektur[0] = KorrAufnahme.Kopie(Soll[2]);
            DM.LstXKorrektur[1] = KorrAufnahme.Kopie(Soll[3]);
            DM.LstKalib = KorrAufnahme.Kopie(Soll[4]);
            F.SaveLstZKorrBinData_(0, D.ZKorrFactBinFileName);
            F.SaveLstZKorrBinData_(1, D.ZKorrCustBinFileName);
            F.SaveLstXKorrBinData(0, D.XKorrFactBinFileName);
            F.SaveLstXKorrBinData(1, D.XKorrCustBinFileName);
            F.SaveLstKalibBinData(D.KalibBinFileName);
            // Cleared so that whatever is compared afterwards can only have come from the files.
            for (int i = 0; i < 2; i++) { DM.LstZKorr[i].Clear(); DM.LstXKorrektur[i].Clear(); }
            DM.LstKalib.Clear();

            F.LoadLstZKorrBinData(0, D.ZKorrFactBinFileName);
            F.LoadLstZKorrBinData(1, D.ZKorrCustBinFileName);
            F.LoadLstXKorrBinData(0, D.XKorrFactBinFileName);
            F.LoadLstXKorrBinData(1, D.XKorrCustBinFileName);
            F.LoadLstKalibBinData(D.KalibBinFileName);
            Gleich(Soll[0], DM.LstZKorr[0]);
            Gleich(Soll[1], DM.LstZKorr[1]);
            Gleich(Soll[2], DM.LstXKorrektur[0]);
            Gleich(Soll[3], DM.LstXKorrektur[1]);
            Gleich(Soll[4], DM.LstKalib);

            // PageMenüService lädt die Kalibriertabelle immer neu: ohne Datei ist sie leer
            File.Delete(D.KalibBinFileName);
            F.LoadLstKalibBinData(D.KalibBinFileName);
            Assert.Empty(DM.LstKalib);
        }

        [Fact]
        public void XTableTextExport_HasHeaderAndOneLinePerPointInMm()
        {
            // Serial number and date are global, so they are captured here and restored in
            // finally.
            uint Sn = D.SerialNo; string Dat = D.sDateKorr;
            try
            {
                D.SerialNo = 1234; D.sDateKorr = "01.02.2026";
                // Raw 1000000 is 100 mm and deviation 25 is 0.0025 mm. Int32.MaxValue as a
                // deviation prints as an empty field, as the last expected line shows.
                DM.LstXKorrektur[1] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 0, iAbweichungRoh = 0 }, new XKorrZeile { iMaschinenPosRoh = 1000000, iAbweichungRoh = 25 },
                    new XKorrZeile { iMaschinenPosRoh = 2500000, iAbweichungRoh = -130 }, new XKorrZeile { iMaschinenPosRoh = 3000000, iAbweichungRoh = Int32.MaxValue } };
                // Table 1 is exported as XKorrCust.txt into CommonDataPath, with a customer
                // heading and the serial number padded to eight digits.
                F.ExportXKorrTxtFile(1);
                Assert.Equal(new[] { "Perpendicularity correction (customer)", "Serial number:\t00001234", "Position [mm]\tDeviation [mm]",
                    "0.0000\t0.0000", "100.0000\t0.0025", "250.0000\t-0.0130", "300.0000\t" }, File.ReadAllLines(Path.Combine(Dir, "XKorrCust.txt")));
            }
            finally { D.SerialNo = Sn; D.sDateKorr = Dat; }
        }

        [Fact]
        public void RepeatabilityRun_WritesItsReportFile()
        {
            byte Norm = D.KalibDAkkS; uint Sn = D.SerialNo;
            try
            {
                // KalibDAkkS 0 selects the "Factory-standard" line of the report header.
                D.KalibDAkkS = 0; D.SerialNo = 817;
                // die Zeilen, wie PageKalibWh.RefreshKalibStep sie anlegt: neueste oben, Einzelwerte über KalibValIdx
                for (tKalibTyp Typ = tKalibTyp.ksAntastVonOben; Typ <= tKalibTyp.ksBohrungOben; Typ++)
                    for (int i = 0; i < D.KalibMwCnt; i++)
                    {
                        // For step t and index i: 1000000·(t+1) plus 7i mod 5. The first step gets
                        // offsets 0, 2, 4, 1, 3, printing 100.0000 to 100.0004 with a range of
                        // 0.0004 mm.
                        int Roh = 1000000 * ((int)Typ + 1) + (i * 7) % 5;
                        // Index 0 inserts a new row at the top. Later indices overwrite that row's
                        // index and single value, so each step ends as one row fed its five values
                        // in turn.
                        if (i == 0) D.LstKalibWh.Insert(0, new KalWert { KalibTyp = Typ, KalibValIdx = 0, KalibEinzelMessValsRoh = Roh });
                        else { D.LstKalibWh[0].KalibValIdx = i; D.LstKalibWh[0].KalibEinzelMessValsRoh = Roh; }
                    }
                // GetUninitializedObject creates the page without running any of its constructors,
                // so only the export method is exercised.
                PageKalibWh Seite = (PageKalibWh)FormatterServices.GetUninitializedObject(typeof(PageKalibWh));
                Seite.ExportKalibTxtFile();
                string[] z = File.ReadAllLines(Path.Combine(Dir, D.KalibWhFileName + ".txt"));
                // 5 header lines plus 4 lines for each of the four steps (blank, title, column
                // header, values). The fourth step's title therefore sits at 5 + 3·4 + 1 = 18 and
                // its values at 20.
                Assert.Equal(5 + 4 * 4, z.Length);
                Assert.Equal(new[] { "Calibration Range", "Factory-standard", "Serial number:\t00000817", "Article number:\t" + D.aArticleNo[(int)D.ArticleNo].uiNumber.ToString("0000000") }, z.Take(4));
                Assert.StartsWith("Date:\t", z[4]);
                // die Schritte in der Reihenfolge der Messung, je Schritt die Einzelwerte und ihre Spanne
                Assert.Equal(new[] { "", "Repeatability plane, probing from above", "Values [mm] (5)\tRange [mm]", "100.0000\t100.0002\t100.0004\t100.0001\t100.0003\t0.0004" }, z.Skip(5).Take(4));
                Assert.Equal("Repeatability bore, top apex", z[18]);
                Assert.Equal("400.0000\t400.0002\t400.0004\t400.0001\t400.0003\t0.0004", z[20]);
                // Durchmesserschritt: Sollwert, Istwert, Abweichung
                KalWert Bohrung = new KalWert { KalibTyp = tKalibTyp.ksBohrung, iValue1 = 300000, iValue2 = 299990 };
                // Target 300000 and actual 299990 give a deviation of −10 raw, printed as −0.0010.
                Assert.Equal("30.0000\t29.9990\t-0.0010", Bohrung.sExportErg);
            }
            finally { D.KalibDAkkS = Norm; D.SerialNo = Sn; }
        }

        //----- simulierte Säule ANFANG -----
        readonly object[] Alt = { D.TasterDurchmesser, D.TasterDurchmesserUnten, D.TasterOffset[0], D.TasterOffset[1], D.DoppeltasterAktiv, D.DoppeltasterOben,
            D.KalibDurchmBohrung, D.Entprellzeit, D.AntastGeschw, D.Abhebung, D.Abheben_mm, D.WerksKorrektur, D.AnwenderKorrektur, D.TempKomp };

        void Verbinden()
        {
            // Raw 50000 is the 5 mm ball that Trennen also puts back into the column. The factory
            // correction is the only correction left on.
            D.TasterDurchmesser = 50000; D.TasterOffset[0] = 0; D.DoppeltasterAktiv = false; D.DoppeltasterOben = true;
            D.Entprellzeit = D.tEntprellzeit.m05s; D.AntastGeschw = D.tAntastGeschw.a6; D.Abhebung = true; D.Abheben_mm = D.tAbheben_mm.a2mm;
            D.WerksKorrektur = true; D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone; D.TempKomp = D.tTempKomp.tkNone;
            // Any running sequence is aborted first, so cycles left over from an earlier test do
            // not carry into this one.
            Abl.Abort(); Abl.Quick = false; Abl.Dauermessen = false;
            Säule.Einschalten(100);
            DM.Open("COM7");
            DM.AddNextAction(DM.tAction.aStartReferenceDrive);
            // The reference drive is queued and then advanced one cycle at a time, up to 1000
            // cycles.
            for (int i = 0; i < 1000 && !DM.Referenziert; i++) Abl.Zyklus();
            Assert.True(DM.Referenziert);      // Kugelmitte an der Referenzmarke, 20 mm
        }

        void Trennen()
        {
            // Aborts and closes before restoring, so no cycle runs with half-restored settings.
            Abl.Abort();
            DM.Close();
            Säule.KugelDurchm_mm = 5;
            D.TasterDurchmesser = (int)Alt[0]; D.TasterDurchmesserUnten = (int)Alt[1]; D.TasterOffset[0] = (int)Alt[2]; D.TasterOffset[1] = (int)Alt[3];
            D.DoppeltasterAktiv = (bool)Alt[4]; D.DoppeltasterOben = (bool)Alt[5]; D.KalibDurchmBohrung = (int)Alt[6]; D.Entprellzeit = (D.tEntprellzeit)Alt[7];
            D.AntastGeschw = (D.tAntastGeschw)Alt[8]; D.Abhebung = (bool)Alt[9]; D.Abheben_mm = (D.tAbheben_mm)Alt[10]; D.WerksKorrektur = (bool)Alt[11];
            D.AnwenderKorrektur = (D.tAnwenderKorrektur)Alt[12]; D.TempKomp = (D.tTempKomp)Alt[13];
        }

        /// <summary>Eine Messaufgabe bis zum Ende; bei Scheiteln schiebt der Benutzer das Werkstück hin und her (Sägezahn über X 0).</summary>
        static void Messen(Abl.tMessaufgabe m, bool Scheitel = false)
        {
            // Up to 5000 cycles. With Scheitel, X sweeps from −3 mm to +2.95 mm in 0.05 mm steps
            // every 120 cycles. X is set back to 0 afterwards, so the next task starts centred.
            Abl.NextMessaufgabe = m;
            for (int i = 0; i < 5000 && !Abl.Ready(); i++) { if (Scheitel) Säule.X_mm = (i % 120 - 60) * 0.05; Abl.Zyklus(); }
            Assert.True(Abl.Ready());
            Säule.X_mm = 0;
        }

        [Fact]
        public void RecordedZTable_GivesTheScaleErrorsOfTheSimulatedColumn()
        {
            try
            {
                Verbinden();
                // aufgenommen wird ohne die Werkskorrektur (PageZKorrektur.Init); Fuß des Endmaßes bei 10 mm (Kugelmitte 12,5 mm)
                D.WerksKorrektur = false;
                // A scale error of amplitude 0.003 mm as a sine of the height above the first ball
                // centre, zero at 12.5 mm.
                Func<double, double> Fehler = z => 0.003 * Math.Sin((z - 12.5) / 70);
                Säule.Skalenfehler = Fehler;
                KorrAufnahme A = new KorrAufnahme(DM.LstZKorr[0], true) { SchrittRoh = DM.mmToRoh(50) };
                List<XKorrZeile> Soll = new List<XKorrZeile>();
                for (int i = 0; i <= 4; i++)
                {
                    // das nächste Endmaß (50 mm höher) unter den angehobenen Taster
                    Säule.Handrad(55);
                    Säule.Werkstück.Clear();
                    // The gauge block top lies at 10 + 50i, so the 5 mm ball's centre touches it
                    // at 12.5 + 50i.
                    Säule.Ebene(10 + 50 * i, true);
                    Messen(Abl.tMessaufgabe.maAntastenUnten);
                    Assert.True(A.NeuMesswert(Abl.AntastPos));
                    double z = 12.5 + 50 * i;
                    // The column reads true height plus error, stored as raw. At i=0, z=12.5 and
                    // the error is 0, giving position 125000 and deviation 0.
                    Soll.Add(new XKorrZeile { iMaschinenPosRoh = (int)Math.Round((z + Fehler(z)) * 10000), iAbweichungRoh = (int)Math.Round(Fehler(z) * 10000) });
                }
                Gleich(Soll, DM.LstZKorr[0]);
                // mit der Tabelle zeigt die Säule die wahre Höhe
                D.WerksKorrektur = true;
                // Correcting the raw reading of the last row gives back 2125000, the true 212.5
                // mm.
                Assert.Equal(2125000, DM.Korrigiert(Soll[4].iMaschinenPosRoh));
                // ein Punkt mehr als 1 mm neben dem Sollwert (falsches Endmaß) wird nicht übernommen
                Assert.False(A.NeuMesswert(Abl.AntastPos + DM.mmToRoh(51.5)));
                Assert.True(A.AbwZuGross);
                // The rejected point was not added, so the table still has its five rows.
                Assert.Equal(5, DM.LstZKorr[0].Count);
            }
            finally { Trennen(); }
        }

        [Fact]
        public void ProbeCalibration_GivesTheSimulatedBall_ForTheSingleAndTheDoubleProbe()
        {
            try
            {
                Verbinden();
                // länger als ein Hin und Her des Werkstücks: jeder Scheitel wird durchlaufen
                D.Entprellzeit = D.tEntprellzeit.m25s;
                // Raw 300000 is the 30 mm bore of the standard, which the calibration and the
                // final diameter check both use.
                D.KalibDurchmBohrung = 300000;
                Säule.KugelDurchm_mm = 4.9876;
                Säule.Bohrung(20, 30);
                TasterKalibrierung K = new TasterKalibrierung();
                Messen(Abl.tMessaufgabe.maBohrungUnten, true);
                // The first argument marks the lower apex (true) or the upper apex (false),
                // matching the two measuring tasks.
                K.NeuMesswert(true, Abl.AntastPos);
                Messen(Abl.tMessaufgabe.maBohrungOben, true);
                K.NeuMesswert(false, Abl.AntastPos);
                K.Übernehmen();
                // A 4.9876 mm ball comes back as raw 49876.
                Assert.Equal(49876, D.TasterDurchmesser);

                // Doppeltaster: der untere (Kugel 3 mm) sitzt 40 mm unter der Kugelmitte, die der Maßstab zählt
                D.DoppeltasterAktiv = true; D.DoppeltasterOben = false;
                Säule.Werkstück.Clear();
                // Drives the column to 60 mm whatever its current position.
                Säule.Handrad(60 - Säule.Pos_mm);
                Säule.KugelDurchm_mm = 3;
                Säule.Bohrung(60, 30);
                Messen(Abl.tMessaufgabe.maBohrungUnten, true);
                K.NeuMesswert(true, Abl.AntastPos);
                Messen(Abl.tMessaufgabe.maBohrungOben, true);
                K.NeuMesswert(false, Abl.AntastPos);
                K.Übernehmen();
                Assert.Equal(30000, D.TasterDurchmesserUnten);
                // The lower probe's offset is −40 mm in raw units, while the upper probe's
                // diameter stays at 49876.
                Assert.Equal(-400000, D.TasterOffset[1]);
                Assert.Equal(49876, D.TasterDurchmesser);
                // die Messabläufe nehmen die Konstanten: die Bohrung des Normals mit dem unteren Taster
                Messen(Abl.tMessaufgabe.maBohrungDurchm, true);
                // With the lower probe, the diameter equals the standard's 30 mm and the centre
                // comes out as raw 200000, that is 20 mm.
                Assert.Equal(300000, Abl.LetzterMesswert.iValueExt1);
                Assert.Equal(200000, Abl.LetzterMesswert.iValueZ1);
            }
            finally { Trennen(); }
        }
        //----- simulierte Säule ENDE -----
    }
}
