using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Dateien der Korrektur- und Kalibriertabellen.
    /// </summary>
    public static class F
    {
        public static void LoadLstKalibBinData(string FileName)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }

        public static void LoadLstXKorrBinData(int FactCust, string FileName)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }

        public static void SaveLstXKorrBinData(int FactCust, string FileName)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }

        public static void SaveLstZKorrBinData_(int FactCust, string FileName)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }

        public static void ExportXKorrTxtFile(int FactCust)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }
    }
}
