/*
 * Formats timestamps for report files in one fixed, culture-independent pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _817_WPF
{
    public static partial class D
    {
        // Datum und Uhrzeit in Berichtsdateien
        public static string DateStrInFile(DateTime dt)
        {
            // InvariantCulture keeps the separators independent of system settings; HH gives a
            // 24-hour clock.
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
