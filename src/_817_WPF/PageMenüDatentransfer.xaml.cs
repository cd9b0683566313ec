/*
 * Lets the user pick how data leaves the program (off, ANT radio, printer, USB drive and one
 * further enum value), plus the send mode, ANT channel, ECO flag, pairing, unit flag and USB
 * drive, and shows one panel per connection type. The field initializers copy the current D values
 * when the page is built; CloseCancel writes them back and reopens the port, while CloseOk commits
 * only the unit flag and the chosen USB drive. Every change of connection closes the DataSend port
 * before a new one may open. StarConnected, NewAntDeviceNr and AntChannelAssigned refresh the
 * labels when ANT and Star report back. Page_Loaded clears Init, and the combo box ignores
 * selection changes until it does.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF {
    public partial class PageMenüDatentransfer : Page {

        /// <summary>
        /// These copies are taken when the page is constructed; CloseCancel writes them back, so
        /// Cancel undoes every setting the buttons changed directly in D.
        /// </summary>
        private D.tDataVerbindung DataVerbindungMem = D.DataVerbindung;
        private D.tDataModus      DataModusMem = D.DataModus;
        /// <summary>
        /// Working copy that ButtonEinheiten toggles; D.EinheitSenden is written only in CloseOk,
        /// so CloseCancel has nothing to restore for it.
        /// </summary>
        private bool              EinheitSenden = D.EinheitSenden;
        private int               AntChannelMem = D.AntChannel;
        private bool              AntECOMem = D.AntECO;
        private int               AntDeviceNrMem = D.AntDeviceNr;
        private bool              AntPairingMem = D.AntPairing;
        /// <summary>
        /// True while a finger is down on the log box, set by the touch handlers and read by
        /// ButtonTest_Click.
        /// </summary>
        private bool              Scrolling = false;
        /// <summary>
        /// Stays true until Page_Loaded ends, so ComboBoxDatenverbindung_SelectionChanged ignores
        /// selections made while the page is still being built.
        /// </summary>
        private bool              Init = true;

        public PageMenüDatentransfer () {
            InitializeComponent ();

            ButtonTest1.Visibility = Visibility.Hidden;
            ButtonTest2.Visibility = Visibility.Hidden;
            TextBoxStarLog.Visibility = Visibility.Hidden;
            ButtonAntSend.Visibility = Visibility.Hidden;             //  Test

            CanvasTools.Visibility = Visibility.Hidden;
            CanvasWerkzeug.Visibility = Visibility.Hidden;

            // Gives all three printer status labels the same top, so they overlap in one spot;
            // ShowDataVerbindung shows only one of them at a time.
            Thickness TmpThickness = LblPrinterNichtVerbunden.Margin;
            TmpThickness.Top = LblPrinterVerbunden.Margin.Top;
            LblPrinterNichtVerbunden.Margin = TmpThickness;
            LblPrinterStickFehlt.Margin = TmpThickness;

            // The printer and USB panels get a left margin of zero so they share one position;
            // only one panel is visible for any connection type.
            TmpThickness = CanvasStarPrnt.Margin;
            TmpThickness.Left = 0;
            CanvasStarPrnt.Margin = TmpThickness;

            TmpThickness = CanvasUSB.Margin;
            TmpThickness.Left = 0;
            CanvasUSB.Margin = TmpThickness;

            ProgressBar.Visibility = Visibility.Hidden;

            // After this the drive list is read once, which shows the first drive name or "USB ?"
            // when none is present.
            D.StartUsbDriveControl ();
            GetAndShowUsbDrives ();
            ComboBoxDatenverbindung.Visibility = Visibility.Hidden;
        }

        ///<summary>Routed event raised when the page is loaded</summary>
        private void Page_Loaded (object sender, RoutedEventArgs e) {
            Tools.Translate.TranslateChildControls (this);

            ShowDataVerbindung ();

            Init = false;
            // The enum is cast to int to index the name array, so the array order must match the
            // enum order.
            ButtonDataVerbindung.Content = D.aDataVerbindung [(int) D.DataVerbindung];
            ButtonDataModus.Content = D.aDataModus [(int) D.DataModus];
            // A null label gives an empty prefix; with label text "Channel" and AntChannel 2 the
            // button reads "Channel 2".
            ButtonAntChannel.Content = LblAntChannel.Content?.ToString () + " " + D.AntChannel.ToString ();
            Tools.Buttons.SetOkButton (ButtonAntECO, D.AntECO);
            Tools.Buttons.SetOkButton (ButtonEinheiten, EinheitSenden);
            SetAntDeviceNr ();
        }

        public bool HandleCancel () {
            return true;
        }

        public bool HandleOk () {       //  called by X and MenuButton
            // Returns false only for the ANT connection while ANT is not connected; every other
            // case returns true.
            if (D.DataVerbindung == D.tDataVerbindung.dvMarComFunk) {
                if (ANT.Connected)
                    return true;
                else
                    return false;
            } else
                return true;
        }

        public void CloseCancel () {
            ANT.TextBoxLog = null;      //  prevent crash when closing by X

            D.DataVerbindung = DataVerbindungMem;     //  Returns to original values
            D.DataModus = DataModusMem;
            D.AntChannel = AntChannelMem;
            D.AntECO = AntECOMem;
            D.AntDeviceNr = AntDeviceNrMem;
            D.AntPairing = AntPairingMem;


            // The port is closed and reopened with the restored connection, because the connection
            // button may already have opened a port for a different type.
            DataSend.ClosePort ();
            DataSend.OpenPort (D.DataVerbindung);
        }

        public void CloseOk () {
            ANT.TextBoxLog = null;

            D.EinheitSenden = EinheitSenden;

            // Guards the index: with an empty drive list UsbIdx is 0 and 0 < 0 fails, so UsbDrive
            // keeps its old value.
            if (D.UsbIdx < D.LstUsbDrives.Count)
                D.UsbDrive = D.LstUsbDrives [D.UsbIdx];

        }

        private bool DoCheapGuiAccess (int percent) {
            // When called off the UI thread it calls itself again through the Dispatcher and waits
            // for the result; on the UI thread it returns true at once.
            if (!Dispatcher.CheckAccess ()) return (bool) Dispatcher.Invoke (new Func<int, bool> (DoCheapGuiAccess), percent);
            return true;
        }

        private void ShowDataVerbindung () {
            // Every panel is hidden and both log boxes are detached first, so only the panel for
            // the current connection is shown below, and any value with no case leaves all four
            // hidden.
            CanvasAnt.Visibility = Visibility.Hidden;
            CanvasLog.Visibility = Visibility.Hidden;
            CanvasStarPrnt.Visibility = Visibility.Hidden;
            CanvasUSB.Visibility = Visibility.Hidden;
            ANT.TextBoxLog = null;
            Star.TextBoxLog = null;

            switch (D.DataVerbindung) {

                case D.tDataVerbindung.dvMarComFunk:
                    // The log panel and ANT logging appear only when LogDataTransfer is set.
                    if (D.LogDataTransfer) {
                        CanvasLog.Visibility = Visibility.Visible;           //  Log only used for ANT
                        ANT.TextBoxLog = TextBoxLog;
                    }
                    CanvasAnt.Visibility = Visibility.Visible;
                    AntShowVerbindung ();
                    break;

                case D.tDataVerbindung.dvDrucker:
                    CanvasStarPrnt.Visibility = Visibility.Visible;

                    String PrinterName;
                    if (Star.Found)
                        PrinterName = Star.PrinterName;
                    else
                        PrinterName = "...";

                    // Connected shows the connected label; Bluetooth active but not connected
                    // shows the not-connected label with the progress bar; otherwise the
                    // stick-missing label is shown.
                    if (Star.Connected) {
                        LblPrinterVerbunden.Visibility = Visibility.Visible;
                        LblPrinterNichtVerbunden.Visibility = Visibility.Hidden;
                        LblPrinterStickFehlt.Visibility = Visibility.Hidden;
                    } else {
                        if (Star.BluetoothActive) {
                            LblPrinterVerbunden.Visibility = Visibility.Hidden;
                            LblPrinterNichtVerbunden.Visibility = Visibility.Visible;
                            LblPrinterStickFehlt.Visibility = Visibility.Hidden;
                            ProgressBar.Visibility = Visibility.Visible;
                        } else {
                            LblPrinterVerbunden.Visibility = Visibility.Hidden;
                            LblPrinterNichtVerbunden.Visibility = Visibility.Hidden;
                            LblPrinterStickFehlt.Visibility = Visibility.Visible;
                        }
                    }

                    // With "Printer1 /abc" the position is 9 and the label shows "Printer1"; > 0
                    // keeps a name that starts with " /" whole.
                    Int32 MacPos = PrinterName.IndexOf (" /");            //  Test, if Mac Address is appended
                    if (MacPos > 0)
                        PrinterName = PrinterName.Substring (0, MacPos);
                    LblPrinter.Content = PrinterName;
                  
                    InvalidateVisual ();
                    break;

                case D.tDataVerbindung.dvUSB:
                    CanvasUSB.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void ButtonDataVerbindung_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;                         //  Help function on - Hangs in here

            // Steps to the next enum value; after value 4 the sum 5 wraps back to dvOff.
            D.DataVerbindung = (D.tDataVerbindung) ((int) D.DataVerbindung + 1);
            if ((int) D.DataVerbindung >= 5) D.DataVerbindung = D.tDataVerbindung.dvOff;

            ButtonDataVerbindung.Content = D.aDataVerbindung [(int) D.DataVerbindung];
            ShowDataVerbindung ();

            // The old port is always closed first. For ANT no port is opened here, since the
            // connect button does that; the printer port is opened only if Star is not yet
            // connected.
            DataSend.ClosePort ();
            if (D.DataVerbindung == D.tDataVerbindung.dvMarComFunk) {
                AntShowVerbindung ();
            } else if (D.DataVerbindung == D.tDataVerbindung.dvDrucker) {
                if (!Star.Connected) {
                    // The progress bar and the disabled search button stay that way until
                    // StarConnected resets them.
                    ProgressBar.Visibility = Visibility.Visible;
                    ButtonStarPrntSearch.IsEnabled = false;
                    DataSend.OpenPort (D.DataVerbindung);           //  Search, if not connected
                }
            } else {
                DataSend.OpenPort (D.DataVerbindung);
            }
            App.AppWindow.SetButtonDatenübertragung ();
        }

        public void UsbCountChanged () {
            GetAndShowUsbDrives ();
        }

        private void GetAndShowUsbDrives () {
            // Resets the choice to the first drive whenever the list is re-read, for example after
            // UsbCountChanged.
            D.UsbIdx = 0;
            if (D.LstUsbDriveNames.Count > 0)
                ButtonPort.Content = D.LstUsbDriveNames [D.UsbIdx];
            else
                ButtonPort.Content = "USB ?";
        }

        private bool CtrlUsb () {            // Wenn Drive verschwindet, kommt er beim nächsten Mal nicht wieder
            // Keeps the user's index across the refresh, which sets it to 0; returns true only
            // while that index still points into the list, e.g. index 2 with two names gives false
            // and "USB ?", and UsbIdx stays 2.
            int TmpIdx = D.UsbIdx;
            GetAndShowUsbDrives ();
            D.UsbIdx = TmpIdx;

            if (D.LstUsbDriveNames.Count > 0 && D.UsbIdx < D.LstUsbDriveNames.Count) {
                ButtonPort.Content = D.LstUsbDriveNames [D.UsbIdx];
                return true;
            } else {
                ButtonPort.Content = "USB ?";
                return false;
            }
        }

        private void ButtonPort_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;                 //  Help function on
            // Wraps to 0 past the last drive; with an empty list the index goes 0 → 1 → 0 and the
            // button text stays as it was.
            D.UsbIdx++;
            if (D.UsbIdx >= D.LstUsbDriveNames.Count) D.UsbIdx = 0;

            if (D.LstUsbDriveNames.Count > 0)
                ButtonPort.Content = D.LstUsbDriveNames [D.UsbIdx];
        }

        private void ButtonDataModus_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;
            // Only two modes: index 2 wraps back to dmSenden.
            D.DataModus = (D.tDataModus) ((int) D.DataModus + 1);
            if ((int) D.DataModus >= 2) D.DataModus = D.tDataModus.dmSenden;

            ButtonDataModus.Content = D.aDataModus [(int) D.DataModus];
        }

        public void NewAntDeviceNr (int DeviceNr) {        //  Syncronized queue, Executed in GUI Thread
            // A received device number ends pairing, so SetAntDeviceNr shows the number rather
            // than dots.
            D.AntDeviceNr = DeviceNr;
            D.AntPairing = false;
            SetAntDeviceNr ();
        }

        public void AntChannelAssigned (int Assigned) {    //  Syncronized queue, Executed in GUI Thread
            if (Assigned == 1) {
                // Uid keeps the state as "1" or "0", and ButtonAntConnect_Click reads it to choose
                // between connecting and disconnecting.
                ButtonAntConnect.Content = LblTrennen.Content;              //  "Trennen"
                ButtonAntConnect.Uid = "1";
            } else {
                ButtonAntConnect.Content = LblVerbinden.Content;
                ButtonAntConnect.Uid = "0";
            }
        }

        public void AntShowVerbindung () {
            // Same display as AntChannelAssigned, but taken from ANT.Opened, not from a reported
            // value.
            if (ANT.Opened) {
                ButtonAntConnect.Content = LblTrennen.Content;
                ButtonAntConnect.Uid = "1";
            } else {
                ButtonAntConnect.Uid = "0";
                ButtonAntConnect.Content = LblVerbinden.Content;
            }
        }

        public void StarConnected (int Connected) {        //  Syncronized queue, Executed in GUI Thread
            // Ends the search started by the click handlers: hides the progress bar, enables the
            // search button again and redraws the labels from Star's current state.
            ProgressBar.Visibility = Visibility.Hidden;
            ButtonStarPrntSearch.IsEnabled = true;
            ShowDataVerbindung ();
        }

        public void StarInfo (int Info1, int Info2) {
            // Lines are added only while the Star log box is visible; the constructor hides it.
            if (TextBoxStarLog.Visibility == Visibility.Visible)
                TextBoxStarLog.Text += Info1.ToString () + " " + Info2.ToString () + "\r\n";
        }

        //  Einstellungen ANT -------------------
        private void ButtonAntConnect_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return; //  Help function on

            // Uid "1" means connected, so a click disconnects; otherwise the port is closed and
            // reopened for a fresh connect, and the button is then redrawn from ANT.Opened.
            if (ButtonAntConnect.Uid != "1") {
                DataSend.ClosePort ();
                DataSend.OpenPort (D.DataVerbindung);
            } else
                DataSend.ClosePort ();
            AntShowVerbindung ();
        }

        private void ButtonAntReset_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return; //  Help function on
            // Each click toggles pairing; while pairing is on the device number shows dots.
            D.AntPairing = !D.AntPairing;
            SetAntDeviceNr ();
        }

        private void TextBoxLog_TextChanged (object sender, TextChangedEventArgs e) {
            // Once the log passes 200 lines it is cleared, and the view always scrolls to the
            // newest text.
            if (TextBoxLog.LineCount > 200)                             //  Log-Ausgabe limitieren
                TextBoxLog.Clear ();
            TextBoxLog.ScrollToEnd ();
        }

        public void SetAntDeviceNr () {
            // -1 counts as no device; "D5" pads to five digits, so 42 shows as "D00042".
            if (D.AntPairing || D.AntDeviceNr == -1)
                ButtonAntDeviceNr.Content = "D . . . . .";
            else
                ButtonAntDeviceNr.Content = "D" + D.AntDeviceNr.ToString ("D5");
        }

        private void ButtonAntChannel_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return; //  Help function on

            // Cycles through 1, 2, 3 and wraps from 3 to 1; a starting value of 0 also moves to 1.
            ++D.AntChannel;
            if (D.AntChannel > 3)
                D.AntChannel = 1;
            ButtonAntChannel.Content = LblAntChannel.Content?.ToString () + " " + D.AntChannel.ToString ();
        }

        private void ButtonAntECO_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return; //  Help function on

            // D.AntECO is toggled in place by ref, which is why CloseCancel restores it from
            // AntECOMem.
            Tools.Buttons.ToggleOkButton (ButtonAntECO, ref D.AntECO);
        }

        private void ButtonAntSend_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;                 //  Help function on

            // Sends only the first list entry, and only when the list is not empty.
            if (D.LstMesswerte.Count > 0) DataSend.MesswertSenden (D.LstMesswerte [0], false);
        }

        private void ButtonAntDeviceNr_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) {
                return;                                                  //  Help function on
            }
        }

        private void ButtonTest_Click (object sender, RoutedEventArgs e) {
            if (!Scrolling)
                TextBoxLog.AppendText ("");
        }

        private void TextBoxLog_TouchDown (object sender, System.Windows.Input.TouchEventArgs e) {
            Scrolling = true;
        }

        private void TextBoxLog_TouchUp (object sender, System.Windows.Input.TouchEventArgs e) {
            Scrolling = false;
        }

        private void ButtonStarPrntSearch_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;

            // The searching state is shown at once, before the async connect begins; StarConnected
            // clears it when the result comes in.
            ProgressBar.Visibility = Visibility.Visible;
            ButtonStarPrntSearch.IsEnabled = false;
            LblPrinter.Content = "...";
            LblPrinterNichtVerbunden.Visibility = Visibility.Visible;
            LblPrinterVerbunden.Visibility = Visibility.Hidden;
            LblPrinterStickFehlt.Visibility = Visibility.Hidden;
            InvalidateVisual ();

            Star.ConnectPrinterAsync ();
        }

        private void ButtonStarTest_Click (object sender, RoutedEventArgs e) {      //  Obsolete
            if (D.ShowHelp (sender, e)) return;

            String oPrinter;
            Star.PairPrinter (out oPrinter);
        }

        private void Grid_PreviewMouseDown (object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // PreviewMouseDown tunnels from the grid down to its children, so the help check sees
            // each tap before the child's own handler runs.
            D.ShowHelp (sender, e);                         //  Help function on - Hangs in here
        }

        private void ButtonEinheiten_Click (object sender, RoutedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;  //  Help function on - Hangs in here
            // Only the local copy changes here; CloseOk later copies it to D.EinheitSenden.
            Tools.Buttons.ToggleOkButton (ButtonEinheiten, ref EinheitSenden);
        }

        private void ButtonTest1_Click (object sender, RoutedEventArgs e) {
            Star.DoPrintPic ("PrintSymbols\\StarAntastenVonUnten.bmp", "Monochrom Bild 40x40", 40);
        }

        private void ButtonTest2_Click (object sender, RoutedEventArgs e) {
            Star.DoPrintPic ("PrintSymbols\\Antastung_von_unten_100.bmp", "Button-Bild Skaliert", 60);
        }

        //  Auswahl der Datenübertragungsmethode -------------- Passt nicht ins Design

        private void ComboBoxDatenverbindung_PreviewMouseDown (object sender, System.Windows.Input.MouseButtonEventArgs e) {
            D.ShowHelp (sender, e);                         //  Help function on - Hangs in here
        }

        private void ComboBoxDatenverbindung_SelectionChanged (object sender, SelectionChangedEventArgs e) {
            if (D.ShowHelp (sender, e)) return;             //  Help function on
            if (Init) return;                               //  Init ist im Page_Loaded veerändert

            // The selected index is cast straight to the enum, so the item order must match
            // tDataVerbindung; the steps below are the same as in ButtonDataVerbindung_Click.
            D.DataVerbindung = (D.tDataVerbindung) ComboBoxDatenverbindung.SelectedIndex;

            ButtonDataVerbindung.Content = D.aDataVerbindung [(int) D.DataVerbindung];
            ShowDataVerbindung ();                                          //  Controls anzeigen

            DataSend.ClosePort ();
            if (D.DataVerbindung == D.tDataVerbindung.dvMarComFunk) {
                AntShowVerbindung ();
            } else if (D.DataVerbindung == D.tDataVerbindung.dvDrucker) {
                if (!Star.Connected) {
                    ProgressBar.Visibility = Visibility.Visible;
                    ButtonStarPrntSearch.IsEnabled = false;
                    DataSend.OpenPort (D.DataVerbindung);                   //  Search, if not connected
                }
            } else {
                DataSend.OpenPort (D.DataVerbindung);
            }

            App.AppWindow.SetButtonDatenübertragung ();
        }
    }
}
