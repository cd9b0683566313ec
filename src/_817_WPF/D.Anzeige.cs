using System;
using System.Collections.Generic;
using System.Linq;

namespace _817_WPF
{
    public static partial class D
    {
        //----- Auto-Aus ANFANG -----
        /// <summary>Zeitpunkt (Environment.TickCount) der letzten Eingabe am Hauptfenster.</summary>
        public static int EingabeTick = Environment.TickCount;

        /// <summary>
        /// Millisekunden ohne Eingabe bis Tick. Solange eine Messung läuft (Abl.Ready() false) oder die
        /// Säule fährt, beginnt die Ruhezeit neu.
        /// </summary>
        public static int RuheMs(int Tick)
        {
            if (!Abl.Ready() || DM.MotorLäuft) EingabeTick = Tick;
            return Tick - EingabeTick;
        }

        // Minuten aus der Tabelle des Geräteeinstellungen-Menüs; 0 min = aus
        static bool AutoOffErreicht(sLabel Minuten, int RuheMs)
        {
            return Minuten.Wert > 0 && RuheMs >= Minuten.Wert * 60000;
        }

        /// <summary>true: das Display wird nach D.DisplayAutoOff dunkel geschaltet.</summary>
        public static bool DisplayAutoOffErreicht(int RuheMs)
        {
            return AutoOffErreicht(aDisplayAutoOff[(int)DisplayAutoOff], RuheMs);
        }

        /// <summary>true: der PC wird nach D.PcAutoOff ausgeschaltet.</summary>
        public static bool PcAutoOffErreicht(int RuheMs)
        {
            return AutoOffErreicht(aPcAutoOff[(int)PcAutoOff], RuheMs);
        }
        //----- Auto-Aus ENDE -----

        //----- Helligkeit automatisch ANFANG -----
        /// <summary>Ohne D.HellSensorFast gilt der Mittelwert der letzten HellMittelAnzahl Lesungen.</summary>
        public const int HellMittelAnzahl = 5;
        static List<int> LstHellLesungen = new List<int>();
        /// <summary>Lesung, nach der die LCD-Helligkeit zuletzt gesetzt wurde (-1: noch keine).</summary>
        public static int HellLesungAngewendet = -1;

        /// <summary>Beginnt die automatische Helligkeit neu (aus, Display dunkel): die nächste Lesung wird gesetzt.</summary>
        public static void HellZurücksetzen()
        {
            LstHellLesungen.Clear();
            HellLesungAngewendet = -1;
        }

        /// <summary>Lesung des Sensors (%): mit D.HellSensorFast die Rohlesung jedes Zyklus, sonst der Mittelwert der letzten Lesungen.</summary>
        public static int HellLesung(int Roh)
        {
            LstHellLesungen.Add(Roh);
            if (LstHellLesungen.Count > HellMittelAnzahl) LstHellLesungen.RemoveAt(0);
            return HellSensorFast ? Roh : (int)Math.Round(LstHellLesungen.Average());
        }

        /// <summary>
        /// LCD-Helligkeit (10..100, wie der Schieber der Geräteeinstellungen) zu einer Lesung, oder -1, wenn
        /// sie bleibt: bei gleicher Lesung, und mit D.HellHyst, solange die Lesung nicht mehr als
        /// D.HellHystProz % von der zuletzt angewendeten abweicht.
        /// </summary>
        public static int AutoHelligkeit(int Lesung)
        {
            if (HellLesungAngewendet >= 0 && (HellHyst ? Math.Abs(Lesung - HellLesungAngewendet) <= HellHystProz : Lesung == HellLesungAngewendet)) return -1;
            HellLesungAngewendet = Lesung;
            return Math.Max(10, Math.Min(100, Lesung));
        }

        /// <summary>
        /// Ein Zyklus der automatischen Helligkeit (Hauptfenster): liest den Sensor des Tischgeräts, setzt
        /// bei einer Änderung die LCD-Helligkeit und schreibt eine Zeile ins Helligkeitsprotokoll
        /// (roh, Lesung, Helligkeit). D.Brightness bleibt. Gibt die Lesung zurück.
        /// </summary>
        public static int HelligkeitAuto()
        {
            int Roh = FT260.SensorBrightness;
            int Lesung = HellLesung(Roh);
            int Neu = AutoHelligkeit(Lesung);
            if (Neu >= 0)
            {
                FT260.SetBrightness((byte)Neu);
                LogBright(Roh + "\t" + Lesung + "\t" + Neu);
            }
            return Lesung;
        }
        //----- Helligkeit automatisch ENDE -----
    }
}
