/*
 * Checks the idle timers and the automatic display brightness kept in D. The timer test sets
 * EingabeTick to 1000 and gives RuheMs absolute ticks, so the idle time is that tick minus 1000
 * and the limits fall exactly on 5 and 15 minutes. The brightness test sends FT260 sensor readings
 * through HelligkeitAuto, AutoHelligkeit and HellLesung with the log redirected to a temp
 * directory. Both tests save every setting they touch and restore it in finally.
 */
using System;
using System.IO;
using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class AnzeigeTests
    {
        [Fact]
        public void IdleTime_ReachesDisplayAndPcOffLimits_ZeroNever_MovingColumnRestarts()
        {
            D.tDisplayAutoOff Disp = D.DisplayAutoOff;
            D.tPcAutoOff Pc = D.PcAutoOff;
            bool Motor = DM.MotorLäuft;
            try
            {
                D.DisplayAutoOff = D.tDisplayAutoOff.do5min;
                D.PcAutoOff = D.tPcAutoOff.po15min;
                D.EingabeTick = 1000;
                // One millisecond short of 5 minutes idle does not switch the display off; exactly
                // 300000 ms does.
                int Ruhe = D.RuheMs(1000 + 5 * 60000 - 1);
                Assert.False(D.DisplayAutoOffErreicht(Ruhe));
                Ruhe = D.RuheMs(1000 + 5 * 60000);
                Assert.True(D.DisplayAutoOffErreicht(Ruhe));
                Assert.False(D.PcAutoOffErreicht(Ruhe));
                Assert.True(D.PcAutoOffErreicht(D.RuheMs(1000 + 15 * 60000)));

                D.DisplayAutoOff = D.tDisplayAutoOff.doOff;
                D.PcAutoOff = D.tPcAutoOff.poOff;
                Assert.Equal("Aus", D.aDisplayAutoOff[(int)D.DisplayAutoOff].Label);
                Assert.Equal("Aus", D.aPcAutoOff[(int)D.PcAutoOff].Label);
                // With Aus selected no idle time is enough, not even int.MaxValue ms.
                Assert.False(D.DisplayAutoOffErreicht(int.MaxValue));
                Assert.False(D.PcAutoOffErreicht(int.MaxValue));

                // while the column moves the idle time starts again
                DM.MotorLäuft = true;
                // A call while the motor runs returns 0 and restarts the count from that tick, so
                // a minute later without motion the idle time is 60000 ms.
                Assert.Equal(0, D.RuheMs(1000 + 60 * 60000));
                DM.MotorLäuft = false;
                Assert.Equal(60000, D.RuheMs(1000 + 61 * 60000));
            }
            finally
            {
                D.DisplayAutoOff = Disp; D.PcAutoOff = Pc; DM.MotorLäuft = Motor;
            }
        }

        [Fact]
        public void AutoBrightness_FollowsSensorWithHysteresisAndAveraging_LogsEachChange()
        {
            string Tmp = Path.Combine(Path.GetTempPath(), "817hell" + Guid.NewGuid().ToString("N"));
            string Log = D.LogPath;
            bool Hyst = D.HellHyst, Fast = D.HellSensorFast;
            int Proz = D.HellHystProz, Sensor = FT260.SensorBrightness;
            byte Lcd = FT260.Brightness, Brightness = D.Brightness;
            try
            {
                D.LogPath = Tmp;
                D.StartBrightLog();
                D.HellZurücksetzen();
                D.HellHyst = false;
                D.HellSensorFast = true;
                D.Brightness = 70;
                FT260.SensorBrightness = 40;
                Assert.Equal(40, D.HelligkeitAuto());
                Assert.Equal(40, FT260.Brightness);
                D.HelligkeitAuto();
                FT260.SensorBrightness = 3;
                D.HelligkeitAuto();
                Assert.Equal(10, FT260.Brightness);
                // The automatic value goes to the LCD only; the user's setting D.Brightness stays
                // 70.
                Assert.Equal(70, D.Brightness);
                // Three calls, the middle one with an unchanged reading, leave two lines in the
                // log.
                Assert.Equal(2, File.ReadAllLines(Directory.GetFiles(Tmp, "Bright_*.log")[0]).Length);

                // with hysteresis only a move of more than HellHystProz % from the applied reading counts
                D.HellHyst = true;
                D.HellHystProz = 10;
                // A return of -1 leaves the brightness unchanged: 13 stays inside the band, while
                // 14 leaves it and is returned.
                Assert.Equal(-1, D.AutoHelligkeit(13));
                Assert.Equal(14, D.AutoHelligkeit(14));

                // not fast: the mean of the last readings
                D.HellZurücksetzen();
                D.HellSensorFast = false;
                D.HellLesung(30);
                // The mean of the two readings since the reset: (30 + 60) / 2 = 45.
                Assert.Equal(45, D.HellLesung(60));
            }
            finally
            {
                D.StopBrightLog();
                D.HellZurücksetzen();
                D.LogPath = Log; D.HellHyst = Hyst; D.HellSensorFast = Fast; D.HellHystProz = Proz;
                FT260.SensorBrightness = Sensor; FT260.Brightness = Lcd; D.Brightness = Brightness;
                if (Directory.Exists(Tmp)) Directory.Delete(Tmp, true);
            }
        }
    }
}
