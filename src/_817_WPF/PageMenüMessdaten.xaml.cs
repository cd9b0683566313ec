/*
 * Shows the result files listed by D.MessdatenListe in a grid and lets the user view one, delete
 * files or copy them to a USB drive. The constructor starts the USB drive watch and both close
 * paths end it; UsbCountChanged re-reads the drives when their number changes. EnabButtons runs
 * after every list, selection or drive change. On touch screens, several rows can be selected
 * because left Ctrl is held down from mouse-down to mouse-up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tools;

namespace _817_WPF
{
    /// <summary>
    /// Die gespeicherten Ergebnisdateien (D.MessDataPath): anzeigen, löschen, auf den USB-Stick kopieren.
    /// </summary>
    public partial class PageMenüMessdaten : Page
    {
        private List<ProgZeile> LstDateien = new List<ProgZeile>();

        public PageMenüMessdaten()
        {
            InitializeComponent();

            CanvasTexte.Visibility = Visibility.Hidden;

            D.StartUsbDriveControl();
            GetAndShowUsbDrives();
            ShowDateien();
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
            D.EndUsbDriveControl();
        }

        public void CloseOk()
        {
            D.EndUsbDriveControl();
        }

        //----- Liste ANFANG -----
        public void ShowDateien()
        {
            LstDateien = D.MessdatenListe();
            DataGrid.ItemsSource = LstDateien;
            DataGrid.Items.Refresh();
            EnabButtons();
        }

        public void UnselectAll()
        {
            DataGrid.UnselectAll();
            EnabButtons();
        }

        public void EnabButtons()
        {
            // View needs exactly one selected row because ButtonView_Click opens SelectedItems[0].
            // Delete only needs some file to exist, since with nothing selected GewählteDateien
            // can offer all files. Export also needs a drive.
            ButtonView.IsEnabled = DataGrid.SelectedItems.Count == 1;
            ButtonDel.IsEnabled = LstDateien.Count > 0;
            ButtonExport.IsEnabled = D.LstUsbDriveNames.Count > 0 && LstDateien.Count > 0;
        }

        /// <summary>
        /// The selected files; with none selected (and more than one file) after the question, all.
        /// An empty list means: nothing to do.
        /// </summary>
        private List<string> GewählteDateien(Label LblFrageAlle)
        {
            List<string> L = new List<string>();
            // Example: with five files and none selected, all rows are selected first so the user
            // sees what the question covers; No clears them again and the list comes back empty.
            // With a single file and none selected, it is taken without a question.
            if (DataGrid.SelectedItems.Count == 0 && LstDateien.Count > 1)
            {
                DataGrid.SelectAll();
                MessageBoxResult Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblFrageAlle.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (Result != MessageBoxResult.Yes) DataGrid.UnselectAll();
            }
            else if (DataGrid.SelectedItems.Count == 0) DataGrid.SelectAll();
            // Only file names are collected, without D.MessDataPath in front.
            for (int i = 0; i < DataGrid.SelectedItems.Count; i++) L.Add(((ProgZeile)DataGrid.SelectedItems[i]).FileName);
            return L;
        }
        //----- Liste ENDE -----

        //----- Buttons ANFANG -----
        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            D.ShowFile(D.MessDataPath + "\\" + ((ProgZeile)DataGrid.SelectedItems[0]).FileName);
        }

        private void ButtonDel_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // A count is asked about only when more than one row is selected. With no selection,
            // GewählteDateien asks about all files instead, so the user is never asked twice.
            if (DataGrid.SelectedItems.Count > 1)
            {
                MessageBoxResult Result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, DataGrid.SelectedItems.Count.ToString() + " " + LblMsgErgebnisseLöschen.Content.ToString(), "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (Result != MessageBoxResult.Yes) return;
            }
            D.MessdatenLöschen(GewählteDateien(LblMsgAlleErgebnisseLöschen));
            ShowDateien();
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // The drive index can be past the end of the drive list, for example when drives went
            // away; then nothing is copied.
            if (D.UsbIdx >= D.LstUsbDrives.Count) return;

            int CopiedCount = D.MessdatenKopieren(GewählteDateien(LblMsgAlleDateienKopieren), D.LstUsbDrives[D.UsbIdx]);
            // The selection is cleared after copying, so the next copy starts from an empty
            // selection.
            DataGrid.UnselectAll();
            EnabButtons();
            // The message appears only if at least one file was copied; it uses the singular label
            // for one file and the plural label for more.
            if (CopiedCount > 0)
            {
                string s = CopiedCount.ToString() + " ";
                if (CopiedCount == 1) s += LblMsgDateiKopiert.Content?.ToString(); else s += LblMsgDateienKopiert.Content?.ToString();
                WPFMessageBox.MessageBox.Show(Translate.ButtonContents, s, "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }
        }

        public void UsbCountChanged()
        {
            GetAndShowUsbDrives();
        }

        private void GetAndShowUsbDrives()
        {
            // Whenever the drive list changes, the index goes back to the first drive so it stays
            // inside the new list.
            D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
            else ButtonPort.Content = "USB ?";
            EnabButtons();
        }

        private void ButtonPort_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Each press moves to the next drive and wraps back to the first after the last. With
            // no drives, the index stays 0 and the button text is left unchanged.
            D.UsbIdx++;
            if (D.UsbIdx >= D.LstUsbDriveNames.Count) D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0) ButtonPort.Content = D.LstUsbDriveNames[D.UsbIdx];
        }
        //----- Buttons ENDE -----

        //----- DataGrid ANFANG -----
        private void DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Ctrl held down (VK_LCONTROL), so each touch toggles a row, as in PageProgSelect.
            D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, NumTastatur.KEYEVENTF_EXTENDEDKEY, 0);
        }

        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            D.keybd_event((byte)System.Windows.Forms.Keys.LControlKey, 0, NumTastatur.KEYEVENTF_KEYUP, 0);
            // The selection is final only after the mouse-up, so the buttons are updated here.
            EnabButtons();
        }

        private void DataGrid_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch scroll reaches
            // the end of the grid.
            e.Handled = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
        //----- DataGrid ENDE -----
    }
}
