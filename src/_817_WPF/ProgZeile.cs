using System;
using System.Collections.Generic;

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
        public string ProgName { get; set; }

        public int CompareTo(ProgZeile other)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }
    }
}
