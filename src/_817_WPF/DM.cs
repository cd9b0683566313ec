using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace _817_WPF
{
    /// <summary>
    /// Device Manager: Verbindung zur Messsäule ("Pillar").
    /// Jede Aktion geht als Rahmen an die Säule: erstes Byte (byte)tAction, dann die Parameter
    /// (little-endian); die Säule antwortet mit einem Rahmen, der mit demselben Byte beginnt, und sendet
    /// in jedem Zyklus einen Status (Byte 0: Zählerstand, Kontakt, Motor, Referenz, Korrektur, Temperatur).
    /// Zyklus() wird vom Messtakt des Hauptfensters (über Abl.Zyklus) aufgerufen.
    /// Rohwert: 1 Inkrement = 0,0001 mm (0,1 µm); die feinste Auflösung (0,001 mm, 0,00004 inch) ist damit sicher gerundet.
    /// </summary>
    public static class DM
    {
        // Die Zahlenwerte sind die Befehlsbytes der Säule (stubs/Devices/Säule.cs).
        public enum tAction
        {
            aNone, aMeasure, aMeasureOff, aStopMotor, aGetCalibDate, aGetAllZCorrFacts, aGetAllXCorrFacts,
            aHeatCorrOn, aHeatCorrOff, aSetHeatCorrFact, aSetHeatCorrOffs, aSetSerialNo, aSetArticleNo,
            aGetFirmwareId, aStateReferenceDrive,
            aFahren, aAntasten, aSetAllZCorrFacts, aSetAllXCorrFacts, aSetCalibDate, aGetAllParams, aFirmwareData, aStartReferenceDrive
        }

        // Wird als Parameterbyte von aMeasure an die Säule gesendet (sonst ist das Byte die Messrate in Hz).
        public enum tMeasureAction : byte { maStop, maStart, maNewUnit }

        public const double RohProMm = 10000;
        public const int ZyklusMs = Säule.ZyklusMs;

        public static bool Connected = false;
        public static bool Referenziert = false;
        public static bool KorrState = false;
        public static bool XKorrReaded = false;
        public static string Version = "";
        public static string Text = "";
        // [0] Werk, [1] Kunde
        public static List<XKorrZeile>[] LstZKorr = { new List<XKorrZeile>(), new List<XKorrZeile>() };
        public static List<XKorrZeile>[] LstXKorrektur = { new List<XKorrZeile>(), new List<XKorrZeile>() };
        public static List<XKorrZeile> LstKalib = new List<XKorrZeile>();

        //----- Position und Taster ANFANG -----
        public static int RohPos = int.MaxValue;        // Zählerstand der Säule (Kugelmitte), unkorrigiert
        public static int Pos = int.MaxValue;           // dieselbe Position nach Korrekturtabellen und Temperaturkompensation
        public static bool Kontakt, MotorLäuft, NeuePos;
        public static double Temperatur = 20;           // Temperatur der Säule in °C
        public static int FirmwareProzent = -1, FirmwareErgebnis;
        /// <summary>Eine Antwort der Säule wurde ausgewertet (das Hauptfenster gibt sie an die Seite weiter).</summary>
        public static event Action<tAction> Antwort;
        /// <summary>Protokollzeile jedes gesendeten und empfangenen Rahmens (ohne Status).</summary>
        public static event Action<string> Log;
        //----- Position und Taster ENDE -----

        static readonly Queue<byte[]> Queue = new Queue<byte[]>();
        static byte[] FwDaten;
        static int FwIdx;

        //----- Verbindung ANFANG -----
        /// <summary>Öffnet die Schnittstelle der Säule und liest Firmware, Datum, Referenz und Werks-Z-Tabelle.</summary>
        public static bool Open(string Port)
        {
            Close();
            Connected = Säule.Open(Port);
            Protokoll(Port + (Connected ? " offen" : " nicht verbunden"));
            if (!Connected) return false;
            AddNextAction(tAction.aGetFirmwareId);
            AddNextAction(tAction.aGetCalibDate);
            AddNextAction(tAction.aStateReferenceDrive);
            AddNextParamAction(tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateLeerlauf].Rate }, 1);
            AddNextAction(D.TempKomp > 0 ? tAction.aHeatCorrOn : tAction.aHeatCorrOff);
            AddNextParamAction(tAction.aGetAllZCorrFacts, new byte[1], 1);
            return true;
        }

        public static void Close()
        {
            Säule.Close();
            Connected = false;
            Referenziert = false;
            KorrState = false;
            Kontakt = false;
            MotorLäuft = false;
            Version = "";
            lock (Queue) Queue.Clear();
            FwDaten = null;
            FirmwareProzent = -1;
        }
        //----- Verbindung ENDE -----

        //----- Aktionen ANFANG -----
        public static void AddNextAction(tAction Action)
        {
            AddNextParamAction(Action, new byte[0], 0);
        }

        /// <summary>Stellt die Aktion in die Warteschlange; ohne Verbindung geht sie verloren (nur Protokoll).</summary>
        public static void AddNextParamAction(tAction Action, byte[] Pars, int Count)
        {
            if (!Connected)
            {
                Protokoll("nicht verbunden: " + Action);
                return;
            }
            byte[] f = new byte[Count + 1];
            f[0] = (byte)Action;
            Array.Copy(Pars, 0, f, 1, Count);
            lock (Queue) Queue.Enqueue(f);
        }

        public static void AddNextUIntAction(tAction Action, uint Val)
        {
            AddNextParamAction(Action, BitConverter.GetBytes(Val), 4);
        }

        /// <summary>Parameterbytes aus einem Text (Diagnose): Zahlen dezimal oder 0x.., getrennt durch Leerzeichen oder Komma.</summary>
        public static byte[] TextToPars(string s)
        {
            List<byte> l = new List<byte>();
            foreach (string t in s.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (t.StartsWith("0x")) l.Add(byte.Parse(t.Substring(2), NumberStyles.HexNumber));
                else l.Add(byte.Parse(t, CultureInfo.InvariantCulture));
            }
            return l.ToArray();
        }

        /// <summary>Ein Messtakt: gesendete Aktionen an die Säule, die Säule einen Zyklus weiter, ihre Antworten auswerten.</summary>
        public static void Zyklus()
        {
            NeuePos = false;
            if (!Connected) return;
            byte[][] fs;
            lock (Queue) { fs = Queue.ToArray(); Queue.Clear(); }
            foreach (byte[] f in fs) Senden(f);
            // Firmware: ein Block je Zyklus, zuletzt ein leerer Block als Ende
            if (FwDaten != null)
            {
                int n = Math.Min(1024, FwDaten.Length - FwIdx);
                byte[] f = new byte[n + 1];
                f[0] = (byte)tAction.aFirmwareData;
                Array.Copy(FwDaten, FwIdx, f, 1, n);
                Senden(f);
                FwIdx += n;
                FirmwareProzent = FwIdx * 100 / FwDaten.Length;
                if (n == 0) FwDaten = null;
            }
            Säule.Zyklus();
            byte[] a;
            while ((a = Säule.Lesen()) != null) Auswerten(a);
        }

        static void Senden(byte[] f)
        {
            if ((tAction)f[0] != tAction.aFirmwareData) Protokoll("> " + Rahmen(f));
            Säule.Senden(f);
        }

        static string Rahmen(byte[] f)
        {
            return (tAction)f[0] + (f.Length > 1 ? " " + BitConverter.ToString(f, 1) : "");
        }

        static void Protokoll(string s)
        {
            Text = s;
            if (Log != null) Log(s);
        }

        static void Auswerten(byte[] a)
        {
            tAction Act = (tAction)a[0];
            switch (Act)
            {
                case tAction.aNone:
                    RohPos = BitConverter.ToInt32(a, 1);
                    Kontakt = (a[5] & 1) != 0;
                    MotorLäuft = (a[5] & 2) != 0;
                    Referenziert = (a[5] & 4) != 0;
                    KorrState = (a[5] & 8) != 0;
                    Temperatur = BitConverter.ToInt16(a, 6) / 16.0;
                    Pos = Korrigiert(RohPos);
                    NeuePos = true;
                    return;
                case tAction.aGetCalibDate: D.sDateKorr = Encoding.ASCII.GetString(a, 1, a.Length - 1); break;
                case tAction.aGetAllZCorrFacts: LstZKorr[0] = Tabelle(a); break;
                case tAction.aGetAllXCorrFacts: LstXKorrektur[0] = Tabelle(a); XKorrReaded = true; break;
                case tAction.aGetFirmwareId: Version = Encoding.ASCII.GetString(a, 1, a.Length - 1); break;
                case tAction.aStateReferenceDrive: Referenziert = a[1] == 2; break;
                case tAction.aGetAllParams:
                    D.SerialNo = BitConverter.ToUInt32(a, 1);
                    uint Art = BitConverter.ToUInt32(a, 5);
                    for (int i = 0; i < D.aArticleNo.Length; i++) if (D.aArticleNo[i].uiNumber == Art) D.ArticleNo = (D.tArticleNo)i;
                    D.TempFaktor = BitConverter.ToUInt16(a, 9);
                    D.TempOffset[0] = BitConverter.ToInt16(a, 11);
                    D.TempOffset[1] = BitConverter.ToInt16(a, 13);
                    break;
                case tAction.aFirmwareData:
                    if (a.Length < 2) break;
                    FirmwareErgebnis = a[1];
                    FirmwareProzent = -1;
                    break;
            }
            if (Act != tAction.aFirmwareData) Protokoll("< " + Rahmen(a));
            if (Antwort != null) Antwort(Act);
        }

        static List<XKorrZeile> Tabelle(byte[] a)
        {
            List<XKorrZeile> l = new List<XKorrZeile>();
            for (int i = 0; i < BitConverter.ToUInt16(a, 1); i++)
                l.Add(new XKorrZeile { iMaschinenPosRoh = BitConverter.ToInt32(a, 3 + 8 * i), iAbweichungRoh = BitConverter.ToInt32(a, 7 + 8 * i) });
            return l;
        }

        static void TabelleSenden(tAction Action, List<XKorrZeile> l, int FactCust)
        {
            List<byte> p = new List<byte> { (byte)FactCust };
            p.AddRange(BitConverter.GetBytes((ushort)l.Count));
            foreach (XKorrZeile z in l) { p.AddRange(BitConverter.GetBytes(z.iMaschinenPosRoh)); p.AddRange(BitConverter.GetBytes(z.iAbweichungRoh)); }
            AddNextParamAction(Action, p.ToArray(), p.Count);
        }

        /// <summary>Liest die Parameter der Säule (Seriennummer, Artikelnummer, Temperaturfaktor und -offsets, Kalibrierdatum) nach D.</summary>
        public static void GetAllParams()
        {
            AddNextAction(tAction.aGetAllParams);
            AddNextAction(tAction.aGetCalibDate);
        }

        /// <summary>Schreibt die Parameter aus D in die Säule (nach einem Firmware-Update).</summary>
        public static void SetAllParams()
        {
            AddNextUIntAction(tAction.aSetSerialNo, D.SerialNo);
            AddNextUIntAction(tAction.aSetArticleNo, D.aArticleNo[(int)D.ArticleNo].uiNumber);
            AddNextParamAction(tAction.aSetHeatCorrFact, BitConverter.GetBytes(D.TempFaktor), 2);
            for (int i = 0; i < 2; i++)
                AddNextParamAction(tAction.aSetHeatCorrOffs, new byte[] { (byte)(i + 1), (byte)(D.TempOffset[i] & 0xff), (byte)((D.TempOffset[i] & 0xff00) >> 8) }, 3);
            byte[] b = Encoding.ASCII.GetBytes(D.sDateKorr);
            AddNextParamAction(tAction.aSetCalibDate, b, b.Length);
            AddNextAction(D.TempKomp > 0 ? tAction.aHeatCorrOn : tAction.aHeatCorrOff);
        }

        /// <summary>Sendet die Z-Tabelle (false: Werk, mit dem Datum D.sDateKorr; true: Kunde) an die Säule.</summary>
        public static void SendZKorrData(bool Kunde)
        {
            byte[] b = Encoding.ASCII.GetBytes(D.sDateKorr);
            if (!Kunde) AddNextParamAction(tAction.aSetCalibDate, b, b.Length);
            TabelleSenden(tAction.aSetAllZCorrFacts, LstZKorr[Kunde ? 1 : 0], Kunde ? 1 : 0);
        }

        /// <summary>Sendet die X-Tabelle (false: Werk, mit dem Datum D.sDateKorr; true: Kunde) an die Säule.</summary>
        public static void SendXKorrData(bool Kunde)
        {
            if (!Kunde)
            {
                byte[] b = Encoding.ASCII.GetBytes(D.sDateKorr);
                AddNextParamAction(tAction.aSetCalibDate, b, b.Length);
            }
            TabelleSenden(tAction.aSetAllXCorrFacts, LstXKorrektur[Kunde ? 1 : 0], Kunde ? 1 : 0);
        }

        /// <summary>Diagnose: Werks-X-Tabelle senden und zurücklesen (im Protokoll zu vergleichen).</summary>
        public static void SendXKorrDataTest()
        {
            SendXKorrData(false);
            AddNextParamAction(tAction.aGetAllXCorrFacts, new byte[2], 2);
        }

        /// <summary>
        /// Startet das Firmware-Update der Säule (die erste Zeile der Datei ist die Firmware-Kennung, sie beginnt mit "817").
        /// 0: gestartet (Fortschritt FirmwareProzent, Ende über Antwort aFirmwareData mit FirmwareErgebnis),
        /// -2: Datei fehlt, -3: keine Firmware der Säule, -4: Datei nicht lesbar, -5: Säule nicht verbunden.
        /// </summary>
        public static int StartFirmwareUpdate(string FileName)
        {
            if (!File.Exists(FileName)) return -2;
            byte[] b;
            try { b = File.ReadAllBytes(FileName); }
            catch (IOException) { return -4; }
            if (b.Length < 3 || Encoding.ASCII.GetString(b, 0, 3) != "817") return -3;
            if (!Connected) return -5;
            FwDaten = b;
            FwIdx = 0;
            FirmwareProzent = 0;
            return 0;
        }
        //----- Aktionen ENDE -----

        //----- Korrekturen ANFANG -----
        /// <summary>
        /// Position der Säule nach den Z-Korrekturtabellen ([0] Werk wenn D.WerksKorrektur, [1] Kunde bei akZ/akZX:
        /// die Abweichung an der Position wird linear interpoliert und abgezogen) und nach der Temperaturkompensation
        /// (die Säule korrigiert ihren Maßstab selbst, aHeatCorrOn; hier wird die Länge des Werkstücks auf 20 °C
        /// bezogen: tkUmgebung Stahl bei der Temperatur der Säule, tkWerkstück D.AlphaWrkst bei D.TempWrkst).
        /// </summary>
        public static int Korrigiert(int Roh)
        {
            if (Roh == int.MaxValue) return Roh;
            double k = Roh;
            if (D.WerksKorrektur) k -= Abweichung(LstZKorr[0], Roh);
            if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akZ || D.AnwenderKorrektur == D.tAnwenderKorrektur.akZX) k -= Abweichung(LstZKorr[1], Roh);
            if (D.TempKomp == D.tTempKomp.tkUmgebung) k /= 1 + 11.5e-6 * (Temperatur - 20);
            // int.MaxValue: Wert nicht eingegeben (PageMenüTempKomp), dann ohne Faktor des Werkstücks
            if (D.TempKomp == D.tTempKomp.tkWerkstück && D.AlphaWrkst != int.MaxValue && D.TempWrkst != int.MaxValue) k /= 1 + D.AlphaWrkst * 1e-6 * (D.TempWrkst - 20);
            return (int)Math.Round(k);
        }

        /// <summary>Seitliche Abweichung AbwRoh an der Position nach den X-Tabellen ([0] Werk wenn D.WerksKorrektur, [1] Kunde bei akX/akZX), interpoliert wie die Z-Tabellen.</summary>
        public static int XKorrigiert(int Roh, int AbwRoh)
        {
            double k = AbwRoh;
            if (D.WerksKorrektur) k -= Abweichung(LstXKorrektur[0], Roh);
            if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akX || D.AnwenderKorrektur == D.tAnwenderKorrektur.akZX) k -= Abweichung(LstXKorrektur[1], Roh);
            return (int)Math.Round(k);
        }

        /// <summary>Abweichung der Tabelle an der Position (linear zwischen den Punkten, außen der Endwert); unter 2 Punkten 0.</summary>
        public static double Abweichung(List<XKorrZeile> Lst, int Roh)
        {
            List<XKorrZeile> P = Lst.Where(z => z.iAbweichungRoh != int.MaxValue).OrderBy(z => z.iMaschinenPosRoh).ToList();
            if (P.Count < 2) return 0;
            if (Roh <= P[0].iMaschinenPosRoh) return P[0].iAbweichungRoh;
            for (int i = 1; i < P.Count; i++)
            {
                if (Roh <= P[i].iMaschinenPosRoh)
                    return P[i - 1].iAbweichungRoh + (double)(P[i].iAbweichungRoh - P[i - 1].iAbweichungRoh) * (Roh - P[i - 1].iMaschinenPosRoh) / (P[i].iMaschinenPosRoh - P[i - 1].iMaschinenPosRoh);
            }
            return P[P.Count - 1].iAbweichungRoh;
        }
        //----- Korrekturen ENDE -----

        //----- Einheiten ANFANG -----
        public static double RohToMm(int Roh)
        {
            return Roh / RohProMm;
        }

        public static int mmToRoh(double mm)
        {
            return (int)Math.Round(mm * RohProMm, MidpointRounding.AwayFromZero);
        }

        /// <summary>Schritt der eingestellten Auflösung in der eingestellten Einheit (inch: mm-Schritt / 25,4 auf die Stellen der Anzeige gerundet).</summary>
        static double Schritt()
        {
            D.sAuflösung A = D.aAuflösung[(int)D.Auflösung];
            if (D.Einheit == D.tEinheit.eMm) return A.Schritt_mm;
            return Math.Round(A.Schritt_mm / 25.4, A.aAuflösungUnit[(int)D.tEinheit.eInch].Nk);
        }

        /// <summary>Rohwert in der eingestellten Einheit, auf den Schritt der Auflösung gerundet.</summary>
        public static double RohToUnit(int Roh)
        {
            double v = RohToMm(Roh);
            if (D.Einheit == D.tEinheit.eInch) v /= 25.4;
            double s = Schritt();
            return Math.Round(Math.Round(v / s, MidpointRounding.AwayFromZero) * s, D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk) + 0.0;
        }

        public static int UnitToRoh(double Val)
        {
            return mmToRoh(D.Einheit == D.tEinheit.eInch ? Val * 25.4 : Val);
        }

        /// <summary>Anzeige in der Einheit mit den Stellen der Auflösung und dem eingestellten Dezimaltrenner; int.MaxValue (kein Wert) gibt "".</summary>
        public static string RohToUnitString(int Roh)
        {
            if (Roh == int.MaxValue) return "";
            NumberFormatInfo nf = new NumberFormatInfo { NumberDecimalSeparator = Tools.Cfg.DecSep, NegativeSign = "-" };
            return RohToUnit(Roh).ToString(D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Format, nf);
        }

        /// <summary>Text in der Einheit als Rohwert; int.MaxValue, wenn er keine Zahl ist.</summary>
        public static int UnitStringToRoh(string s)
        {
            double d = D.StrToDouble(s);
            if (d == int.MaxValue) return int.MaxValue;
            return UnitToRoh(d);
        }

        /// <summary>
        /// Position als Text: mit dem Taster (MitTaster) die Antastfläche statt der Kugelmitte (Richtung Aufwärts),
        /// bezogen auf den aktiven Nullpunkt D.Nullpunkt (Rohwert); NullpunktTyp -5 heißt ohne Nullpunkt.
        /// </summary>
        public static string RohPosToUnitString(bool MitTaster, int RohPos, bool Aufwärts, int NullpunktTyp)
        {
            if (RohPos == int.MaxValue) return "";
            int v = RohPos;
            if (MitTaster) v += D.TasterOffsetPlusDurchmesser(Aufwärts, false);
            if (NullpunktTyp != -5) v -= D.Nullpunkt;
            return RohToUnitString(v);
        }
        //----- Einheiten ENDE -----
    }
}
