using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class ServiceTests
    {
        [Fact]
        public void Battery_LowThenEmptyWithoutAdapter_GivesTheStatesTheMainWindowActsOn()
        {
            bool Adapter = FT260.PowerAdapterPresent;
            int Act = FT260.BattValAct, Max = FT260.BattValMax, Err = FT260.ReadBattError, Alt = D.BattZustandAlt;
            try
            {
                FT260.PowerAdapterPresent = false;
                FT260.ReadBattError = 0;
                FT260.BattValMax = 1000;
                D.BattZustandAlt = D.BattNormal;
                int Proz;

                FT260.BattValAct = 500;
                Assert.Equal(D.BattNormal, D.BattLesen(out Proz));
                Assert.Equal(50, Proz);
                FT260.BattValAct = 80;
                Assert.Equal(-3, D.BattLesen(out Proz));
                Assert.Equal(8, Proz);
                FT260.BattValAct = 20;
                Assert.Equal(-2, D.BattLesen(out Proz));
                Assert.Equal(2, Proz);

                // a read error is reported and does not end the empty state
                FT260.ReadBattError = 0x0102;
                Assert.Equal(-1, D.BattLesen(out Proz));
                FT260.ReadBattError = 0;
                Assert.Equal(-2, D.BattLesen(out Proz));

                // charged again: one "normal again", then normal
                FT260.PowerAdapterPresent = true;
                FT260.BattValAct = 600;
                Assert.Equal(-4, D.BattLesen(out Proz));
                Assert.Equal(D.BattNormal, D.BattLesen(out Proz));

                // no full-scale value from the unit is a read error, not a division by zero
                FT260.BattValMax = 0;
                Assert.Equal(-1, D.BattLesen(out Proz));
            }
            finally
            {
                FT260.PowerAdapterPresent = Adapter;
                FT260.BattValAct = Act; FT260.BattValMax = Max; FT260.ReadBattError = Err; D.BattZustandAlt = Alt;
            }
        }

        static void SetBmcField(string Name, object Val)
        {
            typeof(BMC).GetField(Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Val);
        }

        static void BmcTick()
        {
            typeof(BMC).GetMethod("TimerRead_Tick", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void PowerButton_HeldOver3s_AsksForShutdownAndNoShutDownKeepsTheMachineOn()
        {
            bool NoShutDown = D.NoShutDown;
            try
            {
                D.NoShutDown = true;
                Assert.True(BMC.Init());
                BMC.StopTimerRead();
                // the first 5 s after the start are ignored
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, true);
                BmcTick();
                Assert.Empty(PostedGpio0());
                SetBmcField("TimerReadStartTick", Environment.TickCount - 5100);
                BmcTick();
                lock (D.LstPostMessages) D.LstPostMessages.Clear();
                lock (FT260.LstUartCmds) FT260.LstUartCmds.Clear();

                // pressed: bit 0 low, the main window gets the edge (wParam 0) and asks
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, false);
                BmcTick();
                BmcTick();
                Assert.Equal(new[] { 0 }, PostedGpio0());
                Assert.False(BMC.State_GPIO0_Int_OnOff);

                // held over 3 s: the shutdown path (UART 78 to the desktop unit, Windows shutdown)
                // stays off with D.NoShutDown
                SetBmcField("OnOffStartTick", Environment.TickCount - 3100);
                BmcTick();
                Assert.DoesNotContain(FT260.LstUartCmds, c => c[0] == 78);

                // released
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, true);
                BmcTick();
                Assert.Equal(new[] { 0, 1 }, PostedGpio0());
            }
            finally
            {
                BMC.StopTimerRead();
                D.NoShutDown = NoShutDown;
            }
        }

        static int[] PostedGpio0()
        {
            lock (D.LstPostMessages) return D.LstPostMessages.Where(m => m[0] == BMC.WM_BMC_GPIO_0).Select(m => m[1]).ToArray();
        }

        [Fact]
        public void ServiceExportThenImport_RestoresSettingsAndTables()
        {
            string Tmp = Path.Combine(Path.GetTempPath(), "817svc" + Guid.NewGuid().ToString("N"));
            string Common = D.CommonDataPath, Log = D.LogPath, Z = D.ZKorrFactBinFileName, X = D.XKorrFactBinFileName, XC = D.XKorrCustBinFileName, K = D.KalibBinFileName;
            try
            {
                D.CommonDataPath = Path.Combine(Tmp, "data");
                D.LogPath = Path.Combine(D.CommonDataPath, "Log");
                D.ZKorrFactBinFileName = Path.Combine(D.CommonDataPath, "ZKorrFact.bin");
                D.XKorrFactBinFileName = Path.Combine(D.CommonDataPath, "XKorrFact.bin");
                D.XKorrCustBinFileName = Path.Combine(D.CommonDataPath, "XKorrCust.bin");
                D.KalibBinFileName = Path.Combine(D.CommonDataPath, "Kalib.bin");
                string Usb = Path.Combine(Tmp, "usb");
                string Ini = Path.Combine(D.CommonDataPath, D.ShortPrjName + ".ini");
                Directory.CreateDirectory(D.LogPath);
                Directory.CreateDirectory(Usb);
                File.WriteAllText(Ini, "[Messparameter]\r\nEinheit=1\r\n");
                File.WriteAllBytes(D.ZKorrFactBinFileName, new byte[] { 1, 2, 3 });
                File.WriteAllBytes(D.XKorrFactBinFileName, new byte[] { 4, 5 });
                File.WriteAllBytes(D.KalibBinFileName, new byte[] { 6 });
                File.WriteAllText(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt"), "Calibration Range");
                File.WriteAllText(Path.Combine(D.LogPath, "Batt.log"), "050 %");

                Assert.Equal(-1, D.ServiceImport(Usb));
                Assert.Equal(6, D.ServiceExport(Usb));
                Assert.True(File.Exists(Path.Combine(D.ServiceDir(Usb), "Log", "Batt.log")));

                File.WriteAllText(Ini, "[Messparameter]\r\nEinheit=0\r\n");
                File.Delete(D.ZKorrFactBinFileName);
                File.WriteAllBytes(D.XKorrFactBinFileName, new byte[] { 9 });
                File.Delete(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt"));
                File.Delete(Path.Combine(D.LogPath, "Batt.log"));

                Assert.Equal(5, D.ServiceImport(Usb));
                Assert.Equal("[Messparameter]\r\nEinheit=1\r\n", File.ReadAllText(Ini));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(D.ZKorrFactBinFileName));
                Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(D.XKorrFactBinFileName));
                Assert.Equal(new byte[] { 6 }, File.ReadAllBytes(D.KalibBinFileName));
                Assert.True(File.Exists(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt")));
                // the logs stay on the stick
                Assert.False(File.Exists(Path.Combine(D.LogPath, "Batt.log")));
            }
            finally
            {
                D.CommonDataPath = Common; D.LogPath = Log; D.ZKorrFactBinFileName = Z; D.XKorrFactBinFileName = X; D.XKorrCustBinFileName = XC; D.KalibBinFileName = K;
                if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
            }
        }
    }
}
