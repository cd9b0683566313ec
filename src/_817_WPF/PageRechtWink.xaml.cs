using System;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class PageRechtWink : Page
    {

    }
}
