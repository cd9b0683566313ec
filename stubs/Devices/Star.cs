// Stand-in for the Bluetooth receipt printer (Star). The printer is not available here.
using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public static class Star
    {
        public static TextBox TextBoxLog;
        public static bool Found = false;
        public static string PrinterName = "";
        public static bool Connected = false;
        public static bool BluetoothActive = false;

        public static void ConnectPrinterAsync()
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }

        public static void PairPrinter(out string Printer)
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }

        public static void DoPrintPic(string FileName, string Title, int Size)
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }
    }
}
