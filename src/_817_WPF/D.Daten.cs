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
        /// <summary>One point of the 2D measurement, raw increments.</summary>
        public struct sPunkt2D { public int X, Z; }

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

        /// <summary>
        /// The n-th bore of position 1 and the n-th of position 2 are the same bore: its height in
        /// position 1 is Z, its height after turning by 90° is X. Points only for bores measured in both.
        /// </summary>
        public static List<sPunkt2D> Punkte2D()
        {
            List<sPunkt2D> L = new List<sPunkt2D>();
            for (int i = 0; i < Lst2DZ.Count && i < Lst2DX.Count; i++)
                L.Add(new sPunkt2D { X = Lst2DX[i], Z = Lst2DZ[i] });
            return L;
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
