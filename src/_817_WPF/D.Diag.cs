using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace _817_WPF
{
    public static partial class D
    {
        /// <summary>Die seriellen Schnittstellen des Rechners (Diagnose: Verbindung zur Säule).</summary>
        public static List<string> GetAllComPorts()
        {
            return SerialPort.GetPortNames().ToList();
        }
    }
}
