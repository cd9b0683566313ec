using System;
using System.Collections.Generic;
using System.Globalization;

namespace _817_WPF
{
    /// <summary>
    /// Ein Messwert der Messwertliste (Zeile des DataGrid im Hauptfenster).
    /// Werte in Rohinkrementen: iValueZ1 ist bei NullpunktTyp >= 0 die Maschinenposition (angezeigt
    /// wird sie gegen den Nullpunkt, gegen den sie gemessen wurde: iNullpunktRoh), bei NullpunktTyp
    /// -5 eine Länge (Distanz, Spanne); beim Kegelwinkel der Winkel in 1/100000 Grad.
    /// iValueExt1 ist der zweite Wert (Durchmesser, Breite), int.MaxValue = keiner.
    /// </summary>
    public class Messwert : IComparable<Messwert>
    {
        public int iId { get; set; }
        public D.tMesswertTyp MesswertTyp { get; set; }
        public int iValueZ1 { get; set; }
        public int iValueExt1 { get; set; }
        public int NullpunktTyp { get; set; }
        // Lage des Nullpunkts beim Messen (int.MaxValue: noch nicht übernommen, dann der aktuelle)
        public int iNullpunktRoh { get; set; } = int.MaxValue;
        public string ImageNull { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Comment { get; set; }
        public string sId { get { return D.IdString(iId); } }

        // Spalten des DataGrid
        public string sValue1 { get { return sValue1Func(true, D.tSendDest.Anzeige, true, false); } }
        public string sNullwert { get { return sValue1Func(true, D.tSendDest.Anzeige, false, true); } }
        public string sValue2 { get { bool Blk; return sValue2Func(D.tSendDest.Anzeige, out Blk); } }

        /// <summary>Eine Position gegen einen Nullpunkt (nicht Distanz, Spanne oder Winkel).</summary>
        public bool IstPosition { get { return NullpunktTyp >= 0 && NullpunktTyp < D.aNullpunkt.Length; } }

        int NullRoh { get { return iNullpunktRoh != int.MaxValue ? iNullpunktRoh : D.aNullpunktRoh[NullpunktTyp]; } }

        /// <summary>
        /// Wert 1 (MitWert) und/oder der Nullpunkt, gegen den er gemessen wurde (MitNullwert: Name
        /// und Lage; leer beim Maschinennullpunkt), in der eingestellten Einheit und Auflösung.
        /// Funk sendet immer mit Dezimalpunkt.
        /// </summary>
        public string sValue1Func(bool MitEinheit, D.tSendDest Dest, bool MitWert, bool MitNullwert)
        {
            string s = "";
            if (MitWert)
            {
                if (MesswertTyp == D.tMesswertTyp.mtKegelWinkel_) s = WinkelString(iValueZ1 / 100000.0, Dest);
                else s = LängeString(IstPosition ? iValueZ1 - NullRoh : iValueZ1, MitEinheit, Dest);
            }
            if (MitNullwert && IstPosition && NullpunktTyp > 0)
            {
                if (s != "") s += " ";
                s += D.aNullpunkt[NullpunktTyp] + " " + LängeString(NullRoh, MitEinheit, Dest);
            }
            return s;
        }

        /// <summary>
        /// Wert 2 (Durchmesser, Breite); Blk: es gibt keinen (leer). Mit Einheit außer beim Senden
        /// (Funk, Drucker, USB), dort nach D.EinheitSenden.
        /// </summary>
        public string sValue2Func(D.tSendDest Dest, out bool Blk)
        {
            Blk = iValueExt1 == int.MaxValue;
            if (Blk) return "";
            bool Senden = Dest == D.tSendDest.Funk || Dest == D.tSendDest.Drucker || Dest == D.tSendDest.USB;
            return LängeString(iValueExt1, !Senden || D.EinheitSenden, Dest);
        }

        /// <summary>Zeile der TXT-Datei: Nr, Typ, Wert, Wert 2, Nullpunkt, Kommentar (Tab getrennt).</summary>
        public string TxtZeile(D.tSendDest Dest)
        {
            bool Blk;
            return sId + "\t" + D.aMesswertTypImage1[(int)MesswertTyp] + "\t" + sValue1Func(true, Dest, true, false) + "\t"
                + sValue2Func(Dest, out Blk) + "\t" + sValue1Func(true, Dest, false, true) + "\t" + Comment;
        }

        static string LängeString(int Roh, bool MitEinheit, D.tSendDest Dest)
        {
            string s = DM.RohToUnitString(Roh);
            if (Dest == D.tSendDest.Funk) s = s.Replace(',', '.');
            if (MitEinheit) s += " " + D.aLabelEinheit[(int)D.Einheit];
            return s;
        }

        static string WinkelString(double Grad, D.tSendDest Dest)
        {
            string s;
            if (D.WinkelDezimal) s = Grad.ToString("0.0000", CultureInfo.InvariantCulture) + "°";
            else
            {
                long Sek = (long)Math.Round(Math.Abs(Grad) * 3600);
                s = (Grad < 0 ? "-" : "") + (Sek / 3600) + "°" + (Sek % 3600 / 60).ToString("00") + "'" + (Sek % 60).ToString("00") + "\"";
            }
            return Dest == D.tSendDest.Funk ? s : Tools.Cfg.CtrlDecSep(s);
        }

        //-------------------Datei der Messwertliste ANFANG--------------------------
        public string DatZeile()
        {
            return string.Join("\t", iId, (int)MesswertTyp, iValueZ1, iValueExt1, NullpunktTyp, iNullpunktRoh, Image1, Image2, ImageNull, (Comment ?? "").Replace('\t', ' '));
        }

        public static Messwert AusDatZeile(string Zeile)
        {
            string[] t = Zeile.Split('\t');
            int[] i = new int[6];
            if (t.Length < 10) return null;
            for (int n = 0; n < 6; n++) if (!int.TryParse(t[n], out i[n])) return null;
            return new Messwert
            {
                iId = i[0], MesswertTyp = (D.tMesswertTyp)i[1], iValueZ1 = i[2], iValueExt1 = i[3], NullpunktTyp = i[4], iNullpunktRoh = i[5],
                Image1 = t[6], Image2 = t[7], ImageNull = t[8], Comment = t[9]
            };
        }
        //-------------------Datei der Messwertliste ENDE--------------------------

        /// <summary>Nach der Nummer, d.h. in der Reihenfolge der Messung.</summary>
        public int CompareTo(Messwert other)
        {
            return iId.CompareTo(other.iId);
        }
    }
}
