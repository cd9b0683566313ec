/*
 * Holds one value of the repeatability measurement in raw units and turns it into display strings
 * and export lines. A caller first sets KalibValIdx and then assigns KalibEinzelMessValsRoh to
 * store a single reading at that slot. Durchmesser follows from where KalibTyp stands in the enum
 * order. It decides whether the results come from iValue1/iValue2 or from the list of single
 * readings and its range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace _817_WPF
{
    /// <summary>
    /// Ein Wert der Wiederholmessung (PageKalibWh). Wiederholschritte (bis ksWelleVonUnten) sammeln
    /// Einzelwerte: KalibValIdx wählt den Platz, KalibEinzelMessValsRoh schreibt ihn; Ergebnis ist
    /// die Spanne. Durchmesserschritte: iValue1 Sollwert, iValue2 Istwert. Alle Werte in Rohwerten.
    /// </summary>
    public class KalWert
    {
        public tKalibTyp KalibTyp { get; set; }
        public int NullpunktTyp { get; set; }
        public string ImageNull { get; set; }
        public int iId { get; set; }
        public int KalibValIdx { get; set; }
        public List<int> LstEinzelMessValsRoh = new List<int>();
        public int KalibEinzelMessValsRoh
        {
            // The getter does not pad the list, so reading an index that has never been written
            // throws ArgumentOutOfRangeException.
            get { return LstEinzelMessValsRoh[KalibValIdx]; }
            set
            {
                while (LstEinzelMessValsRoh.Count <= KalibValIdx) LstEinzelMessValsRoh.Add(0);
                LstEinzelMessValsRoh[KalibValIdx] = value;
            }
        }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public int iValue1 { get; set; }
        public int iValue2 { get; set; }

        //----- Ergebnisse ANFANG -----
        public bool Durchmesser { get { return KalibTyp >= tKalibTyp.ksBohrung; } }
        /// <summary>
        /// The range is max minus min, for example readings 10, 14, 12 give 4; an empty list gives
        /// 0 instead of letting Max throw.
        /// </summary>
        public int SpanneRoh { get { return LstEinzelMessValsRoh.Count == 0 ? 0 : LstEinzelMessValsRoh.Max() - LstEinzelMessValsRoh.Min(); } }

        // Wiederholschritt: letzter Einzelwert; Durchmesser: Sollwert
        public string sValue1Erg
        {
            get
            {
                if (Durchmesser) return DM.RohToUnitString(iValue1);
                // This shows the last entry of the list, not the one at KalibValIdx.
                return LstEinzelMessValsRoh.Count == 0 ? "" : DM.RohToUnitString(LstEinzelMessValsRoh[LstEinzelMessValsRoh.Count - 1]);
            }
        }
        // Wiederholschritt: Spanne; Durchmesser: Istwert
        public string sValue2Erg { get { return DM.RohToUnitString(Durchmesser ? iValue2 : SpanneRoh); } }

        /// <summary>
        /// The titles are indexed by (int)KalibTyp, so their order must match the enum's order
        /// across these eight entries.
        /// </summary>
        public static string[] aExportTitle =
        {
            "Repeatability plane, probing from above", "Repeatability plane, probing from below",
            "Repeatability bore, bottom apex", "Repeatability bore, top apex",
            "Repeatability shaft, probing from above", "Repeatability shaft, probing from below",
            "Deviation bore diameter", "Deviation shaft diameter"
        };
        public string sExportTitle1 { get { return aExportTitle[(int)KalibTyp]; } }
        public string sExportTitle2
        {
            get
            {
                if (Durchmesser) return "Nominal [mm]\tActual [mm]\tDeviation [mm]";
                // The count in brackets is the number of single readings, for example "Values [mm]
                // (5)".
                return "Values [mm] (" + LstEinzelMessValsRoh.Count + ")\tRange [mm]";
            }
        }
        public string sExportErg
        {
            get
            {
                // The deviation is actual minus nominal in raw units before conversion; for
                // example, 1000 nominal and 1003 actual give 3.
                if (Durchmesser) return Mm(iValue1) + "\t" + Mm(iValue2) + "\t" + Mm(iValue2 - iValue1);
                // Each single reading is followed by the range, all tab-separated, so the number
                // of columns grows with the list.
                return string.Join("\t", LstEinzelMessValsRoh.Select(Mm)) + "\t" + Mm(SpanneRoh);
            }
        }
        static string Mm(int Roh) { return DM.RohToMm(Roh).ToString("0.0000", CultureInfo.InvariantCulture); }
        //----- Ergebnisse ENDE -----
    }
}
