using System.Windows;

namespace _817_WPF
{
    public partial class PwSperre : Window
    {

    }
}
