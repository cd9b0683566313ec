// Stand-in for the Star Micronics Bluetooth receipt printer (StarIO SDK). The printer is not available
// here. The Bluetooth stick is taken as plugged in (BluetoothStick); the printer in range is named in
// DruckerInReichweite ("name /MAC", "": none). What the printer would print, text and pictures, is
// appended to the file DruckDatei. Answers of the search come as events (ConnectedChanged, Info) that
// the program subscribes to.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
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

        //----- Simulierte Umgebung ANFANG -----
        public static bool BluetoothStick = true;
        public static string DruckerInReichweite = "";
        public static string DruckDatei = Path.Combine(Path.GetTempPath(), "StarDrucker.txt");
        //----- Simulierte Umgebung ENDE -----

        /// <summary>End of a search: 1 connected, 0 not connected.</summary>
        public static event Action<int> ConnectedChanged;
        /// <summary>Steps of a search: (1, Bluetooth active 0/1), (2, printer found 0/1).</summary>
        public static event Action<int, int> Info;

        /// <summary>Searches and connects in the background; the result comes with ConnectedChanged.</summary>
        public static void ConnectPrinterAsync()
        {
            Task.Run(() => ConnectPrinter());
        }

        static bool ConnectPrinter()
        {
            BluetoothActive = BluetoothStick;
            Info?.Invoke(1, BluetoothActive ? 1 : 0);
            Found = BluetoothActive && DruckerInReichweite != "";
            if (Found) PrinterName = DruckerInReichweite;
            Info?.Invoke(2, Found ? 1 : 0);
            Connected = Found;
            Log("Star: " + (Connected ? "connected " + PrinterName : "not connected"));
            ConnectedChanged?.Invoke(Connected ? 1 : 0);
            return Connected;
        }

        public static void PairPrinter(out string Printer)
        {
            ConnectPrinter();
            Printer = Found ? PrinterName : "";
        }

        /// <summary>Prints one line of text; false when not connected.</summary>
        public static bool Print(string Text)
        {
            if (!Connected) return false;
            File.AppendAllText(DruckDatei, Text + "\r\n");
            return true;
        }

        /// <summary>Prints a title and the bitmap, scaled to Size mm width.</summary>
        public static void DoPrintPic(string FileName, string Title, int Size)
        {
            if (!Connected || !File.Exists(FileName)) return;
            File.AppendAllText(DruckDatei, Title + "\r\n[Bild " + Path.GetFullPath(FileName) + ", " + Size + " mm]\r\n");
        }

        static void Log(string s)
        {
            if (TextBoxLog != null) LogToTextBox(TextBoxLog, s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LogToTextBox(TextBox T, string s)
        {
            T.Dispatcher.BeginInvoke(new Action(() => T.AppendText(s + "\r\n")));
        }
    }
}
