using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static List<string> GetAllComPorts()
        {
            throw new NotImplementedException("The measuring column: DM, its simulated column in stubs/, and the diagnostics panel");
        }
    }
}
