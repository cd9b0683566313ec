using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static int TasterOffsetPlusDurchmesser(bool Aufwärts, bool b2)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void LogDauerlauf()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void LogDauermess(int AntastPos)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void LogBatt(string s)
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void StartMwLog()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void StopMwLog()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void StartBrightLog()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void StopBrightLog()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }
    }
}
