using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class PageZKorrektur : Page
    {
        public void Init(bool Kalib, bool NeueAufnahme, int FactCust, bool AlteLöschen)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }
    }
}
