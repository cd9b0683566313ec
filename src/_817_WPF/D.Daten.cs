using System;
using System.Collections.Generic;
using System.IO;

namespace _817_WPF
{
    public static partial class D
    {
        // Datenübertragung über USB-Kabel: die virtuelle serielle Schnittstelle des Kabels
        public static string DataComPort = "COM1";

        //----- 2D ANFANG -----
        // Bohrungsmittelpunkte in Lage 1 (ergeben Z) und nach Drehen um 90° in Lage 2 (ergeben X)
        public static List<int> Lst2DZ = new List<int>();
        public static List<int> Lst2DX = new List<int>();
        public static int Lage2D = 1;

        public static void Reset2D()
        {
            Lst2DZ.Clear();
            Lst2DX.Clear();
            Lage2D = 1;
        }

        /// <summary>
        /// Takes a bore centre (mtBohrungMitte, its machine position in iValueZ1) into the list of the
        /// current position, as height over the active zero point (after turning, the user may set a
        /// new one); other values are not taken (false).
        /// </summary>
        public static bool Add2DMesswert(Messwert mw)
        {
            if (mw.MesswertTyp != tMesswertTyp.mtBohrungMitte) return false;
            if (Lage2D == 1) Lst2DZ.Add(mw.iValueZ1 - Nullpunkt); else Lst2DX.Add(mw.iValueZ1 - Nullpunkt);
            return true;
        }

        //----- 2D ENDE -----

        //----- Messdaten ANFANG -----
        /// <summary>The stored result files of MessDataPath, newest first.</summary>
        public static List<ProgZeile> MessdatenListe()
        {
            List<ProgZeile> L = new List<ProgZeile>();
            if (!Directory.Exists(MessDataPath)) return L;
            foreach (string s in Directory.GetFiles(MessDataPath, "*.*"))
                L.Add(new ProgZeile { FileName = Path.GetFileName(s), DT = File.GetLastWriteTime(s), FNameHasDT = false });
            L.Sort((a, b) => b.DT.CompareTo(a.DT));
            return L;
        }

        public static int MessdatenLöschen(List<string> FileNames)
        {
            int Cnt = 0;
            foreach (string f in FileNames)
            {
                if (!File.Exists(Path.Combine(MessDataPath, f))) continue;
                File.Delete(Path.Combine(MessDataPath, f));
                Cnt++;
            }
            return Cnt;
        }

        /// <summary>Copies to the stick, overwriting files of the same name there.</summary>
        public static int MessdatenKopieren(List<string> FileNames, string DestDir)
        {
            foreach (string f in FileNames)
                File.Copy(Path.Combine(MessDataPath, f), Path.Combine(DestDir, f), true);
            return FileNames.Count;
        }
        //----- Messdaten ENDE -----
    }
}
