/*
 * Connects the data transfer link to the main window. DatenübertragungStart attaches handlers to
 * ANT and Star events, which may fire on other threads. Each handler is queued onto the GUI thread
 * with Dispatcher.BeginInvoke. It reaches PageMenüDatentransfer only if that page is in MainFrame
 * when it runs. The transfer button's picture is refreshed on channel and connection changes,
 * after a send, and at start. The click gathers the selected measurements, or the whole list after
 * a question, sorts them and hands each to DataSend.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _817_WPF
{
    public partial class MainWindow
    {
        //----- Datenübertragung ANFANG -----
        /// <summary>
        /// Called once at start: the answers of the radio and the printer (from their threads) are
        /// queued to the GUI thread and handed to the data transfer page when it is shown; then the
        /// chosen link is opened.
        /// </summary>
        public void DatenübertragungStart()
        {
            // BeginInvoke queues the call without blocking the caller; the page type is tested
            // when the call runs, so an answer arriving while another page is shown is dropped.
            ANT.NewDeviceNr += Nr => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MainFrame.Content is PageMenüDatentransfer) (MainFrame.Content as PageMenüDatentransfer).NewAntDeviceNr(Nr);
            }));
            ANT.ChannelAssigned += Assigned => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MainFrame.Content is PageMenüDatentransfer) (MainFrame.Content as PageMenüDatentransfer).AntChannelAssigned(Assigned);
                // The button sits on the main window, so it is refreshed whatever page is shown.
                SetButtonDatenübertragung();
            }));
            Star.ConnectedChanged += Connected => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MainFrame.Content is PageMenüDatentransfer) (MainFrame.Content as PageMenüDatentransfer).StarConnected(Connected);
                SetButtonDatenübertragung();
            }));
            Star.Info += (Info1, Info2) => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MainFrame.Content is PageMenüDatentransfer) (MainFrame.Content as PageMenüDatentransfer).StarInfo(Info1, Info2);
            }));

            // The handlers are attached before OpenPort, so events raised while the port opens
            // already reach them.
            DataSend.OpenPort(D.DataVerbindung);
            SetButtonDatenübertragung();
        }

        private void ButtonDatenübertragung_Click(object sender, RoutedEventArgs e)
        {
            // When ShowHelp reports the click as a help request, nothing is sent.
            if (D.ShowHelp(sender, e)) return;
            // With the link set to off, the button does nothing.
            if (D.DataVerbindung == D.tDataVerbindung.dvOff) return;

            List<Messwert> LstMwDataSend = new List<Messwert>();
            // A selection wins; only with no rows selected is the whole list offered.
            if (DataGrid.SelectedItems.Count > 0)
            {
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++) LstMwDataSend.Add((Messwert)DataGrid.SelectedItems[i]);
            }
            else if (D.LstMesswerte.Count > 0)
            {
                // As for the export: all rows are shown selected while the question is asked.
                DataGrid.SelectAll();
                // No is the default answer, so dismissing the question sends nothing.
                MessageBoxResult Result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgAlleMesswerteSenden.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);
                // The rows are unselected again whatever the answer.
                DataGrid.UnselectAll();
                if (Result == MessageBoxResult.Yes) LstMwDataSend.AddRange(D.LstMesswerte);
            }
            // Sort uses the default comparer, so the order is the one Messwert defines.
            LstMwDataSend.Sort();
            bool Gesendet = true;
            // The &= does not stop early: every measurement is still sent after a failure, and
            // Gesendet ends false if any one failed. An empty list leaves it true, so no message
            // appears.
            foreach (Messwert mw in LstMwDataSend) Gesendet &= DataSend.MesswertSenden(mw, true);
            // Only the printer link reports a failed send here; failures on other links pass
            // silently.
            if (!Gesendet && D.DataVerbindung == D.tDataVerbindung.dvDrucker)
                WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgErrorPrinting.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);

            SetButtonDatenübertragung();
        }

        /// <summary>The button shows the chosen link and its state.</summary>
        public void SetButtonDatenübertragung()
        {
            // The default picture covers any link without a case below, such as dvOff.
            Image Img = ImgDatenübertragungBrineren;
            switch (D.DataVerbindung)
            {
                case D.tDataVerbindung.dvMarComFunk:
                    // Checks run in order: a missing stick wins over Connected, and Connected over
                    // Opened.
                    if (!ANT.StickVorhanden) Img = ImgDatenübertragungBrinerenFunkIStick;
                    else if (ANT.Connected) Img = ImgDatenübertragungBrinerenFunkConnected;
                    else if (ANT.Opened) Img = ImgDatenübertragungBrinerenFunkOpened;
                    else Img = ImgDatenübertragungBrinerenFunk;
                    break;
                case D.tDataVerbindung.dvDrucker:
                    // as the page shows it: connected, not connected, Bluetooth stick missing
                    if (Star.Connected) Img = ImgDatenübertragungDruckerBtBlau;
                    else if (Star.BluetoothActive) Img = ImgDatenübertragungDruckerBtRot;
                    else Img = ImgDatenübertragungDrucker_StickFehlt;
                    break;
                case D.tDataVerbindung.dvUSB:
                    // The empty-string test comes first, so Directory.Exists is only asked about a
                    // named drive.
                    if (D.UsbDrive != "" && Directory.Exists(D.UsbDrive)) Img = ImgDatenübertragungUSB;
                    else Img = ImgDatenübertragungUSB_NC;
                    break;
                case D.tDataVerbindung.dvMarComUsb:
                    Img = ImgDatenübertragungBrinerenUsb;
                    break;
            }
            // Without a picture the button shows the link's name.
            if (Img.Source != null) ButtonDatenübertragung.Content = new Image { Source = Img.Source, Stretch = Stretch.Uniform };
            else ButtonDatenübertragung.Content = D.aDataVerbindung[(int)D.DataVerbindung];
        }
        //----- Datenübertragung ENDE -----
    }
}
