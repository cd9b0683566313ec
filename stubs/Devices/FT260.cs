// Stand-in for the desktop unit (battery, power adapter, brightness sensor, beeper, UART commands,
// boot loader, firmware update), which the program reaches over an FT260 USB-HID bridge. The device
// is not available here; this class keeps its state in memory. The battery, adapter and sensor
// fields are what the unit reports (the battery starts full); a test sets them as the outside
// world would. Every UART command sent is kept in LstUartCmds. A firmware update sends the file in blocks on a worker
// thread and reports its progress and its end through FirmwareProgress and FirmwareReady.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace _817_WPF
{
    public static class FT260
    {
        public enum tState { fsOk, fsNotConnected, fsError }

        public static tState State = tState.fsOk;
        public static string Version = "";
        public static bool BatteryPresent = true;
        public static bool PowerAdapterPresent = true;
        public static int BattValAct = 1000;
        public static int BattValMax = 1000;
        public static int ReadBattError = 0;
        public static bool SensorBrightnessExists = true;
        /// <summary>Ambient brightness the unit's sensor reads (0..100 %).</summary>
        public static int SensorBrightness = 50;
        public static uint Information2 = 0;

        /// <summary>Last brightness sent to the display (0..100).</summary>
        public static byte Brightness = 0;
        /// <summary>True: the unit drives the beeper itself.</summary>
        static bool BeeperControl = false;
        /// <summary>True after SetBootLoader: the unit waits for new firmware.</summary>
        static bool BootLoader = false;
        /// <summary>Every UART command sent, with its parameter bytes, oldest first.</summary>
        public static List<byte[]> LstUartCmds = new List<byte[]>();

        /// <summary>Progress of a running firmware update in percent (worker thread).</summary>
        public static event Action<int> FirmwareProgress;
        /// <summary>End of a firmware update: result (0 ok, -1 failure, -5 send exception) and the block reached.</summary>
        public static event Action<int, int> FirmwareReady;
        static bool FirmwareBusy = false;

        const int BlockSize = 256;
        const string Kennung = "817DT";
        const int VersionLen = 8;

        public static bool Init()
        {
            State = tState.fsOk;
            BootLoader = false;
            if (Version == "") Version = "DT 1.00";
            return true;
        }

        public static void Close()
        {
            State = tState.fsNotConnected;
        }

        public static void SetBrightness(byte Brightness)
        {
            FT260.Brightness = Brightness;
        }

        public static void SetBeeperControl(bool On)
        {
            BeeperControl = On;
        }

        public static void AddNextUartCmd(byte Cmd)
        {
            lock (LstUartCmds) LstUartCmds.Add(new byte[] { Cmd });
        }

        /// <summary>Sends the command with its parameter and returns when it has gone out.</summary>
        public static void AddNextParamUartCmdAndWait(byte Cmd, byte Par)
        {
            lock (LstUartCmds) LstUartCmds.Add(new byte[] { Cmd, Par });
        }

        public static void SetBootLoader()
        {
            BootLoader = true;
        }

        /// <summary>
        /// Starts the update with a desktop firmware file: the header "817DT" and an 8-character
        /// version, then the image. Returns 0 when the sending has started, -1 if the unit is not
        /// ready, -2 if the file is missing, -3 if it is no desktop firmware, -4 if it cannot be read.
        /// </summary>
        public static int FirmwareUpdate(string FileName)
        {
            int Result = FirmwareStart(FileName);
            // a failed start is reported like the end of a transfer
            if (Result < 0) FirmwareReady?.Invoke(Result, 0);
            return Result;
        }

        static int FirmwareStart(string FileName)
        {
            if (State != tState.fsOk || FirmwareBusy) return -1;
            if (!File.Exists(FileName)) return -2;
            byte[] Daten;
            try
            {
                Daten = File.ReadAllBytes(FileName);
            }
            catch (Exception)
            {
                return -4;
            }
            if (Daten.Length <= Kennung.Length + VersionLen || System.Text.Encoding.ASCII.GetString(Daten, 0, Kennung.Length) != Kennung) return -3;
            string NeueVersion = System.Text.Encoding.ASCII.GetString(Daten, Kennung.Length, VersionLen).Trim();
            FirmwareBusy = true;
            BootLoader = true;
            Task.Run(() => SendFirmware(Daten, NeueVersion));
            return 0;
        }

        static void SendFirmware(byte[] Daten, string NeueVersion)
        {
            int Blocks = (Daten.Length + BlockSize - 1) / BlockSize;
            int Result = 0;
            int Block = 0;
            for (; Block < Blocks; Block++)
            {
                if (State != tState.fsOk)
                {
                    Result = -5;
                    break;
                }
                Thread.Sleep(2);
                FirmwareProgress?.Invoke((Block + 1) * 100 / Blocks);
            }
            if (Result == 0) Version = NeueVersion;
            BootLoader = false;
            FirmwareBusy = false;
            FirmwareReady?.Invoke(Result, Block);
        }
    }
}
