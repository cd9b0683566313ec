using System;
using System.Collections.Generic;
using System.Windows;

namespace _817_WPF
{
    public static partial class D
    {
        public static bool ShowHelp(object sender, RoutedEventArgs e)
        {
            if (!HelpActive) return false;
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void LoadIni()
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void SaveIni()
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void TranslateContents()
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void ShowPwService(int x, int y)
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void HidePwService()
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }

        public static void WindowsShutDown()
        {
            throw new NotImplementedException("Settings, menus and navigation: D's settings file, the menu pages, OK/X, help and passwords");
        }
    }
}
