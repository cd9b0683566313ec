using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tools;

namespace _817_WPF
{
    /// <summary>
    /// 2D-Messung: die Bohrungsmitten des Werkstücks in Lage 1 geben Z, nach Drehen um 90° in Lage 2
    /// geben sie X. Die Seite listet die Punkte (X, Z); LblMwZCnt/LblMwXCnt im Hauptfenster zählen
    /// die Messungen der beiden Lagen. D.Reset2D() ist vorher gelaufen (MainWindow.Button2D_Click).
    /// </summary>
    public partial class Page2D : Page
    {
        public class Zeile2D
        {
            public string Nr { get; set; }
            public string X { get; set; }
            public string Z { get; set; }
        }

        private List<Zeile2D> LstZeilen = new List<Zeile2D>();

        public Page2D()
        {
            InitializeComponent();
            Show2D();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Translate.TranslateChildControls(this);
        }

        public bool HandleCancel()
        {
            return true;
        }

        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        {
            ZählerLöschen();
        }

        public void CloseOk()
        {
            ZählerLöschen();
        }

        /// <summary>
        /// A measuring task is done (the main window's loop calls this instead of adding the value to
        /// the list): its value, if a bore centre, is taken into the current position.
        /// </summary>
        public void NeuMesswert(int AntastPos)
        {
            Messwert mw = Abl.LetzterMesswert;
            Abl.LetzterMesswert = null;
            if (mw != null && D.Add2DMesswert(mw)) Show2D();
        }

        //----- Anzeige ANFANG -----
        private void Show2D()
        {
            Buttons.ShowButtonAktive(ButtonLage1, D.Lage2D == 1, false);
            Buttons.ShowButtonAktive(ButtonLage2, D.Lage2D == 2, false);

            // Bores measured in position 1 only are listed with their Z, X still empty.
            LstZeilen.Clear();
            for (int i = 0; i < D.Lst2DZ.Count || i < D.Lst2DX.Count; i++)
            {
                LstZeilen.Add(new Zeile2D
                {
                    Nr = (i + 1).ToString(),
                    X = i < D.Lst2DX.Count ? DM.RohToUnitString(D.Lst2DX[i]) : "",
                    Z = i < D.Lst2DZ.Count ? DM.RohToUnitString(D.Lst2DZ[i]) : ""
                });
            }
            DataGrid.ItemsSource = LstZeilen;
            DataGrid.Items.Refresh();

            App.AppWindow.LblMwZCnt.Content = D.Lst2DZ.Count.ToString();
            App.AppWindow.LblMwXCnt.Content = D.Lst2DX.Count.ToString();
        }

        private void ZählerLöschen()
        {
            App.AppWindow.LblMwZCnt.Content = "";
            App.AppWindow.LblMwXCnt.Content = "";
        }
        //----- Anzeige ENDE -----

        //----- Buttons ANFANG -----
        private void ButtonLage1_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.Lage2D = 1;
            Show2D();
        }

        private void ButtonLage2_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.Lage2D = 2;
            Show2D();
        }

        private void ButtonNeu_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.Reset2D();
            Show2D();
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
        //----- Buttons ENDE -----
    }
}
