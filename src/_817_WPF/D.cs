/*
 * Holds the program's shared state as static fields of D: enums for menus, measurement types and
 * each selectable setting, lookup tables whose positions line up with those enums, file and folder
 * paths, and the current settings with their defaults. A setting is stored as an enum value and
 * turned into its label or number by indexing the matching table, e.g. aAuflösung[(int)Auflösung].
 * The tables are built once during type initialization by L, Aus and A, so their labels always use
 * a dot as the decimal separator, whatever Tools.Cfg.DecSep says. DM reads and writes several of
 * these fields while it exchanges frames with the pillar.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace _817_WPF
{
    /// <summary>
    /// Daten: Einstellungen, Auswahltabellen und Pfade des Programms. Die Einstellungen sind
    /// statische Felder (einige werden per ref übergeben), die Tabellen aXxx werden mit (int) des
    /// passenden Enums indiziert.
    /// </summary>
    public static partial class D
    {
        //-------------------Enums ANFANG--------------------------
        public enum tMenü
        {
            /// <summary>
            /// No explicit numbers are given, so members count up from 0 in declaration order;
            /// ActMenü, CallMenü and ProgSelectCallMenü hold these values.
            /// </summary>
            mMain, mMenü, mMinMax, mRechtWink, m2D, mNullpunkte, mProgSelect, mProgEdit, mProgRun,
            mMenüMessparameter, mMenüGeräteeinstellungen, mStartConfig, mMenüKorrekturen, mMenüTempKomp,
            mMenüKalibNormal, mZKorrektur, mXKorrektur, mMenüDatentransfer, mMenüMessdaten, mMenüDateiOptionen,
            mMenüProtokollkopf, mMenüLogo, mMenüUpdate, mMenüService, mKalibWh, mServiceImExport,
            mMenüTestParam, mServiceLog, mServiceDauerlauf, mServiceDauermess, mMenüTestFkt, mTasterKalib
        }

        // Die Werte 25, 26, 30 und 31 sind durch die Bildtabelle aMesswertTypImage1 festgelegt (PageMinMax).
        public enum tMesswertTyp
        {
            /// <summary>
            /// The values are fixed rather than counted because each one indexes aMesswertTypImage1
            /// directly: mtBohrungDurchm = 8 picks "Bohrung", mtKegelWinkel_ = 17 picks
            /// "KegelWinkel", and the unused numbers 18 to 24 and 27 to 29 have empty entries
            /// there.
            /// </summary>
            mtNone_ = 0, mtAntastenOben = 1, mtAntastenUnten = 2, mtBohrungOben = 3, mtBohrungUnten = 4,
            mtWelleVonOben = 5, mtWelleVonUnten = 6, mtBohrungMitte = 7, mtBohrungDurchm = 8, mtWelle = 9,
            mtNut = 10, mtSteg = 11, mtDistanz = 12, mtSymmetrie = 13, mtNullpunkt = 14, mtNullpunktFahrt = 15,
            mtDelay = 16, mtKegelWinkel_ = 17,
            /// <summary>
            /// The image table has 32 entries, so 31 (mtMax, "Max") is the highest usable value.
            /// </summary>
            mtDistanzMinMax = 25, mtSymmetrieMinMax = 26, mtMin = 30, mtMax = 31
        }

        /// <summary>
        /// eMm = 0 and eInch = 1 index aLabelEinheit, bVkEinheit and the two aAuflösungUnit entries
        /// of each resolution.
        /// </summary>
        public enum tEinheit { eMm, eInch }
        public enum tEinheitAllowed { eMm, eMmInch }
        /// <summary>
        /// Each option enum from here on that has a table named with "a" and the same suffix has
        /// exactly as many members as that table has entries, so (int) of any member is a valid
        /// index; adding a member needs a matching table entry at the same position.
        /// </summary>
        public enum tAuflösung { a01, a005, a001, a0005, a0001 }
        public enum tEntprellzeit { m05s, m1s, m15s, m2s, m25s }
        public enum tAntastGeschw { a0, a1, a2, a3, a4, a5, a6 }
        public enum tAbheben_mm { a1mm, a2mm, a3mm, a4mm, a5mm, a6mm, a7mm, a8mm, a9mm, a10mm }
        public enum tAntastFakt { af1, af2, af3, af4 }
        /// <summary>
        /// Positions match aArticleNo; DM sets ArticleNo to the index whose uiNumber equals the
        /// number the pillar reports.
        /// </summary>
        public enum tArticleNo { an350, an600, an1000, an350Ew, an600Ew, an1000Ew }
        public enum tDataModus { dmSenden, dmSendenUndSpeichern }
        /// <summary>
        /// The order matches the labels in aDataVerbindung: dvOff is "Aus", dvUSB is "USB-Stick".
        /// </summary>
        public enum tDataVerbindung { dvOff, dvMarComFunk, dvDrucker, dvUSB, dvMarComUsb }
        public enum tDauerAntasten { daOff, da1, da2, da3, da5, da10, da20, da50 }
        public enum tDauermessInterval { di1s, di2s, di5s, di10s, di30s, di60s, di300s }
        public enum tDisplayAutoOff { doOff, do1min, do5min, do10min, do30min }
        public enum tPcAutoOff { poOff, po15min, po30min, po60min, po120min }
        public enum tGeschw { a5, a10, a20, a30, a40, a50, a60 }
        public enum tMiwMwCnt { mm10, mm20, mm50, mm100 }
        /// <summary>
        /// mr20 = 0, mr50 = 1 and mr100 = 2 index aMwRate, whose Rate byte DM sends with aMeasure.
        /// </summary>
        public enum tMwRate { mr20, mr50, mr100 }
        public enum tProgVerfahrGeschw { a0, a1, a2, a3, a4, a5, a6 }
        public enum tProgVerweilzeit { m0s, m05s, m1s, m2s, m3s, m5s, m10s, m20s }
        public enum tQuickDeltaPos { q05mm, q1mm, q2mm, q3mm, q4mm, q5mm, q6mm, q8mm, q10mm }
        public enum tQuickDeltaTime { q01s, q02s, q03s, q05s, q07s, q1s, q15s, q2s }
        public enum tSchnelltasten { stEinfach, stDoppelt }
        public enum tSendDest { Anzeige, PDF, TXT, Funk, Drucker, USB }
        /// <summary>
        /// tkNone must stay first: DM.Open and SetAllParams switch heating correction on for any
        /// TempKomp &gt; 0, and DM.Korrigiert divides by a temperature factor only for tkUmgebung
        /// or tkWerkstück.
        /// </summary>
        public enum tTempKomp { tkNone, tkUmgebung, tkWerkstück }
        /// <summary>
        /// akZX enables both customer tables: DM.Korrigiert uses the Z table for akZ and akZX, and
        /// XKorrigiert uses the X table for akX and akZX.
        /// </summary>
        public enum tAnwenderKorrektur { akNone, akZ, akX, akZX }
        public enum tTolArt { taOff, taPlusMinus, taAB, taISO }
        public enum tWertAnzeigeOben { waMassstab, waTasterDurchm, waKegelDurchm, waKonusWinkel }
        public enum tWertAnzeigeUnten { waNone, waMassstab, waTasterAbstand, waDistanz, waSymmetrie, waDurchmesser, waMittelpunkt }
        //-------------------Enums ENDE--------------------------

        //-------------------Tabellen ANFANG--------------------------
        public struct sLabel { public string Label; public double Wert; }
        /// <summary>
        /// Rate is the measuring rate in Hz and is sent as the single parameter byte of aMeasure.
        /// </summary>
        public struct sMwRate { public string Label; public byte Rate; }
        public struct sQuickDeltaPos { public string Label_mm; public double mm; }
        /// <summary>
        /// ms is the label's seconds times 1000, e.g. "0.5 s" is 500.
        /// </summary>
        public struct sQuickDeltaTime { public string Label_s; public int ms; }
        /// <summary>
        /// uiNumber is the value exchanged with the pillar by aGetAllParams and aSetArticleNo;
        /// Label is display text only.
        /// </summary>
        public struct sArticleNo { public string Label; public uint uiNumber; public int Messbereich_mm; }
        /// <summary>
        /// Nk is the number of decimals DM.RohToUnit rounds to, and Format is the matching custom
        /// format string, such as "0.000" for Nk = 3.
        /// </summary>
        public struct sAuflösungUnit { public string Label; public int Nk; public string Format; }
        /// <summary>
        /// aAuflösungUnit holds the mm entry at [0] and the inch entry at [1]; Schritt_mm is the
        /// step in mm for both.
        /// </summary>
        public struct sAuflösung { public sAuflösungUnit[] aAuflösungUnit; public double Schritt_mm; }

        /// <summary>
        /// Labels use invariant formatting plus the unit suffix, so L(" s", 0.5, 1) yields "0.5 s"
        /// and "1 s"; Wert keeps the number in the suffix's unit.
        /// </summary>
        static sLabel[] L(string Einheit, params double[] Werte)
        {
            sLabel[] a = new sLabel[Werte.Length];
            for (int i = 0; i < Werte.Length; i++) a[i] = new sLabel { Label = Werte[i].ToString(System.Globalization.CultureInfo.InvariantCulture) + Einheit, Wert = Werte[i] };
            return a;
        }

        // Eintrag 0 (0 min) heißt "Aus", wie in den anderen Listen
        static sLabel[] Aus(sLabel[] a)
        {
            // Only the label changes and Wert stays 0; the array must not be empty, which holds
            // for both callers because each passes 0 first.
            a[0].Label = "Aus";
            return a;
        }

        /// <summary>
        /// Builds both unit entries from one mm step: A(0.01, 2, 4) gives "0.01 mm" with format
        /// "0.00", and 0.01 / 25.4 = 0.0003937 rounds to "0.0004 inch" with format "0.0000".
        /// </summary>
        static sAuflösung A(double mm, int NkMm, int NkInch)
        {
            return new sAuflösung
            {
                Schritt_mm = mm,
                aAuflösungUnit = new sAuflösungUnit[]
                {
                    new sAuflösungUnit { Label = mm.ToString("0." + new string('0', NkMm), System.Globalization.CultureInfo.InvariantCulture) + " mm", Nk = NkMm, Format = "0." + new string('0', NkMm) },
                    new sAuflösungUnit { Label = (mm / 25.4).ToString("0." + new string('0', NkInch), System.Globalization.CultureInfo.InvariantCulture) + " inch", Nk = NkInch, Format = "0." + new string('0', NkInch) },
                }
            };
        }

        public static string[] aLabelEinheit = { "mm", "inch" };
        public static string[] aLabelEinheitAllowed = { "mm", "mm / inch" };
        public static string[] aWinkel = { "0°00'00\"", "0.0000°" };
        public static string[] aDataVerbindung = { "Aus", "Funk", "Drucker", "USB-Stick", "USB-Kabel" };
        public static string[] aDataModus = { "Senden", "Senden + Speichern" };
        public static string[] aTolArt = { "Aus", "+/-", "A/B", "ISO" };
        /// <summary>
        /// The order matches tAuflösung a01 to a0001; the finest step, 0.001 mm, shows as 0.00004
        /// inch with five decimals.
        /// </summary>
        public static sAuflösung[] aAuflösung = { A(0.1, 1, 3), A(0.05, 2, 3), A(0.01, 2, 4), A(0.005, 3, 4), A(0.001, 3, 5) };
        public static sLabel[] aEntprellzeit = L(" s", 0.5, 1, 1.5, 2, 2.5);
        public static sLabel[] aAntastGeschw = L(" mm/s", 2, 4, 6, 8, 10, 15, 20);
        public static sLabel[] aAbheben_mm = L(" mm", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
        /// <summary>
        /// An empty suffix gives bare numbers, here "1" to "4".
        /// </summary>
        public static sLabel[] aAntastFakt = L("", 1, 2, 3, 4);
        public static sLabel[] aDauerAntasten = L("", 0, 1, 2, 3, 5, 10, 20, 50);
        public static sLabel[] aDauermessInterval = L(" s", 1, 2, 5, 10, 30, 60, 300);
        /// <summary>
        /// Aus replaces the first label, so the list reads "Aus", "1 min", "5 min", "10 min", "30
        /// min".
        /// </summary>
        public static sLabel[] aDisplayAutoOff = Aus(L(" min", 0, 1, 5, 10, 30));
        public static sLabel[] aPcAutoOff = Aus(L(" min", 0, 15, 30, 60, 120));
        public static sLabel[] aGeschw = L(" mm/s", 5, 10, 20, 30, 40, 50, 60);
        public static sLabel[] aMiwMwCnt = L("", 10, 20, 50, 100);
        public static sLabel[] aProgVerfahrGeschw = L(" mm/s", 5, 10, 20, 30, 40, 50, 60);
        public static sLabel[] aProgVerweilzeit = L(" s", 0, 0.5, 1, 2, 3, 5, 10, 20);
        public static sMwRate[] aMwRate = { new sMwRate { Label = "20 Hz", Rate = 20 }, new sMwRate { Label = "50 Hz", Rate = 50 }, new sMwRate { Label = "100 Hz", Rate = 100 } };
        public static sQuickDeltaPos[] aQuickDeltaPos =
        {
            new sQuickDeltaPos { Label_mm = "0.5 mm", mm = 0.5 }, new sQuickDeltaPos { Label_mm = "1 mm", mm = 1 }, new sQuickDeltaPos { Label_mm = "2 mm", mm = 2 },
            new sQuickDeltaPos { Label_mm = "3 mm", mm = 3 }, new sQuickDeltaPos { Label_mm = "4 mm", mm = 4 }, new sQuickDeltaPos { Label_mm = "5 mm", mm = 5 },
            new sQuickDeltaPos { Label_mm = "6 mm", mm = 6 }, new sQuickDeltaPos { Label_mm = "8 mm", mm = 8 }, new sQuickDeltaPos { Label_mm = "10 mm", mm = 10 }
        };
        public static sQuickDeltaTime[] aQuickDeltaTime =
        {
            new sQuickDeltaTime { Label_s = "0.1 s", ms = 100 }, new sQuickDeltaTime { Label_s = "0.2 s", ms = 200 }, new sQuickDeltaTime { Label_s = "0.3 s", ms = 300 },
            new sQuickDeltaTime { Label_s = "0.5 s", ms = 500 }, new sQuickDeltaTime { Label_s = "0.7 s", ms = 700 }, new sQuickDeltaTime { Label_s = "1 s", ms = 1000 },
            new sQuickDeltaTime { Label_s = "1.5 s", ms = 1500 }, new sQuickDeltaTime { Label_s = "2 s", ms = 2000 }
        };
        /// <summary>
        /// uiNumber cannot be derived from Label, e.g. "817 1000 EW" is 8176000 while "817 350 EW"
        /// is 8175350, so both fields must be kept exactly as written.
        /// </summary>
        public static sArticleNo[] aArticleNo =
        {
            new sArticleNo { Label = "817 350", uiNumber = 8170350, Messbereich_mm = 350 }, new sArticleNo { Label = "817 600", uiNumber = 8170600, Messbereich_mm = 600 },
            new sArticleNo { Label = "817 1000", uiNumber = 8171000, Messbereich_mm = 1000 }, new sArticleNo { Label = "817 350 EW", uiNumber = 8175350, Messbereich_mm = 350 },
            new sArticleNo { Label = "817 600 EW", uiNumber = 8175600, Messbereich_mm = 600 }, new sArticleNo { Label = "817 1000 EW", uiNumber = 8176000, Messbereich_mm = 1000 }
        };
        // Bilddateien der Messwerttypen (Index = (int)tMesswertTyp), relativ zu PrintPath.
        public static string[] aMesswertTypImage1 =
        {
            "", "AntastenOben", "AntastenUnten", "BohrungOben", "BohrungUnten", "WelleVonOben", "WelleVonUnten", "BohrungMitte",
            "Bohrung", "Welle", "Nut", "Steg", "Distanz", "Symmetrie", "Nullpunkt", "NullpunktFahrt", "Delay", "KegelWinkel",
            "", "", "", "", "", "", "", "DistanzMinMax", "SymmetrieMinMax", "", "", "", "Min", "Max"
        };
        // Vorkommastellen der Positionseingabe je Einheit (mm: 4, inch: 2)
        public static int[] bVkEinheit = { 4, 2 };
        public static char[] charsToTrim = { ' ', '\t', '\r', '\n' };
        // Messungen je Kalibrierschritt: [0] Werksnorm (es gilt D.KalibMwCnt), [1] DAkkS
        public static int[] KalibWhMwCnt = { 5, 10 };
        //-------------------Tabellen ENDE--------------------------

        //-------------------Pfade ANFANG--------------------------
        public static string ShortPrjName = "817";
        public static string ProgExt = ".PRG";
        /// <summary>
        /// CommonApplicationData is the machine-wide data folder; the paths below are combined from
        /// it once at type initialization, so assigning CommonDataPath later does not move them.
        /// </summary>
        public static string CommonDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "817");
        public static string MessDataPath = Path.Combine(CommonDataPath, "Messdaten");
        public static string ProgDataPath = Path.Combine(CommonDataPath, "Programme");
        public static string ProgResultPath = Path.Combine(CommonDataPath, "Ergebnisse");
        public static string FirmwarePath = Path.Combine(CommonDataPath, "Firmware");
        public static string LogPath = Path.Combine(CommonDataPath, "Log");
        /// <summary>
        /// This path lies under the executable's folder, not the data folder, and ends with a
        /// backslash so an image name from aMesswertTypImage1 can be appended directly.
        /// </summary>
        public static string PrintPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintSymbols") + "\\";
        public static string ZKorrFactBinFileName = Path.Combine(CommonDataPath, "ZKorrFact.bin");
        public static string XKorrFactBinFileName = Path.Combine(CommonDataPath, "XKorrFact.bin");
        public static string XKorrCustBinFileName = Path.Combine(CommonDataPath, "XKorrCust.bin");
        public static string KalibBinFileName = Path.Combine(CommonDataPath, "Kalib.bin");
        /// <summary>
        /// Unlike the other file names, this one carries neither a folder nor an extension.
        /// </summary>
        public static string KalibWhFileName = "KalibWh";
        public static string ZKorrCustBinFileName = Path.Combine(CommonDataPath, "ZKorrCust.bin");
        //-------------------Pfade ENDE--------------------------

        //-------------------Einstellungen ANFANG--------------------------
        public static tMenü ActMenü = tMenü.mMain;
        public static tMenü CallMenü = tMenü.mMain;
        public static tMenü ProgSelectCallMenü = tMenü.mMain;

        // Messparameter
        public static tEinheit Einheit = tEinheit.eMm;
        public static tEinheitAllowed EinheitAllowed = tEinheitAllowed.eMmInch;
        public static tEntprellzeit Entprellzeit = tEntprellzeit.m05s;
        public static tAntastGeschw AntastGeschw = tAntastGeschw.a2;
        /// <summary>
        /// a001 indexes aAuflösung[2]: a 0.01 mm step shown with two decimals, or 0.0004 inch shown
        /// with four.
        /// </summary>
        public static tAuflösung Auflösung = tAuflösung.a001;
        public static bool Abhebung = true;
        public static bool Signalton = true;
        public static bool WinkelDezimal = true;

        // Geräteeinstellungen
        public static string Sprache = "Deutsch";
        public static bool Passwortschutz = false;
        public static string Passwort = "";
        public static tPcAutoOff PcAutoOff = tPcAutoOff.poOff;
        public static tDisplayAutoOff DisplayAutoOff = tDisplayAutoOff.doOff;
        public static byte Brightness = 80;
        public static bool BrightnessAuto = false;
        public static bool StartConfig = true;
        public static tSchnelltasten Schnelltasten = tSchnelltasten.stEinfach;

        // Korrekturen
        public static tAnwenderKorrektur AnwenderKorrektur = tAnwenderKorrektur.akNone;
        public static bool TempAnzeigeCelsius = true;
        public static tTempKomp TempKomp = tTempKomp.tkNone;
        /// <summary>
        /// DM.Korrigiert uses this as 1e-6 per degree: with 11.5 and TempWrkst 30, a length is
        /// divided by 1 + 11.5e-6 × 10 = 1.000115; int.MaxValue in this field or in TempWrkst means
        /// not entered and skips the factor.
        /// </summary>
        public static double AlphaWrkst = 11.5;
        /// <summary>
        /// At 20 the workpiece factor is exactly 1.
        /// </summary>
        public static double TempWrkst = 20;
        /// <summary>
        /// Filled as ASCII text from the pillar's aGetCalibDate answer and sent back as ASCII bytes
        /// by SetAllParams and by the factory table transfers.
        /// </summary>
        public static string sDateKorr = "";

        // Datenübertragung
        public static tDataVerbindung DataVerbindung = tDataVerbindung.dvOff;
        public static tDataModus DataModus = tDataModus.dmSenden;
        public static bool EinheitSenden = false;
        public static int AntChannel = 1;
        public static bool AntECO = false;
        public static int AntDeviceNr = 0;
        public static bool AntPairing = false;
        public static bool LogDataTransfer = false;
        public static string UsbDrive = "";
        public static int UsbIdx = 0;
        /// <summary>
        /// GetUsbDrives refills this list in place with Clear and AddRange, so references held
        /// elsewhere see each new poll; entry i of LstUsbDriveNames labels entry i here.
        /// </summary>
        public static List<string> LstUsbDrives = new List<string>();
        public static List<string> LstUsbDriveNames = new List<string>();

        // Protokollkopf
        public static string ProtHeader1 = "", ProtHeader2 = "", ProtHeader3 = "";
        public static string ProtArtikel = "", ProtBezeichnung = "", ProtKommentar = "";
        public static string ProtText1 = "", ProtText2 = "";
        public static string ProtLogo = "";

        // Programme
        public static tProgVerfahrGeschw ProgVerfahrGeschw = tProgVerfahrGeschw.a3;
        public static tProgVerweilzeit ProgVerweilzeit = tProgVerweilzeit.m0s;
        public static int TolartDiff = 0;
        public static DateTime DtUndef = DateTime.MinValue;

        // Min/Max
        public static bool SaveMin = true, SaveMax = true, SaveMid = false, SaveMinMax = false;
        public static bool MinMaxAbsolut = false;
        public static int MinMaxBalkenRohMax = 1000;

        // Testparameter (Service)
        public static tMwRate MwRateLeerlauf = tMwRate.mr20;
        /// <summary>
        /// Both rates index aMwRate; DM.Open sends MwRateLeerlauf (20 Hz by default) as the
        /// aMeasure byte, while this one defaults to mr100, which is 100 Hz.
        /// </summary>
        public static tMwRate MwRateMessen = tMwRate.mr100;
        public static tMiwMwCnt MiwMwCnt = tMiwMwCnt.mm10;
        public static tAbheben_mm Abheben_mm = tAbheben_mm.a2mm;
        public static tAntastFakt AntastFakt = tAntastFakt.af1;
        public static int KalibMwCnt = 5;
        public static byte KalibDAkkS = 0;
        public static tQuickDeltaPos QuickDeltaPos = tQuickDeltaPos.q1mm;
        public static tQuickDeltaTime QuickDeltaTime = tQuickDeltaTime.q05s;
        public static bool DemoAblauf = false;
        public static bool Demo = false;
        public static bool DiagWin = false;
        /// <summary>
        /// When true, DM applies the factory tables LstZKorr[0] and LstXKorrektur[0] before any
        /// customer table.
        /// </summary>
        public static bool WerksKorrektur = true;
        /// <summary>
        /// TempFaktor and TempOffset come from the aGetAllParams answer (bytes 9 to 14) and go back
        /// through SetAllParams, where TempOffset[0] is sent with selector byte 1 and TempOffset[1]
        /// with selector byte 2, low byte first.
        /// </summary>
        public static ushort TempFaktor = 0;
        public static short[] TempOffset = { 0, 0 };
        public static bool HellHyst = false;
        public static int HellHystProz = 10;
        public static bool HellSensorFast = false;
        public static bool FeinAntasten = false;
        public static tAntastGeschw FeinAntastGeschw = tAntastGeschw.a0;
        public static tDauerAntasten DauerAntasten = tDauerAntasten.daOff;
        public static bool MotorAnlassen = false;
        public static bool MesswerteSpeichern = true;
        /// <summary>
        /// SerialNo and ArticleNo are overwritten from aGetAllParams; if the reported article
        /// number matches no aArticleNo entry, ArticleNo keeps its previous value.
        /// </summary>
        public static uint SerialNo = 0;
        public static tArticleNo ArticleNo = tArticleNo.an350;
        public static int MessZaehler = 0;
        public static string BoardID = "";
        public static bool Ew = false;
        public static bool NoShutDown = false;
        public static bool WasFirmwareUpdate = false;

        // Kalibrierung, Taster
        public static int KalibDurchmBohrung = 0;
        public static int KalibDurchmWelle = 0;
        public static int TasterDurchmesser = 0;
        public static bool DoppeltasterAktiv = false;
        public static bool DoppeltasterOben = true;
        public static List<KalWert> LstKalibWh = new List<KalWert>();

        // Messwerte, Anzeige
        public static List<Messwert> LstMesswerte = new List<Messwert>();
        /// <summary>
        /// This raw position is subtracted by DM.RohPosToUnitString unless NullpunktTyp is -5;
        /// 10000 raw units are 1 mm.
        /// </summary>
        public static int Nullpunkt = 0;
        public static bool AutoDistanz = false;
        public static bool AutoKette = false;
        public static tWertAnzeigeOben WertAnzeigeOben = tWertAnzeigeOben.waMassstab;
        public static tWertAnzeigeUnten WertAnzeigeUnten = tWertAnzeigeUnten.waNone;
        public static bool HelpActive = false;
        public static bool PreventFocusLost = false;
        public static PwService PS;
        // Service-Passwörter (Prüfung in PageMenüMain)
        public static string ServicePasswortBrineren, ServicePasswortJalrelix;

        // Dauerlauf / Dauermessung
        public static ushort DauerlaufAnzahl = 100;
        public static bool DauerlaufAnzahlSelected = true;
        public static bool DauerlaufDauerSelected = false;
        public static bool DauerlaufDoLogBatt = false;
        public static bool DauerlaufDoLogTemp = false;
        /// <summary>
        /// Indexes aGeschw: a20 is 20 mm/s.
        /// </summary>
        public static tGeschw DauerlaufGeschw = tGeschw.a20;
        public static int DauerlaufMinuten = 60;
        public static int DauerlaufCnt = 0;
        public static int DauerlaufSekCnt = 0;
        public static ushort DauermessAnzahl = 100;
        public static bool DauermessAnzahlSelected = true;
        public static bool DauermessDauerSelected = false;
        public static bool DauermessDoLogBatt = false;
        public static bool DauermessDoLogMesswerte = true;
        public static bool DauermessDoLogTemp = false;
        public static tGeschw DauermessGeschwAbh = tGeschw.a20;
        /// <summary>
        /// Indexes aAbheben_mm: a5mm is the fifth entry, 5 mm.
        /// </summary>
        public static tAbheben_mm DauermessAbheben_mm = tAbheben_mm.a5mm;
        /// <summary>
        /// Indexes aDauermessInterval: di1s is 1 s.
        /// </summary>
        public static tDauermessInterval DauermessInterval = tDauermessInterval.di1s;
        public static int DauermessMinuten = 60;
        public static int DauermessCnt = 0;
        public static int DauermessSekCnt = 0;

        // Logs
        public static bool DoCmdLog = false;
        public static bool DoLogBatt = false;
        public static bool DoLogTemp = false;
        public static int BattLogCnt = 0;
        public static int TempLogCnt = 0;
        public static string BattLogString = "";
        //-------------------Einstellungen ENDE--------------------------
    }
}
