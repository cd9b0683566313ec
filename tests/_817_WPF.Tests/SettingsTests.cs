using System;
using System.IO;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>
    /// The settings file (D.LoadIni/SaveIni through Tools.IniFile and libkernel32.so), the factory
    /// reset and the password checks. Each test works in its own temp folder as D.CommonDataPath;
    /// the settings as they were are kept in another temp folder and loaded back at the end.
    /// </summary>
    [Collection("D")]
    public class SettingsTests : IDisposable
    {
        readonly string AltPath = D.CommonDataPath;
        readonly string Sicherung = TempOrdner();
        readonly string Ordner = TempOrdner();

        static string TempOrdner()
        {
            return Path.Combine(Path.GetTempPath(), "817-" + Guid.NewGuid().ToString("N"));
        }

        public SettingsTests()
        {
            D.CommonDataPath = Sicherung;
            D.SaveIni();
            D.CommonDataPath = Ordner;
        }

        public void Dispose()
        {
            D.CommonDataPath = Sicherung;
            D.LoadIni();
            D.CommonDataPath = AltPath;
            foreach (string o in new[] { Sicherung, Ordner }) if (Directory.Exists(o)) Directory.Delete(o, true);
        }

        [Fact]
        public void SavedSettingsComeBackAfterLoadIni()
        {
            D.Einheit = D.tEinheit.eInch;
            D.Passwortschutz = true;
            D.AlphaWrkst = 12.25;
            D.SerialNo = 12345678;
            D.TempOffset = new short[] { 3, -4 };
            D.ProtKommentar = "Zeile 1\r\nZeile 2";
            D.Ew = true;
            D.SaveIni();
            Assert.True(File.Exists(Path.Combine(Ordner, D.ShortPrjName + ".ini")));

            D.Einheit = D.tEinheit.eMm;
            D.Passwortschutz = false;
            D.AlphaWrkst = 0;
            D.SerialNo = 0;
            D.TempOffset = new short[] { 0, 0 };
            D.ProtKommentar = "";
            D.Ew = false;
            D.LoadIni();

            Assert.Equal(D.tEinheit.eInch, D.Einheit);
            Assert.True(D.Passwortschutz);
            Assert.Equal(12.25, D.AlphaWrkst);
            Assert.Equal(12345678u, D.SerialNo);
            Assert.Equal(new short[] { 3, -4 }, D.TempOffset);
            Assert.Equal("Zeile 1\r\nZeile 2", D.ProtKommentar);
            Assert.True(D.Ew);
        }

        [Fact]
        public void MissingIniOrUnreadableValueGivesTheDefaults()
        {
            D.Einheit = D.tEinheit.eInch;
            D.Sprache = "Englisch";
            D.Brightness = 33;
            D.StartConfig = false;
            D.LoadIni();
            Assert.Equal(D.tEinheit.eMm, D.Einheit);
            Assert.Equal("Deutsch", D.Sprache);
            Assert.Equal(80, D.Brightness);
            Assert.True(D.StartConfig);

            Directory.CreateDirectory(Ordner);
            Tools.IniFile Ini = new Tools.IniFile(D.IniFileName());
            Ini["Messparameter"][true, "Einheit", ""] = "eYard";
            Ini["Messparameter"][true, "Auflösung", ""] = "17";
            Ini["Geräteeinstellungen"][true, "Brightness", ""] = "300";
            D.Einheit = D.tEinheit.eInch;
            D.LoadIni();
            Assert.Equal(D.tEinheit.eMm, D.Einheit);
            Assert.Equal(D.tAuflösung.a001, D.Auflösung);
            Assert.Equal(80, D.Brightness);
        }

        [Fact]
        public void FactoryResetRestoresTheFactoryFileButKeepsTheDeviceData()
        {
            // factory file as "save as factory" makes it: the settings saved, then copied
            D.Einheit = D.tEinheit.eMm;
            D.Signalton = true;
            D.SerialNo = 1;
            D.sDateKorr = "01.01.2020";
            D.SaveIni();
            File.Copy(D.IniFileName(), Path.Combine(Ordner, D.ShortPrjName + "Factory.ini"));

            D.Einheit = D.tEinheit.eInch;
            D.Signalton = false;
            D.SerialNo = 4711;
            D.ArticleNo = D.tArticleNo.an1000;
            D.sDateKorr = "24.12.2025";
            D.StartConfig = false;
            D.SaveIni();

            D.Werkseinstellungen();

            Assert.Equal(D.tEinheit.eMm, D.Einheit);
            Assert.True(D.Signalton);
            Assert.Equal(4711u, D.SerialNo);
            Assert.Equal(D.tArticleNo.an1000, D.ArticleNo);
            Assert.Equal("24.12.2025", D.sDateKorr);
            Assert.True(D.StartConfig);
            // and it is saved so
            D.SerialNo = 0;
            D.Einheit = D.tEinheit.eInch;
            D.LoadIni();
            Assert.Equal(4711u, D.SerialNo);
            Assert.Equal(D.tEinheit.eMm, D.Einheit);

            // no factory file ("save as factory" never used): the defaults, the device data and
            // the service password stay
            File.Delete(Path.Combine(Ordner, D.ShortPrjName + "Factory.ini"));
            D.Signalton = false;
            D.SaveIni();
            new Tools.IniFile(D.IniFileName())["Service"][true, "PasswortJalrelix", ""] = "Geheim1";
            D.Werkseinstellungen();
            Assert.True(D.Signalton);
            Assert.Equal(4711u, D.SerialNo);
            Assert.Equal("Geheim1", D.ServicePasswortJalrelix);
        }

        [Fact]
        public void OkAndXLeadBackToTheCallingMenu()
        {
            D.tMenü AltCall = D.CallMenü, AltProg = D.ProgSelectCallMenü;
            try
            {
                Assert.Equal(D.tMenü.mMain, D.Aufrufer(D.tMenü.mMenü));
                Assert.Equal(D.tMenü.mMenü, D.Aufrufer(D.tMenü.mMenüGeräteeinstellungen));
                Assert.Equal(D.tMenü.mMenüKorrekturen, D.Aufrufer(D.tMenü.mMenüTempKomp));
                Assert.Equal(D.tMenü.mServiceLog, D.Aufrufer(D.tMenü.mServiceDauermess));
                Assert.Equal(D.tMenü.mMain, D.Aufrufer(D.tMenü.mStartConfig));
                // pages with several callers go back to the one they came from
                D.CallMenü = D.tMenü.mMenüService;
                Assert.Equal(D.tMenü.mMenüService, D.Aufrufer(D.tMenü.mXKorrektur));
                D.ProgSelectCallMenü = D.tMenü.mMenü;
                Assert.Equal(D.tMenü.mMenü, D.Aufrufer(D.tMenü.mProgSelect));
                Assert.Equal(D.tMenü.mProgSelect, D.Aufrufer(D.tMenü.mProgEdit));
            }
            finally { D.CallMenü = AltCall; D.ProgSelectCallMenü = AltProg; }
        }

        [Fact]
        public void PasswordChecksLetOnlyTheSetPasswordsPass()
        {
            // no service password in the settings file: both stay null, so no typed text (PageMenüMain
            // compares the text with them), not even an empty one, passes
            D.LoadIni();
            Assert.Null(D.ServicePasswortBrineren);
            Assert.Null(D.ServicePasswortJalrelix);

            Directory.CreateDirectory(Ordner);
            new Tools.IniFile(D.IniFileName())["Service"][true, "PasswortJalrelix", ""] = "Geheim1";
            D.LoadIni();
            Assert.Equal("Geheim1", D.ServicePasswortJalrelix);
            Assert.Null(D.ServicePasswortBrineren);
            // saving keeps it in the file
            D.SaveIni();
            D.LoadIni();
            Assert.Equal("Geheim1", D.ServicePasswortJalrelix);

            // lock at start: only the password of the device settings, when protection is on
            D.Passwortschutz = true;
            D.Passwort = "abc";
            Assert.True(D.PasswortRichtig("abc"));
            Assert.False(D.PasswortRichtig(""));
            Assert.False(D.PasswortRichtig("ABC"));
        }
    }
}
