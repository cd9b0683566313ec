/*
 * Tests DM, the link to the column, on its own. The tests cover unit conversion of raw values, the
 * Z and X correction tables, temperature compensation, the action queue with its round trip
 * through the simulated column, and the loss of actions while disconnected. Verbinden powers the
 * simulated column, clears both Z tables and opens the port, and Takte runs DM.Zyklus a given
 * number of times wherever an action or reply has to pass. Every test that changes D or DM state
 * puts it back in finally.
 */
using System.Collections.Generic;
using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class DMTests
    {
        static void Takte(int n) { for (int i = 0; i < n; i++) DM.Zyklus(); }

        /// <summary>Eine frisch eingeschaltete simulierte Säule, verbunden und ihre Antworten gelesen.</summary>
        static void Verbinden()
        {
            Säule.Einschalten(100);
            DM.LstZKorr[0].Clear(); DM.LstZKorr[1].Clear();
            Assert.True(DM.Open("COM7"));
            Takte(2);
        }

        [Fact]
        public void Conversions_EachResolutionInMmAndInch_BothWays()
        {
            string Sep = Tools.Cfg.DecSep; D.tEinheit E = D.Einheit; D.tAuflösung A = D.Auflösung;
            try
            {
                Tools.Cfg.DecSep = ".";
                // 1234321 raw = 123.4321 mm = 4.859531 inch, rounded to the step of each resolution
                string[,] s = { { "123.4", "4.860" }, { "123.45", "4.860" }, { "123.43", "4.8596" }, { "123.430", "4.8596" }, { "123.432", "4.85952" } };
                int[,] r = { { 1234000, 1234440 }, { 1234500, 1234440 }, { 1234300, 1234338 }, { 1234300, 1234338 }, { 1234320, 1234318 } };
                for (int a = 0; a < 5; a++)
                    for (int e = 0; e < 2; e++)
                    {
                        D.Auflösung = (D.tAuflösung)a; D.Einheit = (D.tEinheit)e;
                        Assert.Equal(s[a, e], DM.RohToUnitString(1234321));
                        Assert.Equal("-" + s[a, e], DM.RohToUnitString(-1234321));
                        Assert.Equal(r[a, e], DM.UnitStringToRoh(s[a, e]));
                        Assert.Equal(s[a, e], DM.RohToUnitString(DM.UnitStringToRoh(s[a, e])));
                        Assert.Equal(double.Parse(s[a, e], System.Globalization.CultureInfo.InvariantCulture), DM.RohToUnit(1234321));
                    }
                D.Einheit = D.tEinheit.eInch;
                Assert.Equal(254000, DM.UnitToRoh(1));
                Assert.Equal(12.5, DM.RohToMm(DM.mmToRoh(12.5)));
                // int.MaxValue is the no-value marker both ways: it formats as an empty string,
                // and text that can't be parsed returns it.
                Assert.Equal("", DM.RohToUnitString(int.MaxValue));
                Assert.Equal(int.MaxValue, DM.UnitStringToRoh("abc"));
                Tools.Cfg.DecSep = ",";
                Assert.Equal("4,85952", DM.RohToUnitString(1234321));
            }
            finally { Tools.Cfg.DecSep = Sep; D.Einheit = E; D.Auflösung = A; }
        }

        [Fact]
        public void ZCorrectionTables_ChangeTheColumnHeight_AsTheCorrectionModeSays()
        {
            bool W = D.WerksKorrektur; D.tAnwenderKorrektur K = D.AnwenderKorrektur;
            try
            {
                Verbinden();
                DM.AddNextAction(DM.tAction.aStartReferenceDrive);
                Takte(1000);
                Assert.True(DM.Referenziert);
                // the scale reads 0.01 mm too much at 100 mm; the factory table knows it, the customer table adds 0.005 mm
                Säule.Skalenfehler = z => z * 1e-4;
                // Index 0 is the factory table and 1 the customer table. The factory table rises
                // linearly to 200 at 200 mm, giving 100 at 100 mm, which brings the position back
                // to 1000000.
                DM.LstZKorr[0] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 0, iAbweichungRoh = 0 }, new XKorrZeile { iMaschinenPosRoh = 2000000, iAbweichungRoh = 200 } };
                // The customer row holding int.MaxValue is passed over, as the later result 999950
                // shows: the rows at 0 and 300 mm both hold 50.
                DM.LstZKorr[1] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 0, iAbweichungRoh = 50 }, new XKorrZeile { iMaschinenPosRoh = 500000, iAbweichungRoh = int.MaxValue }, new XKorrZeile { iMaschinenPosRoh = 3000000, iAbweichungRoh = 50 } };
                // Handrad moves relative to the reference at 20 mm, so +80 mm puts the ball centre
                // at 100 mm.
                Säule.Handrad(80);     // Kugelmitte bei 100 mm
                D.WerksKorrektur = false; D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone;
                Takte(1);
                Assert.Equal(1000100, DM.RohPos);
                Assert.Equal(1000100, DM.Pos);
                D.WerksKorrektur = true;
                Takte(1);
                Assert.Equal(1000000, DM.Pos);
                D.AnwenderKorrektur = D.tAnwenderKorrektur.akX;
                Takte(1);
                // akX leaves the customer Z table out; only akZX below applies it.
                Assert.Equal(1000000, DM.Pos);
                // the perpendicularity from the main screen loses the X tables' deviations at the height: factory 0.002, customer 0.001 mm
                DM.LstXKorrektur[0] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 0, iAbweichungRoh = 0 }, new XKorrZeile { iMaschinenPosRoh = 2000000, iAbweichungRoh = 40 } };
                DM.LstXKorrektur[1] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 0, iAbweichungRoh = 10 }, new XKorrZeile { iMaschinenPosRoh = 2000000, iAbweichungRoh = 10 } };
                // At 100 mm the X tables give 20 (factory, half of 40) and 10 (customer), so 100 -
                // 20 - 10 = 70.
                Assert.Equal(70, DM.XKorrigiert(1000000, 100));
                D.AnwenderKorrektur = D.tAnwenderKorrektur.akZX;
                Takte(1);
                Assert.Equal(999950, DM.Pos);
                // beyond the last point the last deviation holds; under two points there is no correction
                Assert.Equal(3000000 - 200 - 50, DM.Korrigiert(3000000));
                DM.LstZKorr[0].RemoveAt(1);
                // With one factory row left, only the customer's 50 is taken off.
                Assert.Equal(1000000 - 50, DM.Korrigiert(1000000));
            }
            finally { D.WerksKorrektur = W; D.AnwenderKorrektur = K; DM.LstZKorr[0].Clear(); DM.LstZKorr[1].Clear(); DM.LstXKorrektur[0].Clear(); DM.LstXKorrektur[1].Clear(); DM.Close(); }
        }

        [Fact]
        public void WorkpieceTemperature_RefersTheHeightTo20Degrees_AnEmptyEntryLeavesItOut()
        {
            bool W = D.WerksKorrektur; D.tAnwenderKorrektur K = D.AnwenderKorrektur; D.tTempKomp T = D.TempKomp; double A = D.AlphaWrkst, Tw = D.TempWrkst;
            try
            {
                D.WerksKorrektur = false; D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone; D.TempKomp = D.tTempKomp.tkWerkstück;
                // steel at 30 °C: 100 mm read 0.0115 mm long
                D.AlphaWrkst = 11.5; D.TempWrkst = 30;
                // 1000000 × 11.5e-6 × (30 - 20) = 115 raw, which is subtracted to give 999885.
                Assert.Equal(999885, DM.Korrigiert(1000000));
                // int.MaxValue: an empty entry on PageMenüTempKomp
                D.TempWrkst = int.MaxValue;
                Assert.Equal(1000000, DM.Korrigiert(1000000));
                // An empty alpha, marked by int.MaxValue, leaves the compensation out just as an
                // empty temperature does.
                D.TempWrkst = 30; D.AlphaWrkst = int.MaxValue;
                Assert.Equal(1000000, DM.Korrigiert(1000000));
            }
            finally { D.WerksKorrektur = W; D.AnwenderKorrektur = K; D.TempKomp = T; D.AlphaWrkst = A; D.TempWrkst = Tw; }
        }

        [Fact]
        public void Actions_RoundTripThroughTheColumn()
        {
            string Dat = D.sDateKorr; uint Sn = D.SerialNo;
            List<DM.tAction> Antworten = new List<DM.tAction>();
            System.Action<DM.tAction> h = a => Antworten.Add(a);
            DM.Antwort += h;
            try
            {
                Verbinden();
                Assert.Equal("817 Pillar 1.00", DM.Version);
                // Everything is queued first. One cycle below is enough for the column to hold the
                // serial number and for KorrState to report the tables as sent.
                DM.AddNextUIntAction(DM.tAction.aSetSerialNo, 12345678);
                DM.LstXKorrektur[0] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 5, iAbweichungRoh = 6 } };
                DM.SendXKorrData(false);
                // the factory Z table goes with its new date (PageZKorrektur.CloseOk), as the X table does
                D.sDateKorr = "13.12.2026";
                DM.LstZKorr[0] = new List<XKorrZeile> { new XKorrZeile { iMaschinenPosRoh = 100000, iAbweichungRoh = -12 }, new XKorrZeile { iMaschinenPosRoh = 3000000, iAbweichungRoh = 34 } };
                DM.SendZKorrData(false);
                Takte(1);
                Assert.Equal(12345678u, Säule.SerialNo);
                Assert.True(DM.KorrState);
                // read back into the program
                DM.LstZKorr[0] = new List<XKorrZeile>();
                // The local copies are blanked so the values asserted after the next cycle can
                // only have come back from the column.
                D.sDateKorr = ""; D.SerialNo = 0;
                DM.AddNextParamAction(DM.tAction.aGetAllZCorrFacts, new byte[1], 1);
                DM.GetAllParams();
                Takte(1);
                Assert.Equal(2, DM.LstZKorr[0].Count);
                Assert.Equal(3000000, DM.LstZKorr[0][1].iMaschinenPosRoh);
                Assert.Equal(-12, DM.LstZKorr[0][0].iAbweichungRoh);
                Assert.Equal("13.12.2026", D.sDateKorr);
                Assert.Equal(12345678u, D.SerialNo);
                // The Antwort handler saw replies to both the read request and the earlier X table
                // send.
                Assert.Contains(DM.tAction.aGetAllZCorrFacts, Antworten);
                Assert.Contains(DM.tAction.aSetAllXCorrFacts, Antworten);
            }
            finally { DM.Antwort -= h; D.sDateKorr = Dat; D.SerialNo = Sn; DM.LstZKorr[0].Clear(); DM.LstXKorrektur[0].Clear(); DM.Close(); }
        }

        [Fact]
        public void DiagnosticsParameters_DecimalOrHexBytes_LargerRefused()
        {
            // Spaces and commas both separate the values, and 0x marks hex, so "0x10" is 16.
            Assert.Equal(new byte[] { 1, 16, 255 }, DM.TextToPars("1 0x10,255"));
            // A value above a byte throws an overflow instead of being cut down.
            Assert.Throws<System.OverflowException>(() => DM.TextToPars("300"));
        }

        [Fact]
        public void ActionSentWhileNotConnected_IsLostAndLogged()
        {
            List<string> Log = new List<string>();
            System.Action<string> h = s => Log.Add(s);
            DM.Log += h;
            try
            {
                Säule.Einschalten(100);
                DM.Close();
                // The action is queued while the port is closed; the cycles drop it and write a
                // log line instead of keeping it.
                DM.AddNextUIntAction(DM.tAction.aSetSerialNo, 4711);
                Takte(3);
                Assert.False(DM.Connected);
                Assert.Contains("nicht verbunden: aSetSerialNo", Log);
                DM.Open("COM7");
                Takte(3);
                // After reconnecting, the column still has serial 0, so the lost action was not
                // sent later.
                Assert.Equal(0u, Säule.SerialNo);
            }
            finally { DM.Log -= h; DM.Close(); }
        }
    }
}
