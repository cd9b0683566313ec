using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace _817_WPF
{
    /// <summary>
    /// Einstellungsdatei, Werkseinstellungen, Hilfe, Service-Passwort, Sprache und Herunterfahren.
    /// </summary>
    public static partial class D
    {
        //-------------------Einstellungsdatei ANFANG--------------------------
        /// <summary>
        /// Abschnitte der Einstellungsdatei: erster Eintrag der Abschnitt, dann die Felder von D,
        /// die darin stehen (Schlüssel = Feldname). Ein neues Einstellungsfeld wird hier ergänzt.
        /// </summary>
        static readonly string[][] aIniFelder =
        {
            new[] { "Messparameter", "Einheit", "EinheitAllowed", "Entprellzeit", "AntastGeschw", "Auflösung", "Abhebung", "Signalton", "WinkelDezimal" },
            new[] { "Geräteeinstellungen", "Sprache", "Passwortschutz", "Passwort", "PcAutoOff", "DisplayAutoOff", "Brightness", "BrightnessAuto", "StartConfig", "Schnelltasten" },
            new[] { "Korrekturen", "AnwenderKorrektur", "TempAnzeigeCelsius", "TempKomp", "AlphaWrkst", "TempWrkst", "sDateKorr" },
            new[] { "Datenübertragung", "DataVerbindung", "DataModus", "EinheitSenden", "DataComPort", "AntChannel", "AntECO", "AntDeviceNr", "AntPairing", "LogDataTransfer", "UsbDrive" },
            new[] { "Protokoll", "ProtHeader1", "ProtHeader2", "ProtHeader3", "ProtArtikel", "ProtBezeichnung", "ProtKommentar", "ProtText1", "ProtText2", "ProtLogo" },
            new[] { "Programme", "ProgVerfahrGeschw", "ProgVerweilzeit" },
            new[] { "MinMax", "SaveMin", "SaveMax", "SaveMid", "SaveMinMax", "MinMaxAbsolut" },
            new[] { "Anzeige", "AutoDistanz", "AutoKette", "TasterDurchmesser", "TasterDurchmesserUnten", "TasterOffset", "DoppeltasterAktiv", "DoppeltasterOben" },
            new[] { "Service", "MwRateLeerlauf", "MwRateMessen", "MiwMwCnt", "Abheben_mm", "AntastFakt", "KalibMwCnt", "KalibDAkkS",
                    "KalibDurchmBohrung", "KalibDurchmWelle", "QuickDeltaPos", "QuickDeltaTime", "DemoAblauf", "Demo", "DiagWin", "WerksKorrektur",
                    "TempFaktor", "TempOffset", "HellHyst", "HellHystProz", "HellSensorFast", "FeinAntasten", "FeinAntastGeschw", "DauerAntasten",
                    "MotorAnlassen", "MesswerteSpeichern", "SerialNo", "ArticleNo", "MessZaehler", "Ew", "NoShutDown", "WasFirmwareUpdate" },
            new[] { "Dauerlauf", "DauerlaufAnzahl", "DauerlaufAnzahlSelected", "DauerlaufDauerSelected", "DauerlaufDoLogBatt", "DauerlaufDoLogTemp",
                    "DauerlaufGeschw", "DauerlaufMinuten" },
            new[] { "Dauermessung", "DauermessAnzahl", "DauermessAnzahlSelected", "DauermessDauerSelected", "DauermessDoLogBatt", "DauermessDoLogMesswerte",
                    "DauermessDoLogTemp", "DauermessGeschwAbh", "DauermessAbheben_mm", "DauermessInterval", "DauermessMinuten" },
            new[] { "Log", "DoLogBatt", "DoLogTemp" },
        };

        /// <summary>
        /// Die Anfangswerte der Felder: sie gelten für jeden Schlüssel, der in der Datei fehlt.
        /// </summary>
        static Dictionary<string, object> IniStandard;
        static string DecSepStandard;

        // nach allen Feldinitialisierungen von D: die Standardwerte merken
        static D()
        {
            StandardMerken();
        }

        public static string IniFileName()
        {
            return Path.Combine(CommonDataPath, ShortPrjName + ".ini");
        }

        static object Kopie(object Wert)
        {
            return Wert is Array ? ((Array)Wert).Clone() : Wert;
        }

        static void StandardMerken()
        {
            IniStandard = new Dictionary<string, object>();
            foreach (string[] a in aIniFelder)
                for (int i = 1; i < a.Length; i++) IniStandard[a[i]] = Kopie(typeof(D).GetField(a[i]).GetValue(null));
            DecSepStandard = Tools.Cfg.DecSep;
        }

        static string IniText(object Wert)
        {
            if (Wert is short[]) return string.Join(";", (short[])Wert);
            if (Wert is int[]) return string.Join(";", (int[])Wert);
            if (Wert is double) return ((double)Wert).ToString("R", CultureInfo.InvariantCulture);
            // Zeilenumbrüche (Kommentar des Protokollkopfs) als \n, da ein Wert eine Zeile ist
            if (Wert is string) return ((string)Wert).Replace("\r\n", "\\n").Replace("\n", "\\n");
            return Convert.ToString(Wert, CultureInfo.InvariantCulture);
        }

        static object IniWert(Type Typ, string s)
        {
            if (Typ == typeof(short[])) return Array.ConvertAll(s.Split(';'), x => short.Parse(x, CultureInfo.InvariantCulture));
            if (Typ == typeof(int[])) return Array.ConvertAll(s.Split(';'), x => int.Parse(x, CultureInfo.InvariantCulture));
            if (Typ == typeof(string)) return s.Replace("\\n", "\r\n");
            if (Typ.IsEnum)
            {
                object e = Enum.Parse(Typ, s);
                if (!Enum.IsDefined(Typ, e)) throw new FormatException(s);
                return e;
            }
            return Convert.ChangeType(s, Typ, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Liest alle Einstellungen aus CommonDataPath\&lt;ShortPrjName&gt;.ini. Fehlt die Datei
        /// oder ein Schlüssel, oder ist ein Wert unlesbar, gilt der Standardwert.
        /// </summary>
        public static void LoadIni()
        {
            Tools.IniFile Ini = new Tools.IniFile(IniFileName());
            foreach (string[] a in aIniFelder)
                for (int i = 1; i < a.Length; i++)
                {
                    FieldInfo f = typeof(D).GetField(a[i]);
                    object Wert = IniStandard[a[i]];
                    string s = Ini[a[0]][true, a[i], ""];
                    if (s != "")
                    {
                        try { Wert = IniWert(f.FieldType, s); }
                        catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException) { }
                    }
                    f.SetValue(null, Kopie(Wert));
                }
            string DecSep = Ini["Geräteeinstellungen"][true, "DecSep", DecSepStandard];
            if (DecSep != Tools.Cfg.DecSep) Tools.Cfg.DecSep = DecSep;
            // Service-Passwörter: nur aus der Datei; ohne Eintrag bleibt die Prüfung ohne gültiges Passwort
            ServicePasswortBrineren = NullWennLeer(Ini["Service"][true, "PasswortBrineren", ""]);
            ServicePasswortJalrelix = NullWennLeer(Ini["Service"][true, "PasswortJalrelix", ""]);
        }

        static string NullWennLeer(string s)
        {
            return s == "" ? null : s;
        }

        /// <summary>
        /// Schreibt alle Einstellungen nach CommonDataPath\&lt;ShortPrjName&gt;.ini (die
        /// Service-Passwörter werden nur gelesen).
        /// </summary>
        public static void SaveIni()
        {
            Directory.CreateDirectory(CommonDataPath);
            Tools.IniFile Ini = new Tools.IniFile(IniFileName());
            foreach (string[] a in aIniFelder)
                for (int i = 1; i < a.Length; i++) Ini[a[0]][true, a[i], ""] = IniText(typeof(D).GetField(a[i]).GetValue(null));
            Ini["Geräteeinstellungen"][true, "DecSep", ""] = Tools.Cfg.DecSep;
        }

        /// <summary>
        /// Schreibt die Anfangswerte aller Felder in die Einstellungsdatei (andere Schlüssel bleiben).
        /// </summary>
        static void StandardSchreiben()
        {
            Tools.IniFile Ini = new Tools.IniFile(IniFileName());
            foreach (string[] a in aIniFelder)
                for (int i = 1; i < a.Length; i++) Ini[a[0]][true, a[i], ""] = IniText(IniStandard[a[i]]);
            Ini["Geräteeinstellungen"][true, "DecSep", ""] = DecSepStandard;
        }

        /// <summary>
        /// Werkseinstellungen: kopiert &lt;ShortPrjName&gt;Factory.ini über die Einstellungsdatei und
        /// liest sie; Geräteangaben bleiben, danach folgt die Startkonfiguration.
        /// </summary>
        public static void Werkseinstellungen()
        {
        // Overwrites the live ini with the factory copy before reloading, so LoadIni below reads
        // factory values; the third argument allows replacing the existing file.
        // Without a factory file ("save as factory" never used) the settings in the file go back to their
        // starting values, so the defaults apply; the [Service] passwords stay.
        if (File.Exists(D.CommonDataPath + "\\" + D.ShortPrjName + "Factory.ini")) File.Copy(D.CommonDataPath + "\\" + D.ShortPrjName + "Factory.ini", D.CommonDataPath + "\\" + D.ShortPrjName + ".ini", true); else StandardSchreiben();
        // Device identity (article number, serial number, date correction, firmware-update flag)
        // is captured before LoadIni and written back afterwards, so a factory reset keeps these
        // values instead of taking them from the factory file.
        D.tArticleNo dArticleNo = D.ArticleNo;
        uint dSerialNo = D.SerialNo;
        string dsDateKorr = D.sDateKorr;
        bool WasFirmwareUpdate = D.WasFirmwareUpdate;
        D.LoadIni();
        D.ArticleNo = dArticleNo;
        D.SerialNo = dSerialNo;
        D.sDateKorr = dsDateKorr;
        D.WasFirmwareUpdate = WasFirmwareUpdate;
        // Set before SaveIni so the stored configuration leads into the start configuration, which
        // is opened next.
        D.StartConfig = true;
        D.SaveIni();
        }

        /// <summary>
        /// Legt die Datenordner an (beim Start).
        /// </summary>
        public static void DatenordnerAnlegen()
        {
            foreach (string Ordner in new[] { CommonDataPath, MessDataPath, ProgDataPath, ProgResultPath, FirmwarePath, LogPath })
                Directory.CreateDirectory(Ordner);
        }
        //-------------------Einstellungsdatei ENDE--------------------------

        //-------------------Menüs ANFANG--------------------------
        /// <summary>
        /// Das Menü, zu dem OK oder X auf dem Menü Menü zurückführt: das Menü, dessen Seite es
        /// öffnet; bei Seiten mit mehreren Aufrufern D.CallMenü (bzw. D.ProgSelectCallMenü).
        /// </summary>
        public static tMenü Aufrufer(tMenü Menü)
        {
            switch (Menü)
            {
                case tMenü.mMenüMessparameter: case tMenü.mMenüGeräteeinstellungen: case tMenü.mMenüKorrekturen:
                case tMenü.mMenüDatentransfer: case tMenü.mMenüMessdaten: case tMenü.mMenüDateiOptionen:
                case tMenü.mMenüUpdate: case tMenü.mMenüService:
                    return tMenü.mMenü;
                case tMenü.mProgSelect: return ProgSelectCallMenü;
                case tMenü.mProgEdit: case tMenü.mProgRun: return tMenü.mProgSelect;
                case tMenü.mMenüTempKomp: case tMenü.mMenüKalibNormal: return tMenü.mMenüKorrekturen;
                case tMenü.mMenüProtokollkopf: case tMenü.mMenüLogo: return tMenü.mMenüDateiOptionen;
                case tMenü.mServiceImExport: case tMenü.mMenüTestParam: case tMenü.mServiceLog: case tMenü.mMenüTestFkt:
                case tMenü.mKalibWh:
                    return tMenü.mMenüService;
                case tMenü.mServiceDauerlauf: case tMenü.mServiceDauermess: return tMenü.mServiceLog;
                // Korrekturtabellen, Rechtwinkligkeit und Kalibrierprüfung: aus Korrekturen, Service oder Hauptbildschirm
                case tMenü.mZKorrektur: case tMenü.mXKorrektur: case tMenü.mRechtWink: case tMenü.mTasterKalib:
                    return CallMenü;
                default: return tMenü.mMain;
            }
        }
        //-------------------Menüs ENDE--------------------------

        //-------------------Passwörter ANFANG--------------------------
        /// <summary>
        /// Prüfung des Passworts der Sperre beim Start (Passwortschutz der Geräteeinstellungen).
        /// </summary>
        public static bool PasswortRichtig(string s)
        {
            return !Passwortschutz || s == Passwort;
        }

        public static void ShowPwService(int x, int y)
        {
            if (PS == null)
            {
                PS = new PwService();
                PS.Owner = App.AppWindow;
                PS.WindowStyle = WindowStyle.None;
                PS.ResizeMode = ResizeMode.NoResize;
                PS.SizeToContent = SizeToContent.WidthAndHeight;
                PS.ShowInTaskbar = false;
                PS.ShowActivated = false;
            }
            PS.Left = x;
            PS.Top = y;
            PS.Show();
        }

        public static void HidePwService()
        {
            if (PS != null) PS.Hide();
        }
        //-------------------Passwörter ENDE--------------------------

        //-------------------Hilfe ANFANG--------------------------
        /// <summary>
        /// Im Hilfemodus (D.HelpActive) zeigt ein Tippen den Hilfetext des berührten Elements
        /// (Sprachdatei, Abschnitt H, Schlüssel ~Elementname) und gibt true zurück: der Aufrufer tut
        /// dann nichts weiter.
        /// </summary>
        public static bool ShowHelp(object sender, RoutedEventArgs e)
        {
            if (!HelpActive) return false;
            string Name = HelpName(e != null ? e.OriginalSource as DependencyObject : null);
            if (Name == "") Name = HelpName(sender as DependencyObject);
            // behandelt: ein Tippen im Hilfemodus löst keinen Klick und kein Aufklappen aus
            if (e != null) e.Handled = true;
            WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, HelpText(Name), WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
            return true;
        }

        /// <summary>
        /// Name des ersten benannten Elements von o an aufwärts.
        /// </summary>
        static string HelpName(DependencyObject o)
        {
            while (o != null)
            {
                FrameworkElement fe = o as FrameworkElement;
                if (fe != null && !string.IsNullOrEmpty(fe.Name)) return fe.Name;
                o = (o is Visual) ? VisualTreeHelper.GetParent(o) ?? LogicalTreeHelper.GetParent(o) : LogicalTreeHelper.GetParent(o);
            }
            return "";
        }

        /// <summary>
        /// Hilfetext zum Elementnamen aus der Sprachdatei; ohne eigenen Text der allgemeine (H~Hilfe).
        /// </summary>
        public static string HelpText(string Name)
        {
            string s = Tools.Translate.TranslateString("H~" + Name);
            if (s == "H~" + Name) s = Tools.Translate.TranslateString("H~Hilfe");
            return s == "H~Hilfe" ? "" : s;
        }
        //-------------------Hilfe ENDE--------------------------

        //-------------------Sprache ANFANG--------------------------
        static string[][] aTabellenDeutsch;

        /// <summary>
        /// Nach einem Sprachwechsel (Tools.Translate.ChangeLng): die Texttabellen von D, deren
        /// deutsche Texte Schlüssel "~Text" der Sprachdatei sind. Ohne Eintrag bleibt der deutsche Text.
        /// </summary>
        public static void TranslateContents()
        {
            string[][] aTabellen = { aDataVerbindung, aDataModus, aTolArt };
            if (aTabellenDeutsch == null) aTabellenDeutsch = Array.ConvertAll(aTabellen, a => (string[])a.Clone());
            for (int t = 0; t < aTabellen.Length; t++)
                for (int i = 0; i < aTabellen[t].Length; i++)
                {
                    string s = Tools.Translate.TranslateString("~" + aTabellenDeutsch[t][i]);
                    aTabellen[t][i] = s.StartsWith("~") ? aTabellenDeutsch[t][i] : s;
                }
        }
        //-------------------Sprache ENDE--------------------------

        //-------------------Herunterfahren ANFANG--------------------------
        /// <summary>
        /// Fährt Windows herunter, außer wenn D.NoShutDown gesetzt ist.
        /// </summary>
        public static void WindowsShutDown()
        {
            if (NoShutDown) return;
            Process.Start(new ProcessStartInfo("shutdown", "-s -f -t 0") { CreateNoWindow = true, UseShellExecute = false });
        }
        //-------------------Herunterfahren ENDE--------------------------
    }
}
