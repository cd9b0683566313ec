using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace _817_WPF
{
    public static partial class D
    {
        //-------------------Nachrichten ANFANG--------------------------
        /// <summary>
        /// Nachrichten, die ohne Windows (Tests unter Mono) gepostet wurden: { Msg, wParam, lParam }.
        /// </summary>
        public static List<int[]> LstPostMessages = new List<int[]>();

        /// <summary>
        /// Postet eine Nachricht an das Fenster (user32). Ohne Windows gibt es kein Fenster: die
        /// Nachricht wird in LstPostMessages vermerkt.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) return PostMessageUser32(hWnd, Msg, wParam, lParam);
            lock (LstPostMessages) LstPostMessages.Add(new int[] { Msg, wParam, lParam });
            return true;
        }
        //-------------------Nachrichten ENDE--------------------------

        //-------------------Ausschalten ANFANG--------------------------
        /// <summary>
        /// Meldet dem Tischgerät das Ausschalten (UART 78, wie BMC beim gehaltenen Ausschalter) und
        /// fährt Windows herunter, außer bei D.NoShutDown.
        /// </summary>
        public static void UartCmdAndWindowsShutDown()
        {
            if (NoShutDown == false)
            {
                FT260.AddNextParamUartCmdAndWait(78, 0);
                WindowsShutDown();
            }
        }

        public static void RunBatchWithPars(string BatchFile, string Pars)
        {
            ProcessStartInfo proc = new ProcessStartInfo(BatchFile, "\"" + Pars + "\"");
            proc.UseShellExecute = true;
            proc.WindowStyle = ProcessWindowStyle.Hidden;
            proc.WorkingDirectory = Path.GetDirectoryName(BatchFile);
            Process.Start(proc);
        }
        //-------------------Ausschalten ENDE--------------------------

        //-------------------Akku ANFANG--------------------------
        // Zustände für MainWindow.HandleBattProzent1
        public const int BattFehler = -1, BattLeer = -2, BattSchwach = -3, BattWiederNormal = -4, BattNormal = 0;
        public static int BattProzSchwach = 10;
        public static int BattProzLeer = 3;
        public static int BattZustandAlt = BattNormal;
        public static int BattProzAlt = 0;

        /// <summary>
        /// Zustand einer Akku-Messung: Lesefehler, leer (bis BattProzLeer %), schwach (bis
        /// BattProzSchwach %), wieder normal (erste normale Messung nach leer oder schwach) oder normal.
        /// </summary>
        public static int BattZustand(int BattProz, int ReadBattError, int ZustandAlt)
        {
            if (ReadBattError != 0) return BattFehler;
            if (BattProz <= BattProzLeer) return BattLeer;
            if (BattProz <= BattProzSchwach) return BattSchwach;
            if (ZustandAlt == BattLeer || ZustandAlt == BattSchwach) return BattWiederNormal;
            return BattNormal;
        }

        /// <summary>
        /// Liest den Akku des Tischgeräts: Prozent (BattValAct von BattValMax) und Zustand. Ein
        /// Lesefehler lässt den letzten Zustand für die nächste Messung und die letzten Prozent stehen.
        /// </summary>
        public static int BattLesen(out int BattProz)
        {
            int Fehler = FT260.ReadBattError;
            if (FT260.BattValMax <= 0 && Fehler == 0) Fehler = -1;
            BattProz = BattProzAlt = Fehler != 0 ? BattProzAlt : Math.Max(0, Math.Min(100, FT260.BattValAct * 100 / FT260.BattValMax));
            int Zustand = BattZustand(BattProz, Fehler, BattZustandAlt);
            if (Zustand != BattFehler) BattZustandAlt = Zustand;
            return Zustand;
        }
        //-------------------Akku ENDE--------------------------

        //-------------------Service Import/Export ANFANG--------------------------
        /// <summary>Ordner der Servicedaten auf dem USB-Stick.</summary>
        public static string ServiceDir(string UsbDrive)
        {
            return Path.Combine(UsbDrive, ShortPrjName + "Service");
        }

        /// <summary>Einstellungen, Korrektur- und Kalibriertabellen (ohne Logs).</summary>
        static List<string> ServiceFiles()
        {
            List<string> Lst = new List<string>
            {
                Path.Combine(CommonDataPath, ShortPrjName + ".ini"), Path.Combine(CommonDataPath, ShortPrjName + "Factory.ini"),
                ZKorrFactBinFileName, ZKorrCustBinFileName, XKorrFactBinFileName, XKorrCustBinFileName, KalibBinFileName
            };
            if (Directory.Exists(CommonDataPath)) Lst.AddRange(Directory.GetFiles(CommonDataPath, KalibWhFileName + "*.txt"));
            return Lst;
        }

        /// <summary>
        /// Kopiert die Servicedaten (Einstellungen, Tabellen, Logs) in den Ordner ServiceDir auf
        /// dem Stick. Ergebnis: Anzahl der kopierten Dateien.
        /// </summary>
        public static int ServiceExport(string UsbDrive)
        {
            string Ziel = ServiceDir(UsbDrive);
            Directory.CreateDirectory(Ziel);
            int Cnt = 0;
            foreach (string Datei in ServiceFiles())
            {
                if (!File.Exists(Datei)) continue;
                File.Copy(Datei, Path.Combine(Ziel, Path.GetFileName(Datei)), true);
                Cnt++;
            }
            if (Directory.Exists(LogPath)) Cnt += CopyFiles("*", LogPath, Path.Combine(Ziel, "Log"));
            return Cnt;
        }

        /// <summary>
        /// Kopiert Einstellungen und Tabellen aus ServiceDir zurück (Logs bleiben auf dem Stick) und
        /// liest die Einstellungen neu.
        /// Ergebnis: Anzahl der Dateien, -1 wenn der Stick keine Servicedaten hat.
        /// </summary>
        public static int ServiceImport(string UsbDrive)
        {
            string Quelle = ServiceDir(UsbDrive);
            if (!Directory.Exists(Quelle)) return -1;
            Directory.CreateDirectory(CommonDataPath);
            List<string> Lst = ServiceFiles();
            foreach (string Datei in Directory.GetFiles(Quelle, KalibWhFileName + "*.txt"))
                if (!Lst.Contains(Path.Combine(CommonDataPath, Path.GetFileName(Datei)))) Lst.Add(Path.Combine(CommonDataPath, Path.GetFileName(Datei)));
            int Cnt = 0;
            foreach (string Datei in Lst)
            {
                string Q = Path.Combine(Quelle, Path.GetFileName(Datei));
                if (!File.Exists(Q)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Datei));
                File.Copy(Q, Datei, true);
                Cnt++;
            }
            // die übernommenen Einstellungen und Tabellen gelten sofort
            LoadIni();
            F.LoadLstZKorrBinData(1, ZKorrCustBinFileName);
            F.LoadLstXKorrBinData(0, XKorrFactBinFileName);
            F.LoadLstXKorrBinData(1, XKorrCustBinFileName);
            F.LoadLstKalibBinData(KalibBinFileName);
            return Cnt;
        }
        //-------------------Service Import/Export ENDE--------------------------
    }
}
