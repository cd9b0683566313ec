using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void ButtonTasterkalibrierung_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }
    }
}
