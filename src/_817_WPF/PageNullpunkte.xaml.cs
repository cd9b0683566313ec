using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class PageNullpunkte : Page
    {
        public void CtrlButtonsEnabled()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }
    }
}
