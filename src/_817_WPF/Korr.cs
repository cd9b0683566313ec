using System;
using System.Collections.Generic;
using System.Linq;

namespace _817_WPF
{
    /// <summary>
    /// Aufnahme einer Korrekturtabelle (Z-Korrektur, Kalibriertabelle, X-Tabelle) in eine Liste
    /// von XKorrZeile; die Seiten PageZKorrektur und PageRechtWink rufen sie auf.
    /// Z: die erste Antastung (Fuß des Endmaßes) ist der Bezug mit Abweichung 0, jede weitere
    /// Antastung am Endmaß der Nennhöhe SollRoh über dem Bezug gibt die Abweichung
    /// Istwert - Sollwert an ihrer Maschinenposition.
    /// </summary>
    public class KorrAufnahme
    {
        public List<XKorrZeile> Lst;
        public bool NullGesetzt = false;
        public int NullPosRoh = 0;
        // Nennhöhe des nächsten Punktes über dem Bezug, danach um SchrittRoh erhöht
        public int SollRoh = 0;
        public int SchrittRoh = 0;
        public static double AbwMax_mm = 1.0;
        public bool AbwZuGross = false;

        public KorrAufnahme(List<XKorrZeile> lst, bool AlteLöschen)
        {
            Lst = lst;
            if (AlteLöschen) Lst.Clear();
        }

        // Antastung am Endmaß; false: Abweichung zu groß, der Punkt wird nicht übernommen
        public bool NeuMesswert(int AntastPosRoh)
        {
            AbwZuGross = false;
            if (!NullGesetzt)
            {
                NullGesetzt = true;
                NullPosRoh = AntastPosRoh;
                Einfügen(AntastPosRoh, 0);
                SollRoh = SchrittRoh;
                return true;
            }
            int Abw = AntastPosRoh - NullPosRoh - SollRoh;
            if (Math.Abs(Abw) > DM.mmToRoh(AbwMax_mm))
            {
                AbwZuGross = true;
                return false;
            }
            Einfügen(AntastPosRoh, Abw);
            SollRoh += SchrittRoh;
            return true;
        }

        // Punkt an Position einfügen (ein Punkt gleicher Position wird ersetzt), nach Position sortiert
        public void Einfügen(int PosRoh, int AbwRoh)
        {
            Lst.RemoveAll(o => o.iMaschinenPosRoh == PosRoh);
            Lst.Add(new XKorrZeile() { iMaschinenPosRoh = PosRoh, iAbweichungRoh = AbwRoh });
            Lst.Sort((a, b) => a.iMaschinenPosRoh.CompareTo(b.iMaschinenPosRoh));
        }

        // Spanne der Abweichungen (Rechtwinkligkeit); Int32.MaxValue: Punkt ohne Abweichung
        public static int SpanneRoh(List<XKorrZeile> Lst)
        {
            List<int> Abw = Lst.Where(o => o.iAbweichungRoh != Int32.MaxValue).Select(o => o.iAbweichungRoh).ToList();
            return Abw.Count == 0 ? 0 : Abw.Max() - Abw.Min();
        }

        public static List<XKorrZeile> Kopie(List<XKorrZeile> Lst)
        {
            return Lst.Select(o => new XKorrZeile() { iMaschinenPosRoh = o.iMaschinenPosRoh, iAbweichungRoh = o.iAbweichungRoh }).ToList();
        }
    }
}

namespace _817_WPF
{
    /// <summary>
    /// Tasterkalibrierung am Kalibriernormal: die Bohrung des Normals (D.KalibDurchmBohrung) wird
    /// von oben (unterer Scheitel) und von unten (oberer Scheitel) angetastet; die Positionen sind
    /// die der Kugelmitte (Abl.AntastPos). Ihr Abstand ist die Bohrung weniger den Durchmesser des
    /// Tasters, ihre Mitte die Mitte der Bohrung. Taster [0]: Einfach- bzw. oberer Doppeltaster,
    /// [1]: unterer Doppeltaster, dessen Versatz die Mitte der Bohrung auf die des oberen legt.
    /// </summary>
    public class TasterKalibrierung
    {
        // [Taster, 0 von oben / 1 von unten]
        public int[,] PosRoh = { { Int32.MaxValue, Int32.MaxValue }, { Int32.MaxValue, Int32.MaxValue } };

        public static int Taster { get { return D.DoppeltasterAktiv && !D.DoppeltasterOben ? 1 : 0; } }

        public void NeuMesswert(bool VonOben, int AntastPos)
        {
            PosRoh[Taster, VonOben ? 0 : 1] = AntastPos;
        }

        public bool Fertig(int T) { return PosRoh[T, 0] != Int32.MaxValue && PosRoh[T, 1] != Int32.MaxValue; }

        public int DurchmesserRoh(int T) { return D.KalibDurchmBohrung - (PosRoh[T, 1] - PosRoh[T, 0]); }

        public int MitteRoh(int T) { return (PosRoh[T, 0] + PosRoh[T, 1]) / 2; }

        // Ergebnis für die Messabläufe übernehmen (D.TasterOffsetPlusDurchmesser)
        public void Übernehmen()
        {
            if (Fertig(0)) D.TasterDurchmesser = DurchmesserRoh(0);
            if (!D.DoppeltasterAktiv || !Fertig(1)) return;
            D.TasterDurchmesserUnten = DurchmesserRoh(1);
            if (Fertig(0)) D.TasterOffset[1] = D.TasterOffset[0] + MitteRoh(0) - MitteRoh(1);
        }
    }
}
