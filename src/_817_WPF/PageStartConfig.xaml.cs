/*
 * Lets the user set the interface language, the allowed length unit, and the date and time, and
 * takes a copy of the shared D settings when the page is built. A change of language or unit is
 * written to D and the window at once. CloseCancel undoes these changes from the copies. CloseOk
 * keeps the language, forces millimetres when only millimetres are allowed, and sets the system
 * clock from the date picker and the three time combo boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Interaction logic for PageStartConfig.xaml
    /// </summary>
    public partial class PageStartConfig : Page
    {
        /// <summary>
        /// Copies of D taken when the page is built; CloseCancel compares against them or restores
        /// them.
        /// </summary>
        private bool Passwortschutz = D.Passwortschutz;
        private string Passwort = D.Passwort;
        private string Sprache = D.Sprache;
        /// <summary>
        /// Stays false while the constructor runs, so the language combo box's SelectionChanged
        /// does not switch the language before the page is set up.
        /// </summary>
        private bool Started = false;
        private byte BrightnessOld = D.Brightness;
        private bool BrightnessAutoOld = D.BrightnessAuto;
        private D.tEinheitAllowed EinheitAllowedOld = D.EinheitAllowed;
        private bool TimeChanged = false;

        public PageStartConfig()
        {
            InitializeComponent();
            DatePicker.SelectedDate = DateTime.Now.Date;

            ComboBoxSprache.Items.Clear();
            for (int i = 0; i < Tools.Translate.LngFiles.Length; i++)
            {
                ComboBoxSprache.Items.Add(Tools.Translate.LngFiles[i]);
            }

            ComboBoxStunden.Items.Clear();
            // Items are the numbers in order starting at 0, so each item's index equals its value;
            // SetTime and SetzeSystemzeit rely on this and use SelectedIndex as the value.
            for (int i = 0; i < 24; i++)
            {
                ComboBoxStunden.Items.Add(i.ToString());
            }
            ComboBoxMinuten.Items.Clear();
            ComboBoxSekunden.Items.Clear();
            for (int i = 0; i < 60; i++)
            {
                ComboBoxMinuten.Items.Add(i.ToString());
                ComboBoxSekunden.Items.Add(i.ToString());
            }

            TimeChanged = false;

            // The label array is indexed by the enum's integer value; ButtonEinheit_Click
            // refreshes the label the same way.
            ButtonEinheit.Content = D.aLabelEinheitAllowed[(int)D.EinheitAllowed];

            Started = true;
        }

        // Seite lädt
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Started is already true here, so selecting the stored language also fires
            // ComboBoxSprache_SelectionChanged and applies that language to the window.
            ComboBoxSprache.SelectedItem = Sprache;

            Tools.Translate.TranslateChildControls(this, 0);
        }
        
        // Button Abbruch
        public bool HandleCancel()
        {
            return true;
        }

        // Button Ok
        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        {
            // The unit button and a picked language took effect at once; both go back.
            D.EinheitAllowed = EinheitAllowedOld;
            if (Sprache != D.Sprache) Tools.Translate.ChangeLng(App.AppWindow, D.Sprache, D.TranslateContents);
        }

        // Seite wird verlassen
        public void CloseOk()
        {
            // With no language selected the stored one stays.
            D.Sprache = Sprache;
            // When only millimetres are allowed, the active unit is forced to millimetres so that
            // an inch setting cannot remain.
            if (D.EinheitAllowed == D.tEinheitAllowed.eMm) D.Einheit = D.tEinheit.eMm;
            
            SetzeSystemzeit();
        }

        // Uhrzeit setzen
        public void SetTime(DateTime thisDate)
        {
            // Once the user has pressed a time combo box, later calls leave the chosen time alone,
            // so SetzeSystemzeit writes the user's value.
            if (TimeChanged) return;
            ComboBoxStunden.SelectedIndex = thisDate.Hour;
            ComboBoxMinuten.SelectedIndex = thisDate.Minute;
            ComboBoxSekunden.SelectedIndex = thisDate.Second;
        }

        // Eine Sprache in der Combo Box wurde angeklickt
        private void ComboBoxSprache_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Started)
            {
                Sprache = ComboBoxSprache.SelectedItem.ToString();
                if (Sprache != "")
                {
                    Tools.Translate.ChangeLng(App.AppWindow, Sprache, D.TranslateContents);
                }
            }
        }

        // Combo box display off hat andere Wert erhalten
        private void ComboBoxDisplayOff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void ComboBoxTime_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Reached only when the help check returns false, meaning the click is a real use of
            // the box.
            TimeChanged = true;
        }

        public void SetzeSystemzeit()
        {
            D.str_Zeit Zeit;
            Zeit = default(D.str_Zeit);
            // A cleared date picker gives today's date, as on opening.
            if (DatePicker.SelectedDate == null) DatePicker.SelectedDate = DateTime.Now.Date;
            Zeit.Jahr = (short)DatePicker.SelectedDate.Value.Year;
            Zeit.Monat = (short)DatePicker.SelectedDate.Value.Month;
            // The DayOfWeek cast gives 0 for Sunday up to 6 for Saturday.
            Zeit.TagInDerWoche = (short)DatePicker.SelectedDate.Value.DayOfWeek;
            Zeit.Tag = (short)DatePicker.SelectedDate.Value.Day;
            Zeit.Stunde = (short)ComboBoxStunden.SelectedIndex;
            Zeit.Minute = (short)ComboBoxMinuten.SelectedIndex;
            Zeit.Sekunde = (short)ComboBoxSekunden.SelectedIndex;
            Zeit.Millisekunde = 0;

            // All fields are filled before the call. The time has whole-second precision because
            // milliseconds are forced to zero.
            D.SetLocalTime(ref Zeit);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void DatePicker_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void ButtonEinheit_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Toggles the unit: eMmInch becomes eMm, and any other value, eMm included, becomes
            // eMmInch.
            if (D.EinheitAllowed == D.tEinheitAllowed.eMmInch) D.EinheitAllowed = D.tEinheitAllowed.eMm;
            else D.EinheitAllowed = D.tEinheitAllowed.eMmInch;
            ButtonEinheit.Content = D.aLabelEinheitAllowed[(int)D.EinheitAllowed];
        }

        private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
    }
}
