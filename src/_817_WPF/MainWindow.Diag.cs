using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace _817_WPF
{
    public partial class MainWindow
    {
        //----- Säule und Diagnose ANFANG -----
        DispatcherTimer TimerMessen;

        /// <summary>Beim Start: Antworten der Säule an die Seiten leiten, Befehlsliste der Diagnose füllen, Säule verbinden, Messtakt starten.</summary>
        void SäuleStart()
        {
            DM.Antwort += DM_Antwort;
            // AddNextAction kommt auch aus Hintergrund-Threads (PageUpdate), das Protokoll schreibt der Oberflächen-Thread
            DM.Log += s => { if (D.DoCmdLog) Dispatcher.BeginInvoke(new Action(() => AddToDmLog(s))); };
            MessenStart();
            foreach (DM.tAction a in Enum.GetValues(typeof(DM.tAction))) CbxSendCommand.Items.Add(a.ToString());
            List<string> l = D.GetAllComPorts();
            DM.Open(l.Count > 0 ? l[0] : "COM1");
            TimerMessen = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(DM.ZyklusMs) };
            TimerMessen.Tick += TimerMessen_Tick;
            TimerMessen.Start();
        }

        private void ButtonComPortDMOpen_Click(object sender, RoutedEventArgs e)
        {
            if (ListBoxComPorts.SelectedItem == null) return;
            DM.Open(ListBoxComPorts.SelectedItem.ToString());
            RefGefragt = false;
            AddToDmLog(DM.Text);
            ShowKorr();
        }

        private void ButtonSendCommand_Click(object sender, RoutedEventArgs e)
        {
            if (CbxSendCommand.SelectedIndex < 0) return;
            byte[] p;
            try { p = DM.TextToPars(TextBoxSendPar.Text); }
            catch (FormatException) { AddToDmLog("? " + TextBoxSendPar.Text); return; }
            catch (OverflowException) { AddToDmLog("? " + TextBoxSendPar.Text); return; }
            DM.AddNextParamAction((DM.tAction)CbxSendCommand.SelectedIndex, p, p.Length);
        }

        public void AddToDmLog(string s)
        {
            TextBoxDmLog.AppendText(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s + "\r\n");
            TextBoxDmLog.ScrollToEnd();
        }

        /// <summary>Diagnose je Messtakt: Rohwertkurve mit dem Zählerstand der Säule.</summary>
        void DiagZyklus()
        {
            if (DM.NeuePos && CanvasCurve.Visibility == Visibility.Visible) AddValToCurve(DM.RohPos);
        }

        /// <summary>Gibt eine ausgewertete Antwort der Säule an die Seite im MainFrame weiter, die darauf wartet.</summary>
        void DM_Antwort(DM.tAction a)
        {
            object p = MainFrame.Content;
            switch (a)
            {
                case DM.tAction.aGetAllZCorrFacts:
                    ShowKorr();
                    if (p is PageMenüService) (p as PageMenüService).ZCorrFactsReaded();
                    if (p is PageUpdate) (p as PageUpdate).ZCorrFactsReaded();
                    break;
                case DM.tAction.aGetAllXCorrFacts:
                    if (p is PageUpdate) (p as PageUpdate).XCorrFactsReaded();
                    if (p is PageXKorrektur) (p as PageXKorrektur).ListReadedXKorrFacts();
                    break;
                case DM.tAction.aSetAllXCorrFacts:
                    if (p is PageUpdate) (p as PageUpdate).XCorrFactsSended();
                    break;
                case DM.tAction.aGetFirmwareId:
                    if (p is PageUpdate) (p as PageUpdate).ShowFirmwareVersions();
                    break;
                case DM.tAction.aStateReferenceDrive:
                    ShowKorr();
                    ReferenzFragen();
                    break;
                case DM.tAction.aFirmwareData:
                    if (!(p is PageUpdate)) break;
                    if (DM.FirmwareProzent >= 0) (p as PageUpdate).SetProgressBar(DM.FirmwareProzent);
                    else
                    {
                        RefGefragt = false;     // die neue Firmware ist nicht referenziert
                        (p as PageUpdate).PillarReady(DM.FirmwareErgebnis, 0);
                    }
                    break;
            }
        }
        //----- Säule und Diagnose ENDE -----
    }
}
