// Stand-in for the measuring column ("Pillar") of the 817: the controller at the end of the serial
// port that drives the probe carriage with its motor, counts the glass scale, switches the probe
// contact and keeps in its memory the Z and X correction tables (factory and customer), the
// calibration date, serial and article number, the heat correction and its firmware. The column is
// not available here; this class simulates it. It reads the frames the program writes (first byte:
// the command, then its parameters, little-endian) and answers each with a frame that starts with the
// same command byte; every cycle it also sends a status frame (command 0: scale count, flags,
// temperature). Simulated time advances by ZyklusMs per call of Zyklus(), not by the wall clock.
// A test sets up the workpiece under the probe (planes, bores, shafts, grooves, webs) and moves it
// sideways (X_mm) or turns the handwheel (Handrad) as the user would.
using System;
using System.Collections.Generic;
using System.Text;

namespace _817_WPF
{
    public static class Säule
    {
        // Befehlsbytes der Säule
        public const byte cStatus = 0, cMeasure = 1, cMeasureOff = 2, cStopMotor = 3, cGetCalibDate = 4, cGetZ = 5, cGetX = 6,
            cHeatOn = 7, cHeatOff = 8, cHeatFact = 9, cHeatOffs = 10, cSerialNo = 11, cArticleNo = 12, cFirmwareId = 13,
            cStateRef = 14, cFahren = 15, cAntasten = 16, cSetZ = 17, cSetX = 18, cSetCalibDate = 19, cGetParams = 20,
            cFirmware = 21, cStartRef = 22;

        public const int ZyklusMs = 20;
        public const double RohProMm = 10000;           // ein Zählschritt des Maßstabs = 0,1 µm

        public enum tArt { FlächeNachOben, FlächeNachUnten, Bohrung, Welle }
        /// <summary>Ein Element des Werkstücks. Flächen gelten zwischen X0 und X1, Bohrung und Welle haben ihre Mitte bei (X0, Z).</summary>
        public class Element { public tArt Art; public double Z, Durchm, X0, X1; }

        // ----- Simulation (Test setzt sie) -----
        public static double KugelDurchm_mm = 5;        // Tastkugel
        static double ReferenzMarke_mm = 20;     // Höhe der Kugelmitte an der Referenzmarke
        static double Oben_mm = 1100;            // oberes Ende des Verfahrwegs
        public static double Pos_mm;                    // wahre Höhe der Kugelmitte über der Messplatte
        public static double X_mm;                      // seitliche Lage des Tasters im Werkstück
        public static double Temperatur = 20;           // Temperatur der Säule in °C
        public static Func<double, double> Skalenfehler = z => 0;   // Fehler des Maßstabs in mm an der Höhe z
        public static List<Element> Werkstück = new List<Element>();

        // ----- Speicher der Säule -----
        public static string FirmwareId, KalibDatum;
        public static uint SerialNo, ArticleNo;
        public static ushort HeatFact;                  // Ausdehnung des Maßstabs in 0,01 µm/(m·K)
        public static short[] HeatOffs = new short[2];  // Korrektur der Temperaturfühler in 1/16 °C
        static bool HeatKorr;
        public static List<int[]>[] ZTab = new List<int[]>[2], XTab = new List<int[]>[2];   // [0] Werk, [1] Kunde; Zeile {Pos, Abweichung}

        // ----- Zustand -----
        public static bool Offen, Referenziert, Kontakt;
        public static byte MwRate = 20;
        static int Modus;                               // 0 steht, 1 fahren, 2 antasten, 3 Referenzfahrt
        static double Ziel_mm, V_mms, ZählerNull_mm;
        static Element KontaktEl; static bool KontaktBoden;
        static List<byte> FwBild;
        static Queue<byte[]> Ein = new Queue<byte[]>(), Aus = new Queue<byte[]>();

        static Säule() { Einschalten(100); }

        /// <summary>Eine neue Säule wird eingeschaltet: Werksspeicher leer, nicht referenziert, Zähler 0 an der Position Pos.</summary>
        public static void Einschalten(double Pos)
        {
            Pos_mm = Pos; X_mm = 0; Temperatur = 20; Skalenfehler = z => 0; Werkstück.Clear();
            FirmwareId = "817 Pillar 1.00";
            SpeicherLöschen();
            Offen = false; Kontakt = false; Modus = 0; KontaktEl = null;
            Ein.Clear(); Aus.Clear();
        }

        static void SpeicherLöschen()
        {
            KalibDatum = ""; SerialNo = 0; ArticleNo = 0; HeatFact = 0; HeatOffs = new short[2]; HeatKorr = false;
            for (int i = 0; i < 2; i++) { ZTab[i] = new List<int[]>(); XTab[i] = new List<int[]>(); }
            Referenziert = false; ZählerNull_mm = Pos_mm; FwBild = null;
        }

        public static Element Ebene(double Z, bool NachOben) { return Dazu(NachOben ? tArt.FlächeNachOben : tArt.FlächeNachUnten, Z, 0, -1e6, 1e6); }
        public static Element Bohrung(double ZMitte, double Durchm) { return Dazu(tArt.Bohrung, ZMitte, Durchm, 0, 0); }
        public static Element Welle(double ZMitte, double Durchm) { return Dazu(tArt.Welle, ZMitte, Durchm, 0, 0); }
        /// <summary>Nut: untere Fläche (nach oben) bei Z1, obere Fläche (nach unten) bei Z2.</summary>
        public static void Nut(double Z1, double Z2) { Ebene(Z1, true); Ebene(Z2, false); }
        /// <summary>Steg der Breite Breite (seitlich um X 0): Unterseite (nach unten) bei Z1, Oberseite (nach oben) bei Z2.</summary>
        public static void Steg(double Z1, double Z2, double Breite) { Dazu(tArt.FlächeNachUnten, Z1, 0, -Breite / 2, Breite / 2); Dazu(tArt.FlächeNachOben, Z2, 0, -Breite / 2, Breite / 2); }
        static Element Dazu(tArt Art, double Z, double Durchm, double X0, double X1)
        {
            Element e = new Element { Art = Art, Z = Z, Durchm = Durchm, X0 = X0, X1 = X1 };
            Werkstück.Add(e);
            return e;
        }

        // ----- serielle Schnittstelle -----
        public static bool Open(string Port) { Offen = !string.IsNullOrEmpty(Port); return Offen; }
        public static void Close() { Offen = false; Ein.Clear(); Aus.Clear(); }
        public static void Senden(byte[] Frame) { if (Offen && Frame.Length > 0) Ein.Enqueue((byte[])Frame.Clone()); }
        public static byte[] Lesen() { return Aus.Count > 0 ? Aus.Dequeue() : null; }

        /// <summary>Ein Zyklus der Säule: Befehle ausführen, Motor ZyklusMs lang bewegen, Status senden.</summary>
        public static void Zyklus()
        {
            if (!Offen) return;
            while (Ein.Count > 0) Befehl(Ein.Dequeue());
            Bewegen(ZyklusMs / 1000.0);
            List<byte> s = new List<byte> { cStatus };
            s.AddRange(BitConverter.GetBytes(Zähler()));
            s.Add((byte)((Kontakt ? 1 : 0) | (Modus != 0 ? 2 : 0) | (Referenziert ? 4 : 0) | (ZTab[0].Count > 1 ? 8 : 0)));
            s.AddRange(BitConverter.GetBytes((short)Math.Round(Fühler() * 16)));
            Aus.Enqueue(s.ToArray());
        }

        /// <summary>Der Benutzer dreht am Handrad (nur bei stehendem Motor); ein Werkstück hält den Taster auf.</summary>
        public static void Handrad(double mm)
        {
            if (Modus != 0) return;
            Ziel_mm = Pos_mm + mm; V_mms = 1e6; Modus = 1;
            Bewegen(1); Modus = 0;
        }

        static double Fühler() { return Temperatur + HeatOffs[0] / 16.0; }

        static int Zähler()
        {
            double a = HeatFact * 1e-8;
            double l = (Pos_mm + Skalenfehler(Pos_mm) - ZählerNull_mm) / (1 + a * (Temperatur - 20));
            if (HeatKorr) l *= 1 + a * (Fühler() - 20);
            return (int)Math.Round(l * RohProMm);
        }

        static void Befehl(byte[] f)
        {
            byte c = f[0];
            List<byte> a = new List<byte> { c };
            switch (c)
            {
                case cMeasure: if (f.Length > 1 && f[1] > 2) MwRate = f[1]; break;
                case cStopMotor: Modus = 0; break;
                case cGetCalibDate: a.AddRange(Encoding.ASCII.GetBytes(KalibDatum)); break;
                case cSetCalibDate: KalibDatum = Encoding.ASCII.GetString(f, 1, f.Length - 1); break;
                case cGetZ: case cGetX: Tabelle(a, (c == cGetZ ? ZTab : XTab)[f.Length > 1 ? f[1] & 1 : 0]); break;
                case cSetZ: case cSetX:
                    List<int[]> t = new List<int[]>();
                    for (int i = 0; i < BitConverter.ToUInt16(f, 2); i++) t.Add(new int[] { BitConverter.ToInt32(f, 4 + 8 * i), BitConverter.ToInt32(f, 8 + 8 * i) });
                    (c == cSetZ ? ZTab : XTab)[f[1] & 1] = t;
                    break;
                case cHeatOn: HeatKorr = true; break;
                case cHeatOff: HeatKorr = false; break;
                case cHeatFact: HeatFact = BitConverter.ToUInt16(f, 1); break;
                case cHeatOffs: if (f[1] >= 1 && f[1] <= 2) HeatOffs[f[1] - 1] = BitConverter.ToInt16(f, 2); break;
                case cSerialNo: SerialNo = BitConverter.ToUInt32(f, 1); break;
                case cArticleNo: ArticleNo = BitConverter.ToUInt32(f, 1); break;
                case cFirmwareId: a.AddRange(Encoding.ASCII.GetBytes(FirmwareId)); break;
                case cStateRef: a.Add((byte)(Referenziert ? 2 : Modus == 3 ? 1 : 0)); break;
                case cStartRef: if (Modus == 0) { Modus = 3; V_mms = 10; } break;
                case cGetParams:
                    a.AddRange(BitConverter.GetBytes(SerialNo)); a.AddRange(BitConverter.GetBytes(ArticleNo));
                    a.AddRange(BitConverter.GetBytes(HeatFact)); a.AddRange(BitConverter.GetBytes(HeatOffs[0]));
                    a.AddRange(BitConverter.GetBytes(HeatOffs[1])); a.Add((byte)(HeatKorr ? 1 : 0));
                    break;
                case cFahren:
                    Ziel_mm = ZählerNull_mm + BitConverter.ToInt32(f, 1) / RohProMm; V_mms = BitConverter.ToUInt16(f, 5) / 10.0;
                    Modus = 1; KontaktEl = null;
                    break;
                case cAntasten:
                    V_mms = (f[1] == 1 ? 1 : -1) * BitConverter.ToUInt16(f, 2) / 10.0;
                    Modus = 2; KontaktEl = null;
                    break;
                case cFirmware:
                    Modus = 0;
                    if (FwBild == null) FwBild = new List<byte>();
                    if (f.Length > 1) { for (int i = 1; i < f.Length; i++) FwBild.Add(f[i]); break; }
                    // Ende der Übertragung: neue Firmware, der Speicher der alten ist verloren
                    string s = Encoding.ASCII.GetString(FwBild.ToArray());
                    int n = s.IndexOfAny(new char[] { '\r', '\n' });
                    SpeicherLöschen();
                    FirmwareId = n < 0 ? s : s.Substring(0, n);
                    a.Add(0);
                    break;
            }
            Aus.Enqueue(a.ToArray());
        }

        static void Tabelle(List<byte> a, List<int[]> t)
        {
            a.AddRange(BitConverter.GetBytes((ushort)t.Count));
            foreach (int[] z in t) { a.AddRange(BitConverter.GetBytes(z[0])); a.AddRange(BitConverter.GetBytes(z[1])); }
        }

        /// <summary>Höhe der Kugelmitte, an der das Element die Kugel von unten (Boden) oder oben aufhält; NaN, wenn es sie dort nicht berührt.</summary>
        static double Grenze(Element e, bool Boden)
        {
            double r = KugelDurchm_mm / 2, dx = X_mm - e.X0, q, h;
            switch (e.Art)
            {
                case tArt.FlächeNachOben: return Boden && X_mm >= e.X0 && X_mm <= e.X1 ? e.Z + r : double.NaN;
                case tArt.FlächeNachUnten: return !Boden && X_mm >= e.X0 && X_mm <= e.X1 ? e.Z - r : double.NaN;
                case tArt.Bohrung: q = e.Durchm / 2 - r; if (Math.Abs(dx) >= q) return double.NaN; h = Math.Sqrt(q * q - dx * dx); return Boden ? e.Z - h : e.Z + h;
                default: q = e.Durchm / 2 + r; if (Math.Abs(dx) >= q) return double.NaN; h = Math.Sqrt(q * q - dx * dx); return Boden ? e.Z + h : e.Z - h;
            }
        }

        static void Bewegen(double dt)
        {
            // Der Messplatte unter dem Taster ist die unterste Fläche
            double Boden = KugelDurchm_mm / 2, Decke = Oben_mm;
            Element eB = null, eD = null;
            foreach (Element e in Werkstück)
            {
                double g = Grenze(e, true);
                if (g <= Pos_mm + 1e-9 && g > Boden) { Boden = g; eB = e; }
                g = Grenze(e, false);
                if (g >= Pos_mm - 1e-9 && g < Decke) { Decke = g; eD = e; }
            }
            // Im Kontakt folgt der Taster mit seiner Messkraft der berührten Fläche, wenn das Werkstück bewegt wird
            if (Modus == 2 && KontaktEl != null)
            {
                double g = Grenze(KontaktEl, KontaktBoden);
                if (!double.IsNaN(g) && Math.Abs(g - Pos_mm) < 1) { Pos_mm = g; Kontakt = true; return; }
                KontaktEl = null;
            }
            double v = Modus == 1 ? Math.Sign(Ziel_mm - Pos_mm) * Math.Abs(V_mms) : Modus == 2 ? V_mms : Modus == 3 ? Math.Sign(ReferenzMarke_mm - Pos_mm) * V_mms : 0;
            double p = Pos_mm + v * dt;
            if (Modus == 1 && (v > 0 ? p >= Ziel_mm : p <= Ziel_mm)) { p = Ziel_mm; Modus = 0; }
            if (Modus == 3 && (v > 0 ? p >= ReferenzMarke_mm : p <= ReferenzMarke_mm))
            {
                p = ReferenzMarke_mm; Modus = 0; Referenziert = true; ZählerNull_mm = 0;
            }
            Kontakt = false;
            if (p <= Boden) { p = Boden; Kontakt = true; KontaktEl = eB; KontaktBoden = true; }
            if (p >= Decke) { p = Decke; Kontakt = eD != null; KontaktEl = eD; KontaktBoden = false; }
            // Fahren und Referenzfahrt halten an, wenn etwas im Weg ist (Referenzfahrt dann ohne Referenz)
            if (Kontakt && (Modus == 1 || Modus == 3)) Modus = 0;
            Pos_mm = p;
        }
    }
}
