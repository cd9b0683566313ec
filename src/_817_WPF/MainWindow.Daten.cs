using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void ButtonDatenübertragung_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }

        public void SetButtonDatenübertragung()
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }
    }
}
