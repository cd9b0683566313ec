/*
 * Tests two static helpers of Tools: the decimal separator swap in Cfg and the text lookup in
 * Translate. Both tests change shared static state, so each saves the old values first and
 * restores them in finally; the "D" collection keeps them from running in parallel with the other
 * tests in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class ToolsTests
    {
        [Fact]
        public void CtrlDecSep_ReplacesTheFirstSeparatorByTheChosenOne()
        {
            string alt = Tools.Cfg.DecSep;
            try
            {
                Tools.Cfg.DecSep = ",";
                Assert.Equal("1,5", Tools.Cfg.CtrlDecSep("1.5"));
                // Only the first separator is swapped: "1.2.3" becomes "1,2.3".
                Assert.Equal("1,2.3", Tools.Cfg.CtrlDecSep("1.2.3"));
                Tools.Cfg.DecSep = ".";
                Assert.Equal("1.5", Tools.Cfg.CtrlDecSep("1,5"));
            }
            finally { Tools.Cfg.DecSep = alt; }
        }

        [Fact]
        public void RecordedTextWithFieldIsFoundByTheLookup()
        {
            // record mode writes "~Menge#Feld" to the German file, the lookup then finds its key
            BindingFlags Stat = BindingFlags.NonPublic | BindingFlags.Static;
            // Both fields are private static, so they are reached by reflection; a renamed field
            // makes GetField return null and the test fail.
            FieldInfo Ini = typeof(Tools.Translate).GetField("LngIni", Stat), Create = typeof(Tools.Translate).GetField("CreateLngFile", Stat);
            object AltIni = Ini.GetValue(null);
            string AltLng = Tools.Translate.ActLanguage, Datei = Path.Combine(Path.GetTempPath(), "817-" + Guid.NewGuid().ToString("N") + ".LLNG");
            try
            {
                // A fresh temp file keeps recorded entries out of the real language file.
                Ini.SetValue(null, new Tools.IniFile(Datei));
                Tools.Translate.ActLanguage = "Deutsch";
                Create.SetValue(null, true);
                // Run once with recording on and once with it off; both times the expected text is
                // "~Menge#Feld" without its "~" and "#".
                Assert.Equal("MengeFeld", Tools.Translate.TranslateString("~Menge#Feld"));
                Create.SetValue(null, false);
                Assert.Equal("MengeFeld", Tools.Translate.TranslateString("~Menge#Feld"));
            }
            finally
            {
                Create.SetValue(null, false);
                Ini.SetValue(null, AltIni);
                Tools.Translate.ActLanguage = AltLng;
                ((Dictionary<string, string>)typeof(Tools.Translate).GetField("LngTmp", Stat).GetValue(null)).Remove("MengeFeld");
                File.Delete(Datei);
            }
        }
    }
}
