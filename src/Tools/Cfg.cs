/*
 * Holds shared settings for the tools: the decimal separator, a culture copied from the current
 * one, and the program directory. SetCultureInfo applies a fixed date pattern and DecSep to the
 * current thread, and CtrlDecSep rewrites a number string to use DecSep.
 */
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using System.Threading;

namespace Tools
{
    class Cfg
    {

        public const int WM_TOOLS = 35000;

        public const int WM_BlinkTick = WM_TOOLS;

        public static string DecSep = ",";
        /// <summary>
        /// Created once at type load; SetCultureInfo changes this instance, so formatting only
        /// follows DecSep after that call.
        /// </summary>
        public static CultureInfo ci = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
        public static string AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static void SetCultureInfo()
        {
            ci.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
            ci.NumberFormat.NumberDecimalSeparator = DecSep;
            Thread.CurrentThread.CurrentCulture = ci;
        }

        /// <summary>
        /// Only the first '.' or ',' is swapped, e.g. with DecSep "," the string "1.5" becomes
        /// "1,5", while "1.000.5" becomes "1,000.5".
        /// </summary>
        public static string CtrlDecSep(string s)
        {
            int pos;
            if (Cfg.DecSep == ",")
            {
                pos = s.IndexOf(".");
                if (pos >= 0) { s = s.Remove(pos, 1); s = s.Insert(pos, ","); }
            }
            else
            {
                pos = s.IndexOf(",");
                if (pos >= 0) { s = s.Remove(pos, 1); s = s.Insert(pos, "."); }
            }
            return s;
        }
    }
}
