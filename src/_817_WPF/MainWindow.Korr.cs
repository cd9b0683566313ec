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
            // vom Hauptbildschirm, aus der Kalibrierprüfung und aus der X-Korrektur (die Seiten schalten den Button frei)
            if (D.ActMenü != D.tMenü.mMain && D.ActMenü != D.tMenü.mKalibWh && D.ActMenü != D.tMenü.mXKorrektur) return;

            DataGrid.Visibility = Visibility.Hidden;

            NavigateToMenü(D.tMenü.mTasterKalib, true);
        }
        //-------------------Mausclick Tasterkalibrierung ENDE--------------------------
    }
}
