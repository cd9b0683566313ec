using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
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

        /// <summary>
        /// Ruft die Methode Name der Seite im MainFrame mit den Argumenten a, wenn sie eine hat (so warten die Seiten
        /// auf die Säule und den Messtakt: NewZVal, NeuMesswert, TimerSek_Tick, ZCorrFactsReaded ...); true, wenn ja.
        /// </summary>
        bool SeiteMelden(string Name, params object[] a)
        {
            object p = MainFrame.Content;
            MethodInfo m = p == null ? null : p.GetType().GetMethod(Name, Array.ConvertAll(a, o => o.GetType()));
            if (m == null) return false;
            try { m.Invoke(p, a); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            return true;
        }

        /// <summary>Gibt eine ausgewertete Antwort der Säule an die Seite im MainFrame weiter, die darauf wartet.</summary>
        void DM_Antwort(DM.tAction a)
        {
            switch (a)
            {
                case DM.tAction.aGetAllZCorrFacts:
                    ShowKorr();
                    SeiteMelden("ZCorrFactsReaded");
                    break;
                case DM.tAction.aGetAllXCorrFacts:
                    SeiteMelden("XCorrFactsReaded");
                    SeiteMelden("ListReadedXKorrFacts");
                    break;
                case DM.tAction.aSetAllXCorrFacts:
                    SeiteMelden("XCorrFactsSended");
                    break;
                case DM.tAction.aGetFirmwareId:
                    SeiteMelden("ShowFirmwareVersions");
                    break;
                case DM.tAction.aStateReferenceDrive:
                    ShowKorr();
                    ReferenzFragen();
                    break;
                case DM.tAction.aFirmwareData:
                    if (DM.FirmwareProzent >= 0) { SeiteMelden("SetProgressBar", DM.FirmwareProzent); break; }
                    RefGefragt = false;     // die neue Firmware ist nicht referenziert
                    SeiteMelden("PillarReady", DM.FirmwareErgebnis, 0);
                    break;
            }
        }
        //----- Säule und Diagnose ENDE -----
    }
}
