using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace _817_WPF
{
    public static partial class D
    {
        //----- Tasterkonstante ANFANG -----
        // Die Tasterkalibrierung setzt sie (Rohwerte): D.TasterDurchmesser ist der wirksame Kugeldurchmesser des
        // Einfachtasters bzw. des oberen Doppeltasters, TasterDurchmesserUnten der des unteren; TasterOffset ist
        // der Versatz der Antastfläche gegen die gemessene Position je Taster ([0] Einfach-/oberer, [1] unterer Taster).
        public static int TasterDurchmesserUnten = 0;
        public static int[] TasterOffset = { 0, 0 };

        /// <summary>
        /// Was zur Position der Kugelmitte kommt, um die Antastfläche zu erhalten: Versatz des gewählten Tasters
        /// plus der halbe Durchmesser aufwärts (Fläche über der Kugel) bzw. minus abwärts; OhneRadius: nur der Versatz.
        /// </summary>
        public static int TasterOffsetPlusDurchmesser(bool Aufwärts, bool OhneRadius)
        {
            int i = DoppeltasterAktiv && !DoppeltasterOben ? 1 : 0;
            int d = i == 0 ? TasterDurchmesser : TasterDurchmesserUnten;
            return TasterOffset[i] + (OhneRadius ? 0 : Aufwärts ? d / 2 : -(d / 2));
        }
        //----- Tasterkonstante ENDE -----

        //----- Logdateien ANFANG -----
        static string MwLogDatei, BrightLogDatei;

        static void LogZeile(string Datei, string s)
        {
            try
            {
                Directory.CreateDirectory(LogPath);
                File.AppendAllText(Path.Combine(LogPath, Datei), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + s + Environment.NewLine);
            }
            catch (IOException) { }
        }

        static string SekText(int Sek)
        {
            return (Sek / 3600).ToString("00") + ":" + (Sek / 60 % 60).ToString("00") + ":" + (Sek % 60).ToString("00");
        }

        static string BattTemp(bool Batt, bool Temp)
        {
            return (Batt ? "\t" + BattLogString : "") + (Temp ? "\t" + DM.Temperatur.ToString("0.00", CultureInfo.InvariantCulture) + " °C" : "");
        }

        /// <summary>Eine Zeile je Fahrt des Dauerlaufs (LogPath\Dauerlauf.log): Anzahl, Dauer, Position, Akku und Temperatur nach Wahl.</summary>
        public static void LogDauerlauf()
        {
            LogZeile("Dauerlauf.log", DauerlaufCnt + "\t" + SekText(DauerlaufSekCnt) + "\t" + DM.RohToUnitString(Abl.AktPos) + BattTemp(DauerlaufDoLogBatt, DauerlaufDoLogTemp));
        }

        /// <summary>Eine Zeile je Messung der Dauermessung (LogPath\Dauermess.log): Anzahl, Dauer, Messwert nach Wahl, Akku, Temperatur.</summary>
        public static void LogDauermess(int AntastPos)
        {
            LogZeile("Dauermess.log", DauermessCnt + "\t" + SekText(DauermessSekCnt) + (DauermessDoLogMesswerte ? "\t" + DM.RohToUnitString(AntastPos) : "") + BattTemp(DauermessDoLogBatt, DauermessDoLogTemp));
        }

        /// <summary>Akkuprotokoll (LogPath\Batt.log), BattLogCnt zählt die Zeilen.</summary>
        public static void LogBatt(string s)
        {
            BattLogCnt++;
            LogZeile("Batt.log", BattLogCnt + "\t" + s);
        }

        /// <summary>Temperaturprotokoll (LogPath\Temp.log, Temperatur der Säule), TempLogCnt zählt die Zeilen.</summary>
        public static void LogTemp()
        {
            TempLogCnt++;
            LogZeile("Temp.log", TempLogCnt + BattTemp(false, true));
        }

        /// <summary>Messwertprotokoll (Diagnose): jede Position der Säule in eine neue Datei LogPath\Mw_Datum.log.</summary>
        public static void StartMwLog()
        {
            MwLogDatei = "Mw_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
        }

        public static void StopMwLog()
        {
            MwLogDatei = null;
        }

        public static void LogMw(int RohPos, int Pos)
        {
            if (MwLogDatei != null) LogZeile(MwLogDatei, RohPos + "\t" + Pos);
        }

        /// <summary>Helligkeitsprotokoll (Diagnose): LogBright schreibt in die Datei LogPath\Bright_Datum.log.</summary>
        public static void StartBrightLog()
        {
            BrightLogDatei = "Bright_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
        }

        public static void StopBrightLog()
        {
            BrightLogDatei = null;
        }

        public static void LogBright(string s)
        {
            if (BrightLogDatei != null) LogZeile(BrightLogDatei, s);
        }
        //----- Logdateien ENDE -----
    }
}
