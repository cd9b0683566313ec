// Stand-in for the ANT radio link to the measuring-data receiver. The radio is not available here.
using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public static class ANT
    {
        public static bool Opened = false;
        public static bool Connected = false;
        public static TextBox TextBoxLog;
    }
}
