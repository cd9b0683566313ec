using System;
using System.Windows;

namespace _817_WPF
{
    public partial class MainWindow
    {
        //-------------------Mausclick Tasterkalibrierung ANFANG--------------------------
        private void ButtonTasterkalibrierung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            if (!Abl.Ready()) return;

            DataGrid.Visibility = Visibility.Hidden;

            NavigateToMenü(D.tMenü.mTasterKalib, true);
        }
        //-------------------Mausclick Tasterkalibrierung ENDE--------------------------
    }
}
