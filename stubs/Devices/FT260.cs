// Stand-in for the desktop unit (battery, power adapter, brightness sensor, beeper, UART commands,
// boot loader, firmware update), which the program reaches over an FT260 USB-HID bridge. The device
// is not available here; this class keeps its state in memory.
using System;

namespace _817_WPF
{
    public static class FT260
    {
        public enum tState { fsOk, fsNotConnected, fsError }

        public static tState State = tState.fsOk;
        public static string Version = "";
        public static bool BatteryPresent = true;
        public static bool PowerAdapterPresent = true;
        public static int BattValAct = 0;
        public static int BattValMax = 0;
        public static int ReadBattError = 0;
        public static bool SensorBrightnessExists = true;
        public static uint Information2 = 0;

        public static bool Init()
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void Close()
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void SetBrightness(byte Brightness)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void SetBeeperControl(bool On)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void AddNextUartCmd(byte Cmd)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void AddNextParamUartCmdAndWait(byte Cmd, byte Par)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void SetBootLoader()
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static int FirmwareUpdate(string FileName)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }
    }
}
