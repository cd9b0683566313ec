using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class PageProgRun : Page
    {
        public void ProgLoad(string ProgName)
        {
            throw new NotImplementedException("Measuring programs: select, create, edit, run, results, USB import and export");
        }
    }
}
