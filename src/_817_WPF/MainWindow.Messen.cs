using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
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
