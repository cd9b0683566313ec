/*
 * Reads and writes correction and calibration tables as binary files, and exports the X table as
 * text. SaveLstBinData and LoadLstBinData do the file work. The wrapper methods link each file to
 * a list in DM: LstKalib, LstXKorrektur[FactCust] or LstZKorr[FactCust]. Loading puts a new list
 * object into DM, so a reference to the former list taken earlier keeps its old contents. The text
 * export reads DM.LstXKorrektur and writes header lines followed by one tab-separated row per
 * point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace _817_WPF
{
    /// <summary>
    /// Dateien der Korrektur- und Kalibriertabellen. Binärformat aller Tabellen: Anzahl der Zeilen
    /// (Int32), dann je Zeile Maschinenposition und Abweichung (je Int32, Rohwerte).
    /// </summary>
    public static class F
    {
        //----- Binärdateien ANFANG -----
        public static void SaveLstBinData(List<XKorrZeile> Lst, string FileName)
        {
            // GetFullPath makes a bare file name with no folder still yield a directory;
            // GetDirectoryName of such a relative name is empty, and CreateDirectory would throw
            // on it.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
            // File.Create truncates an existing file, so the whole table is rewritten each time.
            using (BinaryWriter BW = new BinaryWriter(File.Create(FileName)))
            {
                // The count comes first so the loader knows how many pairs follow; for example, 3
                // rows give 4 + 3 × 8 = 28 bytes.
                BW.Write(Lst.Count);
                foreach (XKorrZeile Zeile in Lst)
                {
                    BW.Write(Zeile.iMaschinenPosRoh);
                    BW.Write(Zeile.iAbweichungRoh);
                }
            }
        }

        // Fehlt die Datei, ist die Tabelle leer.
        public static List<XKorrZeile> LoadLstBinData(string FileName)
        {
            List<XKorrZeile> Lst = new List<XKorrZeile>();
            if (!File.Exists(FileName)) return Lst;
            using (BinaryReader BR = new BinaryReader(File.OpenRead(FileName)))
            {
                // A file shorter than its count announces makes ReadInt32 throw
                // EndOfStreamException, and no partial list is returned.
                int Cnt = BR.ReadInt32();
                for (int i = 0; i < Cnt; i++)
                    Lst.Add(new XKorrZeile() { iMaschinenPosRoh = BR.ReadInt32(), iAbweichungRoh = BR.ReadInt32() });
            }
            return Lst;
        }

        public static void LoadLstKalibBinData(string FileName)
        {
            DM.LstKalib = LoadLstBinData(FileName);
        }

        public static void SaveLstKalibBinData(string FileName)
        {
            SaveLstBinData(DM.LstKalib, FileName);
        }

        public static void LoadLstXKorrBinData(int FactCust, string FileName)
        {
            // The loaded list replaces the element at index FactCust, which must already exist in
            // DM.LstXKorrektur.
            DM.LstXKorrektur[FactCust] = LoadLstBinData(FileName);
        }

        public static void SaveLstXKorrBinData(int FactCust, string FileName)
        {
            SaveLstBinData(DM.LstXKorrektur[FactCust], FileName);
        }

        public static void LoadLstZKorrBinData(int FactCust, string FileName)
        {
            DM.LstZKorr[FactCust] = LoadLstBinData(FileName);
        }

        public static void SaveLstZKorrBinData_(int FactCust, string FileName)
        {
            SaveLstBinData(DM.LstZKorr[FactCust], FileName);
        }
        //----- Binärdateien ENDE -----

        //----- Textexport ANFANG -----
        // Name der Textdatei: die Binärdatei der Tabelle mit der Endung .txt
        public static string XKorrTxtFileName(int FactCust)
        {
            // FactCust 1 selects the customer table and any other value the factory table; only
            // the extension changes, so the text file sits beside the binary file.
            return Path.ChangeExtension(FactCust == 1 ? D.XKorrCustBinFileName : D.XKorrFactBinFileName, ".txt");
        }

        public static void ExportXKorrTxtFile(int FactCust)
        {
            using (StreamWriter SW = new StreamWriter(XKorrTxtFileName(FactCust)))
            {
                SW.WriteLine(FactCust == 1 ? "Perpendicularity correction (customer)" : "Perpendicularity correction (factory)");
                // The serial number is padded to eight digits, for example 1234 becomes
                // "00001234".
                SW.WriteLine("Serial number:\t" + D.SerialNo.ToString("00000000"));
                // das Datum D.sDateKorr gehört zur Werkstabelle
                if (FactCust == 0) SW.WriteLine("Date:\t" + D.sDateKorr);
                SW.WriteLine("Position [mm]\tDeviation [mm]");
                // Raw values are converted to mm with four decimals and the invariant culture, so
                // the decimal point is "." in every locale.
                foreach (XKorrZeile Zeile in DM.LstXKorrektur[FactCust])
                    // Int32.MaxValue: Punkt ohne Abweichung
                    SW.WriteLine(DM.RohToMm(Zeile.iMaschinenPosRoh).ToString("0.0000", CultureInfo.InvariantCulture) + "\t" +
                                 (Zeile.iAbweichungRoh == Int32.MaxValue ? "" : DM.RohToMm(Zeile.iAbweichungRoh).ToString("0.0000", CultureInfo.InvariantCulture)));
            }
        }
        //----- Textexport ENDE -----
    }
}
