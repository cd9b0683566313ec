/*
 * Declares the Windows API entry points the program uses (setting local time, posting window
 * messages, synthetic key events, window long values) and adds small helpers: pumping the WPF
 * dispatcher, parsing numbers with sentinel results, and appending time-stamped lines to Debug.log
 * under LogPath. The parsers never throw on bad text; double and int parsing return int.MaxValue
 * on failure, uint parsing returns 0.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace _817_WPF
{
    /// <summary>
    /// Windows-Aufrufe und kleine Hilfsfunktionen von D.
    /// </summary>
    public static partial class D
    {
        //-------------------Windows ANFANG--------------------------
        public struct str_Zeit
        {
            /// <summary>
            /// Field order and the 16-bit size of each field follow the Win32 SYSTEMTIME layout,
            /// because SetLocalTime reads the struct by reference.
            /// </summary>
            public short Jahr;
            public short Monat;
            public short TagInDerWoche;
            public short Tag;
            public short Stunde;
            public short Minute;
            public short Sekunde;
            public short Millisekunde;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetLocalTime(ref str_Zeit Zeit);

        // D.PostMessage (D.Service.cs) calls it on Windows.
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        static extern bool PostMessageUser32(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        //-------------------Windows ENDE--------------------------

        //-------------------Hilfsfunktionen ANFANG--------------------------
        /// <summary>
        /// Arbeitet die anstehenden Nachrichten der Oberfläche ab (wie Application.DoEvents).
        /// </summary>
        public static void DoEvents()
        {
            // The empty delegate runs at Background priority, so Invoke returns only after queued
            // work of higher priority, such as input and rendering, has been processed.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        public static void Refresh(UIElement e)
        {
            e.Refresh();
        }

        public static void GetButtonAbsolutePos(object sender, out double x, out double y)
        {
            Tools.Buttons.GetButtonAbsolutePos(sender, out x, out y);
        }

        public static int BoolToInt(bool b)
        {
            return b ? 1 : 0;
        }

        static NumberFormatInfo DecSepFormat()
        {
            // A new format object is built on every call, so a changed Tools.Cfg.DecSep takes
            // effect at once.
            return new NumberFormatInfo { NumberDecimalSeparator = Tools.Cfg.DecSep, NegativeSign = "-" };
        }

        /// <summary>
        /// Text mit dem eingestellten Dezimaltrenner in eine Zahl; int.MaxValue, wenn der Text keine Zahl ist.
        /// </summary>
        public static double StrToDouble(string s)
        {
            double d;
            // Callers detect failure by comparing with int.MaxValue, so the valid input 2147483647
            // looks the same as invalid text.
            if (s != null && double.TryParse(Tools.Cfg.CtrlDecSep(s.Trim()), NumberStyles.Float, DecSepFormat(), out d)) return d;
            return int.MaxValue;
        }

        public static int StrToInt32(string s)
        {
            int i;
            // Invariant culture with integer style: "12.5" fails and gives int.MaxValue.
            if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            return int.MaxValue;
        }

        public static uint StrToUInt32(string s)
        {
            uint i;
            // Negative or invalid text both give 0, the same result as the input "0".
            if (s != null && uint.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            return 0;
        }

        public static void LogDebug(string s)
        {
            try
            {
                Directory.CreateDirectory(LogPath);
                // Only IOException is swallowed; other exceptions reach the caller.
                File.AppendAllText(Path.Combine(LogPath, "Debug.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + s + Environment.NewLine);
            }
            catch (IOException) { }
        }
        //-------------------Hilfsfunktionen ENDE--------------------------
    }
}
