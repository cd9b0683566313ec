/*
 * Copies service data to and from a USB drive chosen on the page. USB drive monitoring starts with
 * the page and ends on both close paths. UsbCountChanged refreshes the choice when the drive count
 * changes. The index D.UsbIdx selects both the name shown on ButtonPort and the drive passed to
 * D.ServiceExport and D.ServiceImport. The drive last used is kept in D.UsbDrive, so it is
 * preselected next time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tools;

namespace _817_WPF
{
    /// <summary>
    /// Servicedaten (Einstellungen, Korrektur- und Kalibriertabellen, Logs) auf den USB-Stick und zurück.
    /// </summary>
    public partial class PageServiceImExport : Page
    {
        public PageServiceImExport()
        {
            InitializeComponent();
            D.StartUsbDriveControl();
            GetAndShowUsbDrives();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Translate.TranslateChildControls(this, 0);
        }

        public bool HandleCancel() { return true; }
        public bool HandleOk() { return true; }
        public void CloseCancel()
        {
            D.EndUsbDriveControl();
        }
        public void CloseOk()
        {
            D.EndUsbDriveControl();
        }

        public void UsbCountChanged()
        {
            GetAndShowUsbDrives();
        }

        private void GetAndShowUsbDrives()
        {
            // IndexOf returns -1 when the stored drive is not in the list, and Math.Max turns that
            // into 0, the first drive.
            D.UsbIdx = Math.Max(0, D.LstUsbDrives.IndexOf(D.UsbDrive));
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
            else ButtonPort.Content = "USB ?";
            // Both transfer buttons stay disabled while no drive name is listed.
            ButtonExport.IsEnabled = ButtonImport.IsEnabled = D.LstUsbDriveNames.Count > 0;
        }

        private void ButtonPort_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.UsbIdx++;
            // The index wraps round: with two drives it goes 0, 1, 0. With no drive it stays 0 and
            // the label is left unchanged.
            if (D.UsbIdx >= D.LstUsbDriveNames.Count) D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Checked again at click time. With no drive, only a message is shown.
            if (D.LstUsbDrives.Count == 0)
            {
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgKeinStick.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Stored so that GetAndShowUsbDrives preselects this drive next time.
            D.UsbDrive = D.LstUsbDrives[D.UsbIdx];
            int Cnt = D.ServiceExport(D.UsbDrive);
            WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgExportOk.Content.ToString() + " " + Cnt.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (D.LstUsbDrives.Count == 0)
            {
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgKeinStick.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Import asks for confirmation first, with No as the default answer. Any answer but
            // Yes stops the import.
            if (WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgImport.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) return;
            D.UsbDrive = D.LstUsbDrives[D.UsbIdx];
            int Cnt = D.ServiceImport(D.UsbDrive);
            // A negative count is reported with the no-data message. A count of zero or more is
            // shown after the success text.
            if (Cnt < 0)
            {
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgKeineDaten.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgImportOk.Content.ToString() + " " + Cnt.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
    }
}
