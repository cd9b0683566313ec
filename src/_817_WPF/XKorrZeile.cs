using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Eine Zeile einer Korrekturtabelle: Maschinenposition und Abweichung in Rohwerten.
    /// </summary>
    public class XKorrZeile
    {
        public int iMaschinenPosRoh { get; set; }
        public int iAbweichungRoh { get; set; }
        public string MaschPosInUnitStr { get { return DM.RohToUnitString(iMaschinenPosRoh); } }
        public string KorrValInUnitStr { get { return DM.RohToUnitString(iAbweichungRoh); } }
    }
}
