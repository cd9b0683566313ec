using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Ein Wert der Wiederholmessung (PageKalibWh).
    /// </summary>
    public class KalWert
    {
        public tKalibTyp KalibTyp { get; set; }
        public int NullpunktTyp { get; set; }
        public string ImageNull { get; set; }
        public int iId { get; set; }
        public int KalibValIdx { get; set; }
        public int KalibEinzelMessValsRoh { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public int iValue1 { get; set; }
        public int iValue2 { get; set; }
        public string sValue1Erg { get; set; }
        public string sValue2Erg { get; set; }
        public string sExportTitle1 { get; set; }
        public string sExportTitle2 { get; set; }
        public string sExportErg { get; set; }
    }
}
