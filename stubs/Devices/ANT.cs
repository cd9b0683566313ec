// Stand-in for the ANT radio link: the ANT USB stick in the panel and, at the PC, the receiver of the
// measuring data it pairs with. The radio is not available here. The stick is taken as plugged in
// (StickVorhanden), the receiver in range has the device number EmpfängerDeviceNr (0: none in range),
// and what the receiver got is kept in LstEmpfangen. Answers come as events (NewDeviceNr,
// ChannelAssigned) that the program subscribes to.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace _817_WPF
{
    public static class ANT
    {
        public static bool Opened = false;
        public static bool Connected = false;
        public static TextBox TextBoxLog;

        //----- Simulierte Umgebung ANFANG -----
        public static bool StickVorhanden = true;
        public static int EmpfängerDeviceNr = 0;
        public static List<string> LstEmpfangen = new List<string>();
        //----- Simulierte Umgebung ENDE -----

        static int Channel = 0;
        static bool ECO = false;
        public static int DeviceNr = -1;

        /// <summary>Device number of the receiver found while pairing.</summary>
        public static event Action<int> NewDeviceNr;
        /// <summary>1: the channel to the receiver is open, 0: no receiver answered.</summary>
        public static event Action<int> ChannelAssigned;

        /// <summary>
        /// Opens the stick on the channel (1..3) and searches the receiver: while pairing any receiver
        /// in range is taken (wildcard device number) and its number reported, otherwise only the
        /// receiver with the given device number. Returns true when connected.
        /// </summary>
        public static bool Open(int Channel, bool ECO, int DeviceNr, bool Pairing)
        {
            Close();
            if (!StickVorhanden) { Log("ANT: no stick"); return false; }
            Opened = true;
            ANT.Channel = Channel;
            ANT.ECO = ECO;
            Log("ANT: open, channel " + Channel + (ECO ? ", ECO" : "") + (Pairing ? ", pairing" : ", device " + DeviceNr));

            if (EmpfängerDeviceNr > 0 && (Pairing || DeviceNr == EmpfängerDeviceNr))
            {
                ANT.DeviceNr = EmpfängerDeviceNr;
                Connected = true;
                Log("ANT: connected to device " + EmpfängerDeviceNr);
                if (Pairing) NewDeviceNr?.Invoke(EmpfängerDeviceNr);
                ChannelAssigned?.Invoke(1);
            }
            else
            {
                Log("ANT: no receiver");
                ChannelAssigned?.Invoke(0);
            }
            return Connected;
        }

        public static void Close()
        {
            if (Opened) Log("ANT: closed");
            Opened = false;
            Connected = false;
        }

        /// <summary>Sends one line to the receiver; false when not connected.</summary>
        public static bool Send(string Text)
        {
            if (!Connected) return false;
            LstEmpfangen.Add(Text);
            Log("ANT > " + Text);
            return true;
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
