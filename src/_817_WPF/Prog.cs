using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Messprogramme: Liste der Programmschritte und ihre Dateien.
    /// </summary>
    public static class Prog
    {
        public enum tSave { sNone, sTXT, sPDF, sTXTundPDF }
        public static string[] sSave = { "-", "TXT", "PDF", "TXT + PDF" };

        public struct sToleranz
        {
            public D.tTolArt TolArt;
            public int Soll;
            public int Tol1;
            public int Tol2;
            public int TolPM;
            public string ISO;
        }

        public struct sHeader
        {
            public bool SaveInMwList;
            public tSave SaveAs;
        }

        public struct sEinMesspunkt
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
        }

        public struct sEinMesspunktNeu
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
            public int CalcIdx1;
            public int CalcIdx2;
        }

        public struct sZweiMesspunkte
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
            public sToleranz Abstand;
        }

        public struct sDelay
        {
            public D.tMesswertTyp MesswertTyp;
            public bool Stop;
            public uint DelaySek;
        }

        public struct sOhneWert
        {
            public D.tMesswertTyp MesswertTyp;
        }

        public static List<object> LstProg = new List<object>();
        public static string ProgName = "";

        public static void Create(string Name)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void CreateFromMwList()
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void Load(string Name)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void Save(string Name)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void Delete(string Name)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static bool MesswertTypForCalc(D.tMesswertTyp MT)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static bool MesswertTypForIdx(D.tMesswertTyp MT)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static bool MesswertTypIsCalc(D.tMesswertTyp MT)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }
    }
}
