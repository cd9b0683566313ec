using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static int NextMesswertId()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static string IdString(int Id)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static void MesswertSpeichernUndSenden(Messwert mw)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static void SaveLstMesswerte(bool b)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static void ExportLstMesswerte(string FileName, List<Messwert> Lst, bool b)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static bool GetSelectedMesswertBerechnungsIdxsAndIdsAndValues(out int iSelGridIdx, out int iSelCanvasIdx, out string sKoord1, out string sKoord2, out int iXKeglwinkel, out int iXKegel)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static string FileNamePrj(string Name, DateTime dt)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static int FileCount(string Dir)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static int FileCount(string Pattern, string Dir)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static void DeleteOldestFiles(string Dir)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static void ShowFile(string FileName)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static int NullpunktTyp()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public static string ImageNull()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }
    }
}
