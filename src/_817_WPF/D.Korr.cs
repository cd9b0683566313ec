using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static string DateStrInFile(DateTime dt)
        {
            throw new NotImplementedException("Corrections and calibration: Z and X tables, perpendicularity, probe calibration, calibration check");
        }
    }
}
