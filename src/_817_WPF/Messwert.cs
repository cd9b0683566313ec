using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Ein Messwert der Messwertliste (Zeile des DataGrid im Hauptfenster).
    /// </summary>
    public class Messwert : IComparable<Messwert>
    {
        public int iId { get; set; }
        public D.tMesswertTyp MesswertTyp { get; set; }
        public int iValueZ1 { get; set; }
        public int iValueExt1 { get; set; }
        public int NullpunktTyp { get; set; }
        public string ImageNull { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Comment { get; set; }
        public string sId { get { return D.IdString(iId); } }

        public string sValue1Func(bool MitEinheit, D.tSendDest Dest, bool b2, bool b3)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public string sValue2Func(D.tSendDest Dest, out bool Blk)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public int CompareTo(Messwert other)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }
    }
}
