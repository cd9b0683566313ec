/*
 * Lets the user pick a TempKomp mode and enter AlphaWrkst and TempWrkst. All three are held in
 * page fields that are copied from D when the page is built and written back only in CloseOk. The
 * mode button cycles through the modes. Each value button opens the shared numeric keypad on a
 * hidden text box, and that box's enter or cancel delegate either updates the field or just hides
 * the box. HandleOk and HandleCancel send the window's OK and Cancel to the keypad first while it
 * is open. TempWrkst is kept in Celsius and converted to Fahrenheit only for display and entry.
 */
namespace _817_WPF
{
    using Tools;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows;

    public partial class PageMenüTempKomp : Page
    {
        /// <summary>
        /// Working copies of the D values: edits on this page change only these, CloseOk commits
        /// them, and the empty CloseCancel leaves D as it was.
        /// </summary>
        private D.tTempKomp TempKomp         = D.TempKomp;
        private double    AlphaWrkst         = D.AlphaWrkst;
        private double    TempWrkst          = D.TempWrkst;

        public PageMenüTempKomp()
        {
            InitializeComponent();
            ShowAlphaWrkst();
            ShowTempWrkst();
            // The edit boxes stay hidden until a value button opens the keypad on one of them.
            TextBoxAlphaW.Visibility = Visibility.Collapsed;
            TextBoxTW.Visibility     = Visibility.Collapsed;
            // Only the unit label changes here; the stored TempWrkst stays in Celsius, and the
            // display methods convert it.
            if ( !D.TempAnzeigeCelsius ) { LblTempEinh.Content = "°F"; }
            ShowTempKomp();
        }

        void Page_Loaded( object sender, RoutedEventArgs e )
        {
            Tools.Translate.TranslateChildControls( this, 0 );
        }

        public bool HandleCancel()
        {
            // While the keypad is open, Cancel closes it and runs the registered cancel delegate,
            // then returns false so only the edit is abandoned; true means the page has no edit
            // pending.
            if ( Tools.Edit.NumTastActive )
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }
            return true;
        }
        public bool HandleOk()
        {
            // Same routing for OK: an open keypad edit is confirmed through its enter delegate and
            // false is returned instead of true.
            if ( Tools.Edit.NumTastActive )
            {
                Tools.Edit.HideNumTast();
                Tools.Edit.NT.HandleAndClearEnterDelegate();
                return false;
            }
            return true;
        }

        public void CloseCancel()
        {
        }

        public void CloseOk()
        {
            // The heat-correction action is queued only when the mode really changed: a mode above
            // zero queues aHeatCorrOn and any other mode queues aHeatCorrOff. The two values below
            // are written back every time, even if they are unchanged.
            if ( TempKomp != D.TempKomp )
            {
                if ( TempKomp > 0 ) DM.AddNextAction( DM.tAction.aHeatCorrOn );
                               else DM.AddNextAction( DM.tAction.aHeatCorrOff );
                D.TempKomp = TempKomp;
            }
            D.AlphaWrkst = AlphaWrkst;
            D.TempWrkst  = TempWrkst;
        }

        private void ShowTempWrkst()
        {
            // int.MaxValue marks an unset temperature and is shown as 0.0. Otherwise a Fahrenheit
            // display converts the stored Celsius value, so 20 becomes 32 + 36 = 68.0.
            if ( TempWrkst == int.MaxValue ) ButtonTW.Content = 0.ToString( "0.0" );
            else
            {
                if ( D.TempAnzeigeCelsius )
                {
                    ButtonTW.Content = TempWrkst.ToString( "0.0" );
                }
                else
                {
                    ButtonTW.Content = (32.0 + TempWrkst*1.8).ToString( "0.0" );
                }
            }
        }

        private void ShowAlphaWrkst()
        {
            // The unset marker shows as 0.0, while a set value uses default formatting rather than
            // the fixed single decimal of the temperature.
            if ( AlphaWrkst == int.MaxValue ) ButtonAlphaW.Content = 0.ToString( "0.0" );
            else                              ButtonAlphaW.Content = AlphaWrkst.ToString();
        }

        private void ShowTempKomp()
        {
            // Each mode borrows the OpacityMask brush of an image in the main window as the button
            // background; a value outside these cases leaves the background unchanged.
            switch ( TempKomp )
            {
                case D.tTempKomp.tkNone:      ButtonTempKomp.Background = App.AppWindow.ImageAbbruch.OpacityMask; break;
                case D.tTempKomp.tkUmgebung:  ButtonTempKomp.Background = App.AppWindow.ImageTK.OpacityMask;      break;
                case D.tTempKomp.tkWerkstück: ButtonTempKomp.Background = App.AppWindow.ImageTKW.OpacityMask;     break;
            }
        }

        private void ButtonTempKomp_Click( object sender, RoutedEventArgs e )
        {
            // When D.ShowHelp returns true, the click does not change the mode.
            if ( D.ShowHelp( sender, e ) ) return;
            // Steps to the next mode, and any result whose integer value is 3 or more wraps to
            // tkNone, so repeated clicks cycle through the modes.
            TempKomp = TempKomp + 1;
            if ( (int)TempKomp >= 3 ) TempKomp = D.tTempKomp.tkNone;
            ShowTempKomp();

        }

        #region Numerische Eingabe für AlphaWrkst
        
        private void ButtonAlphaW_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) return;

            // Ignored while the keypad is already open, so the delegates of the edit in progress
            // are not replaced.
            if ( Tools.Edit.NumTastActive ) return;
            // The box starts from the displayed text, so an unset value opens as 0.0.
            TextBoxAlphaW.Text = ButtonAlphaW.Content.ToString();
            TextBoxAlphaW.Visibility = Visibility.Visible;
            Tools.Edit.ShowNumTast( App.AppWindow, 260, 700, false, TextBoxAlphaW );

            // The delegates are registered after the keypad is shown: enter parses the text into
            // AlphaWrkst, and cancel only hides the box.
            Tools.Edit.NT.SetEnterDelegate( new NumTastatur.NumTastEnterDelegate( EnterDelegateAlphaW ) );
            Tools.Edit.NT.SetCancelDelegate( new NumTastatur.NumTastCancelDelegate( CancelDelegateAlphaW ) );
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        public bool CancelDelegateAlphaW()
        {
            TextBoxAlphaW.Visibility = Visibility.Collapsed;
            return true;
        }

        public bool EnterDelegateAlphaW()
        {
            AlphaWrkst = D.StrToDouble( TextBoxAlphaW.Text );
            ShowAlphaWrkst();
            TextBoxAlphaW.Visibility = Visibility.Collapsed;
            return true;
        }

        #endregion

        #region Numerische Eingabe für TempWrkst

        private void ButtonTW_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) return;

            if ( Tools.Edit.NumTastActive ) return;
            // Seeded from the button text, so with a Fahrenheit display the user edits the
            // Fahrenheit figure.
            TextBoxTW.Text = ButtonTW.Content.ToString();
            TextBoxTW.Visibility = Visibility.Visible;
            Tools.Edit.ShowNumTast( App.AppWindow, 260, 700, false, TextBoxTW );

            Tools.Edit.NT.SetEnterDelegate( new NumTastatur.NumTastEnterDelegate( EnterDelegateTW ) );
            Tools.Edit.NT.SetCancelDelegate( new NumTastatur.NumTastCancelDelegate( CancelDelegateTW ) );
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        public bool CancelDelegateTW()
        {
            TextBoxTW.Visibility = Visibility.Collapsed;
            return true;
        }

        public bool EnterDelegateTW()
        {
            TempWrkst = D.StrToDouble( TextBoxTW.Text );
            // A Fahrenheit entry is converted back to Celsius, so 68 gives (68 - 32) / 1.8 = 20;
            // the unset marker is kept unchanged.
            if ( TempWrkst != int.MaxValue ) 
                if ( !D.TempAnzeigeCelsius )
                {
                    TempWrkst = (TempWrkst-32.0)/1.8;
                }
            ShowTempWrkst();
            TextBoxTW.Visibility = Visibility.Collapsed;
            return true;
        }

        #endregion

        private void Grid_PreviewMouseDown( object sender, MouseButtonEventArgs e )
        {
            // Preview events tunnel through the grid before they reach its child controls, so
            // D.ShowHelp sees every mouse press on the page.
            D.ShowHelp( sender, e );
        }

        private void TextBoxAlphaW_KeyDown( object sender, KeyEventArgs e )
        {
            // The key is marked handled when PositionEditKeyDownHandled returns true, so WPF does
            // not pass it on to the text box; the TempWrkst box uses the same call with a
            // different last argument.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled( sender as TextBox, e.Key, 4, 1 );
        }

        private void TextBoxTW_KeyDown( object sender, KeyEventArgs e )
        {
            e.Handled = Tools.Edit.PositionEditKeyDownHandled( sender as TextBox, e.Key, 4, 2 );
        }

    }
}
