using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        private void ButtonMenü_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        private void ButtonAbbruch_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        private void ButtonPfeilRechts_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        private void ButtonPfeilLinks_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public void NavigateToMenü(D.tMenü Menü, bool Vor)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }
    }
}
