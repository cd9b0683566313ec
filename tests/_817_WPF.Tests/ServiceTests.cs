/*
 * Tests service functions against simulated hardware: battery states from D.BattLesen, the power
 * button handling in BMC driven by calling its private timer handler through reflection, service
 * export and import of settings and correction tables, a firmware update of the column and then
 * the desktop unit, and test parameters sent to the column. Each test saves the static values it
 * changes and restores them in finally. The "D" collection keeps it from running in parallel with
 * other classes that share those statics.
 */
using System;
using System.Collections.Generic;
using System.Threading;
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
            // Every static value changed below is captured here and written back in finally.
            int Act = FT260.BattValAct, Max = FT260.BattValMax, Err = FT260.ReadBattError, Alt = D.BattZustandAlt, ProzAlt = D.BattProzAlt;
            try
            {
                FT260.PowerAdapterPresent = false;
                FT260.ReadBattError = 0;
                // With full scale 1000, BattValAct maps directly to per mille: 500 gives 50 %.
                FT260.BattValMax = 1000;
                D.BattZustandAlt = D.BattNormal;
                int Proz;

                FT260.BattValAct = 500;
                Assert.Equal(D.BattNormal, D.BattLesen(out Proz));
                Assert.Equal(50, Proz);
                FT260.BattValAct = 80;
                // 80 of 1000 is 8 % and gives −3; 20 of 1000 is 2 % and gives −2.
                Assert.Equal(-3, D.BattLesen(out Proz));
                Assert.Equal(8, Proz);
                FT260.BattValAct = 20;
                Assert.Equal(-2, D.BattLesen(out Proz));
                Assert.Equal(2, Proz);

                // a read error is reported, keeps the last percentage and does not end the empty state
                FT260.ReadBattError = 0x0102;
                // Any non-zero read error gives −1, and Proz keeps the last value (2 %) instead of
                // being recalculated.
                Assert.Equal(-1, D.BattLesen(out Proz));
                Assert.Equal(2, Proz);
                FT260.ReadBattError = 0;
                // With the error gone the battery is still at 2 %, so the state returns to −2.
                Assert.Equal(-2, D.BattLesen(out Proz));

                // charged again: one "normal again", then normal
                FT260.PowerAdapterPresent = true;
                FT260.BattValAct = 600;
                // With the adapter present and 60 %, the first call reports −4 once, and the next
                // call BattNormal, because BattZustandAlt now holds the previous state.
                Assert.Equal(-4, D.BattLesen(out Proz));
                Assert.Equal(D.BattNormal, D.BattLesen(out Proz));

                // no full-scale value from the unit is a read error, not a division by zero
                FT260.BattValMax = 0;
                // Full scale 0 is treated as a read error (−1) before any percentage is computed.
                Assert.Equal(-1, D.BattLesen(out Proz));
            }
            finally
            {
                FT260.PowerAdapterPresent = Adapter;
                FT260.BattValAct = Act; FT260.BattValMax = Max; FT260.ReadBattError = Err; D.BattZustandAlt = Alt; D.BattProzAlt = ProzAlt;
            }
        }

        static void SetBmcField(string Name, object Val)
        {
            // Sets a private static field of BMC by name; if the field is renamed, GetField
            // returns null and the test fails with a NullReferenceException.
            typeof(BMC).GetField(Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Val);
        }

        static void BmcTick()
        {
            // Calls the private timer handler directly, with a null sender, so each test step runs
            // exactly one tick.
            typeof(BMC).GetMethod("TimerRead_Tick", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void PowerButton_HeldOver3s_AsksForShutdownAndNoShutDownKeepsTheMachineOn()
        {
            bool NoShutDown = D.NoShutDown;
            try
            {
                // Keeps the long-press path from sending the shutdown command or shutting Windows
                // down.
                D.NoShutDown = true;
                Assert.True(BMC.Init());
                // Stops the real timer so only BmcTick drives the handler.
                BMC.StopTimerRead();
                // the first 5 s after the start are ignored
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, true);
                lock (D.LstPostMessages) D.LstPostMessages.Clear();
                BmcTick();
                Assert.Empty(PostedGpio0());
                // Moves the start tick 5.1 s into the past so the next tick is outside the ignored
                // window without waiting.
                SetBmcField("TimerReadStartTick", Environment.TickCount - 5100);
                BmcTick();
                // Drops whatever the first accepted tick posted, so only the button edges below
                // are counted.
                lock (D.LstPostMessages) D.LstPostMessages.Clear();
                lock (FT260.LstUartCmds) FT260.LstUartCmds.Clear();

                // pressed: bit 0 low, the main window gets the edge (wParam 0) and asks
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, false);
                BmcTick();
                BmcTick();
                // Two ticks with the button pressed give exactly one message with wParam 0.
                Assert.Equal(new[] { 0 }, PostedGpio0());
                Assert.False(BMC.State_GPIO0_Int_OnOff);

                // held over 3 s: the shutdown path (UART 78 to the desktop unit, Windows shutdown)
                // stays off with D.NoShutDown
                SetBmcField("OnOffStartTick", Environment.TickCount - 3100);
                BmcTick();
                // The first byte of each queued UART command is its command code; 78 must not
                // appear.
                Assert.DoesNotContain(FT260.LstUartCmds, c => c[0] == 78);

                // released
                FSCBMCAPI.SetInputBit(FSCBMCAPI.GPIO_Bit.GPIO_0, true);
                BmcTick();
                // Releasing adds wParam 1 after the earlier 0.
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
            // Returns the wParam of each posted GPIO 0 message, in posting order, under the same
            // lock the list is guarded with elsewhere.
            lock (D.LstPostMessages) return D.LstPostMessages.Where(m => m[0] == BMC.WM_BMC_GPIO_0).Select(m => m[1]).ToArray();
        }

        [Fact]
        public void ServiceExportThenImport_RestoresSettingsAndTables()
        {
            string Tmp = Path.Combine(Path.GetTempPath(), "817svc" + Guid.NewGuid().ToString("N"));
            int Hyst = D.HellHystProz;
            // Every path and file name redirected below is saved so the real data files are not
            // touched.
            string Common = D.CommonDataPath, Log = D.LogPath, Z = D.ZKorrFactBinFileName, ZC = D.ZKorrCustBinFileName, X = D.XKorrFactBinFileName, XC = D.XKorrCustBinFileName, K = D.KalibBinFileName;
            // Keeps the list objects themselves; the test assigns new lists, so the saved ones
            // stay unchanged for restoring.
            List<XKorrZeile> XAlt = DM.LstXKorrektur[0], ZCAlt = DM.LstZKorr[1], KAlt = DM.LstKalib;
            try
            {
                D.CommonDataPath = Path.Combine(Tmp, "data");
                D.LogPath = Path.Combine(D.CommonDataPath, "Log");
                D.ZKorrFactBinFileName = Path.Combine(D.CommonDataPath, "ZKorrFact.bin");
                D.ZKorrCustBinFileName = Path.Combine(D.CommonDataPath, "ZKorrCust.bin");
                D.XKorrFactBinFileName = Path.Combine(D.CommonDataPath, "XKorrFact.bin");
                D.XKorrCustBinFileName = Path.Combine(D.CommonDataPath, "XKorrCust.bin");
                D.KalibBinFileName = Path.Combine(D.CommonDataPath, "Kalib.bin");
                string Usb = Path.Combine(Tmp, "usb");
                Directory.CreateDirectory(D.LogPath);
                Directory.CreateDirectory(Usb);
                D.HellHystProz = 37;
                // The setting must be written to the ini file before export, or the export would
                // hold the old value.
                D.SaveIni();
                File.WriteAllBytes(D.ZKorrFactBinFileName, new byte[] { 1, 2, 3 });
                DM.LstXKorrektur[0] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 1000000, iAbweichungRoh = 45 } };
                F.SaveLstXKorrBinData(0, D.XKorrFactBinFileName);
                DM.LstKalib = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 500000, iAbweichungRoh = -7 } };
                F.SaveLstKalibBinData(D.KalibBinFileName);
                // The file bytes written from the tables are kept to compare with the files after
                // import.
                byte[] XDatei = File.ReadAllBytes(D.XKorrFactBinFileName), KDatei = File.ReadAllBytes(D.KalibBinFileName);
                File.WriteAllText(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt"), "Calibration Range");
                File.WriteAllText(Path.Combine(D.LogPath, "Batt.log"), "050 %");

                // The folder is still empty, so import finds nothing and returns −1.
                Assert.Equal(-1, D.ServiceImport(Usb));
                Assert.Equal(6, D.ServiceExport(Usb));
                // ServiceDir gives the folder inside the stick path that the export writes to,
                // including a Log subfolder.
                Assert.True(File.Exists(Path.Combine(D.ServiceDir(Usb), "Log", "Batt.log")));

                // Every exported item is changed or deleted after the export, so each check after
                // the import shows that it was restored.
                D.HellHystProz = 5;
                D.SaveIni();
                File.Delete(D.ZKorrFactBinFileName);
                DM.LstXKorrektur[0] = new List<XKorrZeile>();
                F.SaveLstXKorrBinData(0, D.XKorrFactBinFileName);
                DM.LstKalib = new List<XKorrZeile>();
                File.Delete(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt"));
                File.Delete(Path.Combine(D.LogPath, "Batt.log"));

                // Import reports 5 items, one fewer than export, and the log is left on the stick.
                Assert.Equal(5, D.ServiceImport(Usb));
                Assert.Equal(37, D.HellHystProz);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(D.ZKorrFactBinFileName));
                Assert.Equal(XDatei, File.ReadAllBytes(D.XKorrFactBinFileName));
                Assert.Equal(KDatei, File.ReadAllBytes(D.KalibBinFileName));
                // the imported tables are in use at once
                Assert.Equal(45, DM.LstXKorrektur[0].Single().iAbweichungRoh);
                Assert.Equal(-7, DM.LstKalib.Single().iAbweichungRoh);
                Assert.True(File.Exists(Path.Combine(D.CommonDataPath, D.KalibWhFileName + ".txt")));
                // the logs stay on the stick
                Assert.False(File.Exists(Path.Combine(D.LogPath, "Batt.log")));
            }
            finally
            {
                D.HellHystProz = Hyst;
                D.CommonDataPath = Common; D.LogPath = Log; D.ZKorrFactBinFileName = Z; D.ZKorrCustBinFileName = ZC; D.XKorrFactBinFileName = X; D.XKorrCustBinFileName = XC; D.KalibBinFileName = K;
                DM.LstXKorrektur[0] = XAlt; DM.LstZKorr[1] = ZCAlt; DM.LstKalib = KAlt;
                if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
            }
        }

        /// <summary>
        /// Runs n cycles of DM.Zyklus back to back, without waiting.
        /// </summary>
        static void Takte(int n) { for (int i = 0; i < n; i++) DM.Zyklus(); }

        static bool TakteBis(Func<bool> Bis)
        {
            // Up to 2000 cycles with a 1 ms sleep each, so conditions that need time to pass can
            // come true; it returns the final check so the caller can assert on it.
            for (int i = 0; i < 2000 && !Bis(); i++) { DM.Zyklus(); Thread.Sleep(1); }
            return Bis();
        }

        static List<int[]> Tab(params int[] v)
        {
            List<int[]> l = new List<int[]>();
            // Pairs the arguments into rows: Tab(0, 0, 1000000, 12) gives {0, 0} and {1000000,
            // 12}; an odd count throws.
            for (int i = 0; i < v.Length; i += 2) l.Add(new int[] { v[i], v[i + 1] });
            return l;
        }

        /// <summary>
        /// Antworten is filled by the Merken handler under the same lock, so reads lock it too.
        /// </summary>
        static bool Gemeldet(List<DM.tAction> L, DM.tAction a) { lock (L) return L.Contains(a); }

        [Fact]
        public void FirmwareUpdate_ColumnThenDesktopUnit_RunsToReadyAndKeepsTheZAndXTables()
        {
            string Tmp = Path.Combine(Path.GetTempPath(), "817fw" + Guid.NewGuid().ToString("N"));
            // Reading parameters from the column overwrites these static values, so they are saved
            // for finally.
            string Datum = D.sDateKorr; uint Serial = D.SerialNo; D.tArticleNo Art = D.ArticleNo; ushort Fakt = D.TempFaktor; short[] Offs = (short[])D.TempOffset.Clone();
            string DtVersion = FT260.Version, XDatei = D.XKorrFactBinFileName, ZDatei = D.ZKorrFactBinFileName;
            List<DM.tAction> Antworten = new List<DM.tAction>();
            Action<DM.tAction> Merken = a => { lock (Antworten) Antworten.Add(a); };
            try
            {
                Directory.CreateDirectory(Tmp);
                Säule.Einschalten(100);
                // Each table row holds a position and a deviation, both raw.
                Säule.ZTab[0] = Tab(0, 0, 1000000, 12, 2000000, -7);
                Säule.XTab[0] = Tab(0, 0, 3000000, 25);
                Säule.SerialNo = 12345678; Säule.ArticleNo = 8170600; Säule.KalibDatum = "2026-01-02";
                Assert.True(DM.Open("COM7"));
                DM.Antwort += Merken;
                Takte(2);
                // Clears answers from opening the port, so the wait below reacts only to the table
                // reads.
                lock (Antworten) Antworten.Clear();

                // the page's UpdPillar: parameters, measuring off, X and Z tables read
                DM.GetAllParams();
                DM.AddNextAction(DM.tAction.aMeasureOff);
                DM.AddNextParamAction(DM.tAction.aGetAllXCorrFacts, new byte[2], 2);
                DM.AddNextParamAction(DM.tAction.aGetAllZCorrFacts, new byte[1], 1);
                // The Z table is requested last, so its answer means the X table has been read
                // too.
                Assert.True(TakteBis(() => Gemeldet(Antworten, DM.tAction.aGetAllZCorrFacts)));
                // XCorrFactsReaded, ZCorrFactsReaded: the tables as read are kept in their files
                D.XKorrFactBinFileName = Path.Combine(Tmp, "XKorrFact.bin");
                D.ZKorrFactBinFileName = Path.Combine(Tmp, "ZKorrFact.bin");
                F.SaveLstXKorrBinData(0, D.XKorrFactBinFileName);
                F.SaveLstZKorrBinData_(0, D.ZKorrFactBinFileName);

                // ZCorrFactsReaded: the column's firmware goes; its memory is lost
                string Pillar = Path.Combine(Tmp, "Pillar.817P");
                // The first line of the file is the id the column reports after the update
                // (checked below).
                File.WriteAllText(Pillar, "817 Pillar 2.00\r\n" + new string('x', 5000));
                Assert.Equal(0, DM.StartFirmwareUpdate(Pillar));
                // A negative FirmwareProzent marks the end of the update; FirmwareErgebnis 0 means
                // success.
                Assert.True(TakteBis(() => DM.FirmwareProzent < 0));
                Assert.Equal(0, DM.FirmwareErgebnis);
                // The column's Z table is empty after the update, so it must be sent back from the
                // files.
                Assert.Empty(Säule.ZTab[0]);

                // PillarReady and DoSendAllLostFirmwareData: new firmware id, parameters and tables back
                DM.Version = "";
                DM.AddNextAction(DM.tAction.aGetFirmwareId);
                Assert.True(TakteBis(() => DM.Version != ""));
                Assert.Equal("817 Pillar 2.00", DM.Version);
                DM.SetAllParams();
                DM.SendZKorrData(false);
                DM.SendXKorrData(false);
                // The X table is sent last, so its answer means parameters and Z table are through
                // as well.
                Assert.True(TakteBis(() => Gemeldet(Antworten, DM.tAction.aSetAllXCorrFacts)));
                Assert.Equal(new[] { 0, 0, 1000000, 12, 2000000, -7 }, Säule.ZTab[0].SelectMany(z => z).ToArray());
                Assert.Equal(new[] { 0, 0, 3000000, 25 }, Säule.XTab[0].SelectMany(z => z).ToArray());
                Assert.Equal(12345678u, Säule.SerialNo);
                Assert.Equal("2026-01-02", Säule.KalibDatum);
                // The saved files still hold the tables as they were read before the update.
                Assert.Equal(new[] { 0, 0, 1000000, 12, 2000000, -7 }, F.LoadLstBinData(D.ZKorrFactBinFileName).SelectMany(z => new[] { z.iMaschinenPosRoh, z.iAbweichungRoh }).ToArray());
                Assert.Equal(new[] { 0, 0, 3000000, 25 }, F.LoadLstBinData(D.XKorrFactBinFileName).SelectMany(z => new[] { z.iMaschinenPosRoh, z.iAbweichungRoh }).ToArray());

                // XCorrFactsSended: the desktop unit's firmware, progress up to 100 %, then ready
                string Dt = Path.Combine(Tmp, "Desk.DT");
                File.WriteAllText(Dt, "817DTDT 2.00 " + new string('y', 3000));
                int Proz = -1, Result = 99;
                // The desktop update reports progress and its end through events; the event lets
                // the test wait up to 10 s for FirmwareReady.
                ManualResetEventSlim Ready = new ManualResetEventSlim();
                Action<int> P = p => Proz = p;
                Action<int, int> R = (r, b) => { Result = r; Ready.Set(); };
                FT260.FirmwareProgress += P; FT260.FirmwareReady += R;
                try
                {
                    Assert.Equal(0, FT260.FirmwareUpdate(Dt));
                    Assert.True(Ready.Wait(10000));
                }
                finally { FT260.FirmwareProgress -= P; FT260.FirmwareReady -= R; }
                Assert.Equal(0, Result);
                // Proz keeps the last progress value reported, which must be 100.
                Assert.Equal(100, Proz);
                Assert.Equal("DT 2.00", FT260.Version);
            }
            finally
            {
                DM.Antwort -= Merken;
                DM.Close();
                D.sDateKorr = Datum; D.SerialNo = Serial; D.ArticleNo = Art; D.TempFaktor = Fakt; D.TempOffset[0] = Offs[0]; D.TempOffset[1] = Offs[1];
                // Tables and versions filled during this test are cleared so later tests start
                // empty.
                DM.LstZKorr[0].Clear(); DM.LstXKorrektur[0].Clear(); DM.Version = ""; FT260.Version = DtVersion;
                D.XKorrFactBinFileName = XDatei; D.ZKorrFactBinFileName = ZDatei;
                if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
            }
        }

        [Fact]
        public void TestParamsAndSerialNo_AsThePageSendsThem_ReachTheColumn()
        {
            uint Serial = D.SerialNo; D.tArticleNo Art = D.ArticleNo; D.tMwRate Rate = D.MwRateLeerlauf; ushort Fakt = D.TempFaktor; short[] Offs = (short[])D.TempOffset.Clone();
            try
            {
                Säule.Einschalten(100);
                Assert.True(DM.Open("COM7"));
                Takte(2);
                // PageMenüTestParam.HandleOk
                D.SerialNo = 87654321;
                DM.AddNextUIntAction(DM.tAction.aSetSerialNo, D.SerialNo);
                D.ArticleNo = D.tArticleNo.an1000;
                // The article number sent is looked up in D.aArticleNo by the enum value; for
                // an1000 the column receives 8171000.
                DM.AddNextUIntAction(DM.tAction.aSetArticleNo, D.aArticleNo[(int)D.ArticleNo].uiNumber);
                // PageMenüTestParam.CloseOk
                D.MwRateLeerlauf = D.tMwRate.mr50;
                DM.AddNextParamAction(DM.tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateLeerlauf].Rate }, 1);
                D.TempFaktor = 0x1234;
                // Sent low byte first: 0x1234 goes out as 0x34, then 0x12.
                DM.AddNextParamAction(DM.tAction.aSetHeatCorrFact, new byte[] { (byte)(D.TempFaktor & 0xff), (byte)((D.TempFaktor & 0xff00) >> 8) }, 2);
                D.TempOffset[0] = -16;
                // The short is split into two bytes after the leading 1: −16 gives 0xF0 and then
                // 0xFF.
                DM.AddNextParamAction(DM.tAction.aSetHeatCorrOffs, new byte[] { 1, (byte)(D.TempOffset[0] & 0xff), (byte)((D.TempOffset[0] & 0xff00) >> 8) }, 3);
                // Two cycles send all five queued actions before the column values are checked.
                Takte(2);
                Assert.Equal(87654321u, Säule.SerialNo);
                Assert.Equal(8171000u, Säule.ArticleNo);
                Assert.Equal(50, Säule.MwRate);
                Assert.Equal(0x1234, Säule.HeatFact);
                Assert.Equal(-16, Säule.HeatOffs[0]);
                // read back as the update page does before a firmware update
                D.SerialNo = 0; D.ArticleNo = D.tArticleNo.an350;
                DM.GetAllParams();
                Takte(2);
                Assert.Equal(87654321u, D.SerialNo);
                Assert.Equal(D.tArticleNo.an1000, D.ArticleNo);
            }
            finally
            {
                // Closes the port and restores every static value this test changed.
                DM.Close();
                D.SerialNo = Serial; D.ArticleNo = Art; D.MwRateLeerlauf = Rate; D.TempFaktor = Fakt; D.TempOffset[0] = Offs[0]; D.TempOffset[1] = Offs[1];
            }
        }
    }
}
