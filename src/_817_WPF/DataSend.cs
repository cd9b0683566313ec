using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace _817_WPF
{
    /// <summary>
    /// Senden der Messwerte über die gewählte Datenverbindung: ANT-Funk, Star-Drucker, Datei auf dem
    /// USB-Stick (D.UsbDrive) oder USB-Kabel (serielle Schnittstelle D.DataComPort, eine Textzeile je
    /// Messwert). Im Modus "Senden + Speichern" wird jede gesendete Zeile zusätzlich in eine
    /// Ergebnisdatei in D.MessDataPath geschrieben.
    /// </summary>
    public static class DataSend
    {
        public static string UsbDateiName = "Messwerte.txt";
        static SerialPort Port;

        //----- Verbindung ANFANG -----
        public static void OpenPort(D.tDataVerbindung DV)
        {
            switch (DV)
            {
                case D.tDataVerbindung.dvMarComFunk:
                    ANT.Open(D.AntChannel, D.AntECO, D.AntDeviceNr, D.AntPairing);
                    break;
                case D.tDataVerbindung.dvDrucker:
                    if (!Star.Connected) Star.ConnectPrinterAsync();
                    break;
                case D.tDataVerbindung.dvMarComUsb:
                    Port = new SerialPort(D.DataComPort, 9600, Parity.None, 8, StopBits.One);
                    // Without the cable the port does not exist; the link then stays closed.
                    try { Port.Open(); } catch (Exception) { Port = null; }
                    break;
                // dvUSB: the file on the stick is opened for each value; dvOff: nothing
            }
        }

        /// <summary>A connected printer stays connected (the page searches it only when it is not).</summary>
        public static void ClosePort()
        {
            ANT.Close();
            if (Port != null) Port.Close();
            Port = null;
        }

        public static bool PortOffen()
        {
            return Port != null && Port.IsOpen;
        }
        //----- Verbindung ENDE -----

        //----- Senden ANFANG -----
        public static D.tSendDest SendDest(D.tDataVerbindung DV)
        {
            switch (DV)
            {
                case D.tDataVerbindung.dvDrucker: return D.tSendDest.Drucker;
                case D.tDataVerbindung.dvUSB: return D.tSendDest.USB;
                default: return D.tSendDest.Funk;       //  Funk und USB-Kabel gehen an dieselbe Empfangssoftware
            }
        }

        /// <summary>
        /// The line of one value: value 1 (with its unit when D.EinheitSenden), a second value after a
        /// tab; Alle (several values sent in one go) puts the value's number in front.
        /// </summary>
        public static string MesswertText(Messwert mw, D.tSendDest Dest, bool Alle)
        {
            bool Blk;
            string s = mw.sValue1Func(D.EinheitSenden, Dest, true, false);
            string s2 = mw.sValue2Func(Dest, out Blk);
            if (!string.IsNullOrEmpty(s2)) s += "\t" + s2;
            if (Alle) s = mw.sId + "\t" + s;
            return s;
        }

        public static bool MesswertSenden(Messwert mw, bool Alle)
        {
            if (D.DataVerbindung == D.tDataVerbindung.dvOff) return false;
            return TextSenden(MesswertText(mw, SendDest(D.DataVerbindung), Alle));
        }

        /// <summary>Sends one line over D.DataVerbindung; false when the link is not ready.</summary>
        public static bool TextSenden(string s)
        {
            bool Ok = false;
            switch (D.DataVerbindung)
            {
                case D.tDataVerbindung.dvMarComFunk: Ok = ANT.Send(s); break;
                case D.tDataVerbindung.dvDrucker: Ok = Star.Print(s); break;
                case D.tDataVerbindung.dvUSB:
                    if (D.UsbDrive != "" && Directory.Exists(D.UsbDrive))
                    {
                        File.AppendAllText(Path.Combine(D.UsbDrive, UsbDateiName), s + "\r\n");
                        Ok = true;
                    }
                    break;
                case D.tDataVerbindung.dvMarComUsb:
                    if (PortOffen()) { Port.Write(s + "\r\n"); Ok = true; }
                    break;
            }
            if (D.DataModus == D.tDataModus.dmSendenUndSpeichern)
            {
                Directory.CreateDirectory(D.MessDataPath);
                File.AppendAllText(Path.Combine(D.MessDataPath, SpeicherDateiName(DateTime.Now)), s + "\r\n");
            }
            return Ok;
        }

        /// <summary>One result file of sent values per day, named as the other results: "817_Data_260801-000000.txt".</summary>
        public static string SpeicherDateiName(DateTime dt)
        {
            return D.FileNamePrj("Data", dt.Date) + ".txt";
        }
        //----- Senden ENDE -----
    }
}
