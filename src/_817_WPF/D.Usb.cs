using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace _817_WPF
{
    public static partial class D
    {
        public static int CopyFiles(string Pattern, string SourceDir, string DestDir)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void StartUsbDriveControl()
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static void EndUsbDriveControl()
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }

        public static bool DataGridRowVisble(DataGrid Grid, int Index)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }
    }
}
