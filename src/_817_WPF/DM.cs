using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Device Manager: Verbindung zur Messsäule ("Pillar").
    /// </summary>
    public static class DM
    {
        public enum tAction
        {
            aNone, aMeasure, aMeasureOff, aStopMotor, aGetCalibDate, aGetAllZCorrFacts, aGetAllXCorrFacts,
            aHeatCorrOn, aHeatCorrOff, aSetHeatCorrFact, aSetHeatCorrOffs, aSetSerialNo, aSetArticleNo,
            aGetFirmwareId, aStateReferenceDrive
        }

        // Wird als Parameterbyte von aMeasure an die Säule gesendet.
        public enum tMeasureAction : byte { maStop, maStart, maNewUnit }

        public static bool Connected = false;
        public static bool Referenziert = false;
        public static bool KorrState = false;
        public static bool XKorrReaded = false;
        public static string Version = "";
        // [0] Werk, [1] Kunde
        public static List<XKorrZeile>[] LstZKorr = { new List<XKorrZeile>(), new List<XKorrZeile>() };
        public static List<XKorrZeile>[] LstXKorrektur = { new List<XKorrZeile>(), new List<XKorrZeile>() };
        public static List<XKorrZeile> LstKalib = new List<XKorrZeile>();

        public static void AddNextAction(tAction Action)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void AddNextParamAction(tAction Action, byte[] Pars, int Count)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void AddNextUIntAction(tAction Action, uint Val)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void GetAllParams()
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void SetAllParams()
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static double RohToMm(int Roh)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static int mmToRoh(double mm)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static double RohToUnit(int Roh)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static int UnitToRoh(double Val)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static string RohToUnitString(int Roh)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static int UnitStringToRoh(string s)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static string RohPosToUnitString(bool MitTaster, int RohPos, bool Aufwärts, int NullpunktTyp)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void SendZKorrData(bool Alle)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void SendXKorrData(bool Alle)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static void SendXKorrDataTest()
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public static int StartFirmwareUpdate(string FileName)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }
    }
}
