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
            for (int i = 0; i < 2; i++) { DM.LstZKorr[i] = new List<XKorrZeile>(); DM.LstXKorrektur[i] = new List<XKorrZeile>(); }
            DM.LstKalib = new List<XKorrZeile>();
            D.LstKalibWh.Clear();
            Directory.Delete(Dir, true);
        }

        static List<XKorrZeile> Tabelle(int Start)
        {
            return Enumerable.Range(0, 7).Select(i => new XKorrZeile { iMaschinenPosRoh = Start + i * 50000, iAbweichungRoh = (i * 37 - 90) * (i % 2 == 0 ? 1 : -1) })
                .Concat(new[] { new XKorrZeile { iMaschinenPosRoh = Int32.MinValue, iAbweichungRoh = Int32.MaxValue } }).ToList();
        }

        static void Gleich(List<XKorrZeile> Soll, List<XKorrZeile> Ist)
        {
            Assert.Equal(Soll.Select(o => Tuple.Create(o.iMaschinenPosRoh, o.iAbweichungRoh)), Ist.Select(o => Tuple.Create(o.iMaschinenPosRoh, o.iAbweichungRoh)));
        }

        [Fact]
        public void EveryTableSavedAndLoadedBackIsEqual_AMissingFileGivesAnEmptyTable()
        {
            List<XKorrZeile>[] Soll = { Tabelle(1), Tabelle(2), Tabelle(3), Tabelle(4), Tabelle(5) };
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

            // PageMen_Service lädt die Kalibriertabelle immer neu: ohne Datei ist sie leer
            File.Delete(D.KalibBinFileName);
            F.LoadLstKalibBinData(D.KalibBinFileName);
            Assert.Empty(DM.LstKalib);
        }
    }
}
