using System;
using System.Windows;
using System.ComponentModel;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void MainWin_Closing(object sender, CancelEventArgs e)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public void CloseAll(bool Beenden)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }
    }
}
