using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Senden der Messwerte über die gewählte Datenverbindung.
    /// </summary>
    public static class DataSend
    {
        public static void OpenPort(D.tDataVerbindung DV)
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }

        public static void ClosePort()
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }

        public static void MesswertSenden(Messwert mw, bool Alle)
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }
    }
}
