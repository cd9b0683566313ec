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
    /// von oben (unterer Scheitel) und von unten (oberer Scheitel) angetastet. Der Abstand der
    /// beiden Tastermittelpunkte ist die Bohrung weniger den Tasterdurchmesser.
    /// </summary>
    public class TasterKalibrierung
    {
        public int PosVonObenRoh = Int32.MaxValue;
        public int PosVonUntenRoh = Int32.MaxValue;

        public bool Fertig { get { return PosVonObenRoh != Int32.MaxValue && PosVonUntenRoh != Int32.MaxValue; } }

        public int TasterDurchmesserRoh { get { return D.KalibDurchmBohrung - (PosVonUntenRoh - PosVonObenRoh); } }

        // Ergebnis für die Messabläufe übernehmen
        public void Übernehmen()
        {
            D.TasterDurchmesser = TasterDurchmesserRoh;
        }
    }
}
