using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class PageMenüMessdaten : Page
    {
        public void UnselectAll()
        {
            throw new NotImplementedException("Data transfer and stored data: sending values, ANT radio, Bluetooth printer, USB stick, stored results, 2D");
        }
    }
}
