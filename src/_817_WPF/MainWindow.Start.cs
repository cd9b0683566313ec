using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;

namespace _817_WPF
{
    /// <summary>
    /// Felder und Start des Hauptfensters.
    /// </summary>
    public partial class MainWindow
    {
        // Messung
        public bool KonusMessung = false;
        public bool BohrungUnten = false;
        public bool WelleVonOben = false;
        public bool MouseCancel = false;
        public int MouseDownTick = 0;
        public bool DemoAblauf = false;
        public int DemoAblaufStep = 0;
        public bool DataGridAutoSelected = false;
        public int Duration = 100;
        public Pdf Pdf;

        // Akku
        public int BattLow = 0;
        public int BattLowShutDown = 0;
        public int BattLowShutDownStartTick = 0;
        public int BattLowShutDownBoxTick = 0;
        public int BattLowStartTick = 0;
        public int BattProz5Alt = -1;
        public int BattProzAlt = -1;
        public int BattProzMin = 101;
        public WPFMessageBox.MessageBox MessageBoxBattLow;
        public WPFMessageBox.MessageBox MessageBoxBattLowShutDown;

        // Rohwertkurve (Diagnose)
        public List<Line> LstL = new List<Line>();
        public int x = 0;
        public int yAlt = 0;
        public int yNull = 0;

        public MainWindow()
        {
            App.AppWindow = this;
            InitializeComponent();
        }

        private void MainWin_Loaded(object sender, RoutedEventArgs e)
        {
            App.AppWindowHandle = new WindowInteropHelper(this).Handle;
            Tools.Buttons.AppWindowHandle = App.AppWindowHandle;
            // Einstellungen zuerst: Einheit und Auflösung gelten für die Anzeige der Liste
            MenüStart();
            // Korrekturtabellen des Anwenders
            F.LoadLstZKorrBinData(1, D.ZKorrCustBinFileName);
            F.LoadLstXKorrBinData(1, D.XKorrCustBinFileName);
            // Messwertliste und Nullpunkte vom letzten Lauf
            D.LoadLstMesswerte();
            DataGridRefreshAndPosItem0();
            // Buttons nach der Liste, mit dem Symbol des aktiven Nullpunkts
            CtrlButtonsEnabled();
            SäuleStart();
            DatenübertragungStart();
            StartService();
            AnzeigeStart();
            // Passwortschutz der Geräteeinstellungen: gesperrt bis zum richtigen Passwort
            if (D.Passwortschutz) new PwSperre { Owner = this }.ShowDialog();
        }

        private void MainWin_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = D.PreventFocusLost;
        }
    }
}
