using System;
using System.Windows;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für App.xaml: startet das eine Hauptfenster (StartupUri).
    /// </summary>
    public partial class App : Application
    {
        public static MainWindow AppWindow;
        public static IntPtr AppWindowHandle;
    }
}
