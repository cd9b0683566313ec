using System;
using System.Collections.Generic;
using System.IO;

namespace _817_WPF
{
    /// <summary>
    /// Zeile der Programm- und Ergebnisliste in PageProgSelect.
    /// </summary>
    public class ProgZeile : IComparable<ProgZeile>
    {
        public string FileName { get; set; }
        public DateTime DT { get; set; }
        public bool FNameHasDT { get; set; }
        // Programmname = Dateiname ohne Endung
        public string ProgName { get { return Path.GetFileNameWithoutExtension(FileName); } }

        /// <summary>
        /// Ergebnisse mit Datum im Namen zuerst, das neueste oben; sonst (Programme) nach Namen.
        /// </summary>
        public int CompareTo(ProgZeile other)
        {
            if (FNameHasDT != other.FNameHasDT) return FNameHasDT ? -1 : 1;
            if (FNameHasDT && DT != other.DT) return other.DT.CompareTo(DT);
            return string.Compare(FileName, other.FileName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
