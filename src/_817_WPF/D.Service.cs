using System;
using System.Collections.Generic;

namespace _817_WPF
{
    public static partial class D
    {
        public static void UartCmdAndWindowsShutDown()
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }

        public static void RunBatchWithPars(string BatchFile, string Pars)
        {
            throw new NotImplementedException("Service, update, power: the service pages, software and firmware update, battery and power button");
        }
    }
}
