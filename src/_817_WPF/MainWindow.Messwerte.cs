using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void ButtonDistanzberechnung_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        private void ButtonSymmetrieberechnung_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        private void ButtonAutoDistanz_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        private void ButtonAutoKette_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        private void ButtonNullpunktLetzterMesswert_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        private void ButtonNullpunkte_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void AddMesswert(Messwert mw, D.tWertAnzeigeOben WAO, D.tWertAnzeigeUnten WAU)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void WertAnzeigeOben(D.tWertAnzeigeOben WAO)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void WertAnzeigeUnten(D.tWertAnzeigeUnten WAU)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void CtrlButtonsEnabled()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void DataGridRefreshAndPosItem0()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }
    }
}
