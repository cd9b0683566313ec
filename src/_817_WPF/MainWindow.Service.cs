using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Threading;
using MessageBox = WPFMessageBox.MessageBox;
using MessageBoxButton = WPFMessageBox.MessageBoxButton;

namespace _817_WPF
{
    public partial class MainWindow
    {
        // Akku alle 2 s lesen
        DispatcherTimer TimerBatt = new DispatcherTimer();
        bool AllesGeschlossen = false;

        //-------------------Start Service ANFANG--------------------------
        /// <summary>
        /// Aus MainWin_Loaded: Nachrichten des Fensters (auch der Blinktakt von Tools.Buttons), Tischgerät, BMC und Akkutimer.
        /// </summary>
        void StartService()
        {
            HwndSource.FromHwnd(App.AppWindowHandle).AddHook(WndProc);
            FT260.FirmwareProgress += FT260_FirmwareProgress;
            FT260.FirmwareReady += FT260_FirmwareReady;
            FT260.Init();
            // die eingestellte Helligkeit (Geräteeinstellungen) gilt auch nach dem Start
            FT260.SetBrightness(D.Brightness);
            BMC.Init();
            TimerBatt.Tick += TimerBatt_Tick;
            TimerBatt.Interval = new TimeSpan(0, 0, 2);
            TimerBatt.Start();
        }
        //-------------------Start Service ENDE--------------------------

        //-------------------Nachrichten ANFANG--------------------------
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case Tools.Cfg.WM_BlinkTick:
                    // hält die Anwendung in Arbeit (Tools.Buttons); das Blinken selbst macht der Blinktimer
                    handled = true;
                    break;
                case BMC.WM_BMC_GPIO_0:
                    // wParam = Pegel von GPIO0: 0 = Ausschalter gedrückt (auch BtnAusschalter), 1 = losgelassen
                    handled = true;
                    if (wParam.ToInt32() == 0) Dispatcher.BeginInvoke(new Action(Ausschalten));
                    break;
                case 40205:
                    // langer Druck auf Welle (1) / Bohrung (2): Richtung umgeschaltet
                    handled = true;
                    HandleWelleBohrungMessage(wParam.ToInt32());
                    break;
            }
            return IntPtr.Zero;
        }

        void Ausschalten()
        {
            if (MessageBox.Show(Tools.Translate.ButtonContents, LblMsgHerunterfahren.Content.ToString(), "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                D.UartCmdAndWindowsShutDown();
            }
        }
        //-------------------Nachrichten ENDE--------------------------

        //-------------------Akku ANFANG--------------------------
        private void TimerBatt_Tick(object sender, EventArgs e)
        {
            int BattProz;
            int Zustand = D.BattLesen(out BattProz);
            HandleBattProzent1(BattProz, Zustand);
            if (D.DoLogTemp) D.LogTemp();
        }
        //-------------------Akku ENDE--------------------------

        //-------------------Firmware Tischgerät ANFANG--------------------------
        // Die Meldungen kommen aus dem Sendethread des Tischgeräts.
        void FT260_FirmwareProgress(int Proz)
        {
            Dispatcher.BeginInvoke(new Action(() => (AktSeite as PageUpdate)?.SetProgressBar(Proz)));
        }

        void FT260_FirmwareReady(int Result, int Param)
        {
            Dispatcher.BeginInvoke(new Action(() => (AktSeite as PageUpdate)?.DeskTopReady(Result, Param)));
        }
        //-------------------Firmware Tischgerät ENDE--------------------------

        //-------------------Beenden ANFANG--------------------------
        private void MainWin_Closing(object sender, CancelEventArgs e)
        {
            CloseAll(false);
        }

        /// <summary>
        /// Speichert die Einstellungen und schließt die Geräte; Beenden = true beendet das Programm.
        /// </summary>
        public void CloseAll(bool Beenden)
        {
            if (!AllesGeschlossen)
            {
                AllesGeschlossen = true;
                TimerBatt.Stop();
                BMC.StopTimerRead();
                TimerMessen?.Stop();
                // gespeichert werden die Einstellungen ohne die vorläufigen Werte der gezeigten Seite (und der, aus der die Tasterkalibrierung kam)
                SeiteRufen("CloseCancel");
                if (SeiteVorTasterKalib != null) { AktSeite = SeiteVorTasterKalib; SeiteRufen("CloseCancel"); }
                D.SaveIni();
                DM.Close();
                DataSend.ClosePort();
                FT260.Close();
            }
            if (Beenden) Application.Current.Shutdown();
        }
        //-------------------Beenden ENDE--------------------------
    }
}
