using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void ButtonComPortDMOpen_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        private void ButtonSendCommand_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }

        public void AddToDmLog(string s)
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }
    }
}
