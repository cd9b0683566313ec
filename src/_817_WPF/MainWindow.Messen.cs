using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        /// <summary>Der Messtakt: alle DM.ZyklusMs ein Zyklus der Säule.</summary>
        void TimerMessen_Tick(object sender, EventArgs e)
        {
            DM.Zyklus();
            DiagZyklus();
        }

        private void ButtonQuick_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        private void ButtonDoppeltasterOben_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        private void ButtonDoppeltasterUnten_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }
    }
}
