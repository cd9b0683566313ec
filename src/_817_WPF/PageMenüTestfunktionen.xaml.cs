/*
 * Shows hardware test state and lets the user switch four GPIO outputs through BMC. The
 * constructor reads the current GPIO states from BMC into a status rectangle and four toggle
 * buttons, and shows FT260.Information2 as a binary string. One click handler serves all four GPIO
 * buttons: it flips the clicked button and sends its new state to the matching bit. Bits are sent
 * on each click, so CloseOk and CloseCancel have nothing to commit or undo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _817_WPF
{
    using static FSCBMCAPI;
    using Tools;

    public partial class PageMenüTestfunktionen : Page
    {
        public PageMenüTestfunktionen()
        {
            InitializeComponent();
            ShowGpio1( BMC.State_GPIO0_Int_OnOff );
            ShowInformation2( FT260.Information2 );

            // The buttons start from the states BMC reports, so the first toggle in
            // ButtonBMC_Click flips from that reported state.
            Buttons.ShowButtonAktive( ButtonGPIO2PillarOnOff, BMC.State_GPIO2_Pillar_OnOff , false);
            Buttons.ShowButtonAktive( ButtonGPIO3Beeper,      BMC.State_GPIO3_Beeper      , false);
            Buttons.ShowButtonAktive( ButtonGPIO4KillOnOff,   BMC.State_GPIO4_Kill_OnOff  , false);
            Buttons.ShowButtonAktive( ButtonGPIO5ResetUSB,    BMC.State_GPIO5_ResetUSB    , false);

        }

        void Page_Loaded( object sender, RoutedEventArgs e )
        {
            Tools.Translate.TranslateChildControls( this, 0 );
        }

        public void CloseCancel()
        {
        }
        public void CloseOk()
        {
        }

        private void ButtonBattVolt_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) { }
        }

        private void ButtonBattAmpere_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) { }
        }

        public void ShowGpio1( bool Gpio1)
        {
            // A new brush is made on each call: lime green when the input is set, gray when it is
            // clear.
            SolidColorBrush colorBrush = new SolidColorBrush();

            if ( Gpio1 ) colorBrush.Color = Colors.LimeGreen;
                    else colorBrush.Color = Colors.Gray;
            RectGpio1.Fill = colorBrush;
        }

        public void ShowInformation2( uint Information2 )
        {
            // Binary with at least 16 digits, padded with zeros on the left, so 5 gives
            // 0000000000000101; larger values are not cut down to 16 digits.
            LblInformation2.Content = Convert.ToString( Information2, 2 ).PadLeft( 16, '0' );
        }

        private void ButtonBMC_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) return;
            // The button is flipped first, so IsButtonActive below reads the new state. The
            // comparisons then choose the GPIO bit for whichever of the four buttons was clicked,
            // and any other button is only toggled.
            Buttons.ShowButtonAktive( sender as Button, !Buttons.IsButtonActive( sender as Button), false );
            if ( sender as Button == ButtonGPIO2PillarOnOff ) BMC.SetGPIOBit( GPIO_Bit.GPIO_2, Buttons.IsButtonActive( sender as Button ) );
            if ( sender as Button == ButtonGPIO3Beeper )      BMC.SetGPIOBit( GPIO_Bit.GPIO_3, Buttons.IsButtonActive( sender as Button ) );
            if ( sender as Button == ButtonGPIO4KillOnOff )   BMC.SetGPIOBit( GPIO_Bit.GPIO_4, Buttons.IsButtonActive( sender as Button ) );
            if ( sender as Button == ButtonGPIO5ResetUSB )    BMC.SetGPIOBit( GPIO_Bit.GPIO_5, Buttons.IsButtonActive( sender as Button ) );
        }

        private void ButtonSetChargeLimit_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) { }
        }

        private void ButtonI2CReset_Click( object sender, RoutedEventArgs e )
        {
            if ( D.ShowHelp( sender, e ) ) { }
        }
    }
}
