/*
 * Holds the program at start until the password is entered: on loading it clears the box, shows
 * the on-screen keyboard and hooks EnterDelegate to Enter, and every close before a correct entry
 * is cancelled.
 */
using System.ComponentModel;
using System.Windows;

namespace _817_WPF
{
    /// <summary>
    /// Sperre beim Start bei eingeschaltetem Passwortschutz (D.Passwortschutz): schließt erst mit
    /// dem Passwort D.Passwort.
    /// </summary>
    public partial class PwSperre : Window
    {
        bool Entsperrt = false;

        public PwSperre()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this);
            TextBoxPw.Text = "";
            Tools.Edit.ShowTastatur(this, 160, 300, TextBoxPw, true);
            Tools.Edit.T.SetEnterDelegate(EnterDelegate);
        }

        public bool EnterDelegate()
        {
            if (!D.PasswortRichtig(TextBoxPw.Text))
            {
                TextBoxPw.Text = "";
                LblFalsch.Visibility = Visibility.Visible;
                return false;
            }
            Tools.Edit.HideTastatur();
            // This must be set before Close, or Window_Closing cancels the close.
            Entsperrt = true;
            Close();
            return false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // This blocks any close, including the user's, until EnterDelegate has accepted the
            // password.
            e.Cancel = !Entsperrt;
        }
    }
}
