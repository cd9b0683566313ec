using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static void Reset2D()
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }
    }
}
