/*
 * Settings page for the device: password protection, language, decimal separator, auto-off times,
 * display brightness, system date and time, and factory reset. Most choices are held in working
 * fields and written back to D and Tools.Cfg only in CloseOk. Two settings take effect at once:
 * the language goes to the main window, and brightness goes to FT260; CloseCancel rolls both back.
 * HandleOk and HandleCancel send the OK and Cancel keys to an active on-screen keyboard edit, such
 * as the password entry, before the page itself uses them. Started stays false until Page_Loaded,
 * so the handlers ignore changes made while the page is being set up.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _817_WPF {
  public partial class PageMenüGeräteeinstellungen : Page {
    // *************************************************************************
    //
    // *************************************************************************

    private bool Passwortschutz = D.Passwortschutz;
    /// <summary>
    /// Working copies of the stored settings, taken when the page is built. Passwortschutz,
    /// Passwort and DecSep change only here until CloseOk writes them back; Sprache is also applied
    /// to the window as soon as it is chosen.
    /// </summary>
    private string Passwort = D.Passwort;
    private string Sprache = D.Sprache;
    private string DecSep = Tools.Cfg.DecSep;

    // *************************************************************************
    //
    // *************************************************************************
    private bool Started = false;

    // *************************************************************************
    //
    // *************************************************************************
    private byte BrightnessOld = D.Brightness;
    /// <summary>
    /// Field initializers run before the constructor body, so these hold the brightness values from
    /// before the constructor can force BrightnessAuto off. CloseCancel restores both.
    /// </summary>
    private bool BrightnessAutoOld = D.BrightnessAuto;

    // *************************************************************************
    //
    // *************************************************************************
    private bool TimeChanged = false;


    // *************************************************************************
    //
    // *************************************************************************
    public PageMenüGeräteeinstellungen() {
      // The named controls exist only after InitializeComponent, so it must come first.
      InitializeComponent();
      CanvasWerkzeug.Visibility = Visibility.Hidden;
      Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
      string vs = version.ToString(3);
      if(version.MinorRevision > 0) vs += " Beta (" + version.MinorRevision.ToString() + ")";
      LblVersion.Content = vs;

      // The picker opens on today's date; SetzeSystemzeit takes the date from it.
      this.DatePicker.SelectedDate = DateTime.Now.Date;

      // Passwortschutzbutton
      Tools.Buttons.SetOkButton(ButtonPasswortschutz, Passwortschutz);

      // Passwort
      CanvasPW.Visibility = Visibility.Hidden;
      // Thickness is a struct, so the margin is copied, changed and assigned back; changing
      // CanvasPW.Margin.Left directly would not compile.
      Thickness thickness = CanvasPW.Margin;
      thickness.Left = 0;
      CanvasPW.Margin = thickness;
      // Both boxes start with the current password, so pressing Enter without typing keeps it,
      // because the two entries match.
      TextBoxPw1.Text = Passwort;
      TextBoxPw2.Text = Passwort;

      // ComboBox
      ComboBoxSprache.Items.Clear();
      // The items are the names in LngFiles; Page_Loaded and the language handler match Sprache
      // against them.
      for(int i = 0; i < Tools.Translate.LngFiles.Length; i++) {
        ComboBoxSprache.Items.Add(Tools.Translate.LngFiles[i]);
      } // for(int i=0;i<Tools.Translate.LngFiles.Length;i++) {

      ButtonDecSep.Content = Tools.Cfg.DecSep;

      // Only the first five entries are listed. Their position must match the enum values, because
      // SelectedIndex is cast straight to D.tPcAutoOff in CloseOk and back again in Page_Loaded.
      ComboBoxAutoOff.Items.Clear();
      for(int i = 0; i < 5; i++)
      {
        ComboBoxAutoOff.Items.Add(D.aPcAutoOff[i].Label);
      }

      // Same index-to-enum mapping as above, here for D.tDisplayAutoOff.
      ComboBoxDisplayOff.Items.Clear();
      for (int i = 0; i < 5; i++)
      {
        ComboBoxDisplayOff.Items.Add(D.aDisplayAutoOff[i].Label);
      }

      // Slider
      SliderHelligkeit.Value = D.Brightness;

      // Helligkeitsbutton
      if(FT260.SensorBrightnessExists) Tools.Buttons.ShowButtonAktive(ButtonHelligkeitAuto, D.BrightnessAuto);
      else {
        // Without a brightness sensor, auto mode is forced off. The slider is widened and moved
        // into the space the hidden auto button would have used.
        D.BrightnessAuto = false;
        Tools.Buttons.ShowButtonAktive(ButtonHelligkeitAuto, false);
      SliderHelligkeit.Width = 166;
        Canvas.SetLeft(SliderHelligkeit, 381);
        ButtonHelligkeitAuto.Visibility = Visibility.Hidden;
        ButtonHelligkeitAuto.IsEnabled = false;
      } // if(FT260.SensorBrightnessExists.....
      // In auto mode the slider is locked, and SetSliderHelligkeitEnabled also fades it.
      SliderHelligkeit.IsEnabled = !D.BrightnessAuto;
      SetSliderHelligkeitEnabled();

      // Serial / ArticleNo
      SerialNoChanged();

      // Zeit
      ComboBoxStunden.Items.Clear();
      // Item index equals the hour, so SetTime and SetzeSystemzeit can use SelectedIndex as the
      // value directly (0..23).
      for(int i = 0; i < 24; i++) {
        ComboBoxStunden.Items.Add(i.ToString());
      } // for(int i=0;i<24;i++) {

      ComboBoxMinuten.Items.Clear();
      ComboBoxSekunden.Items.Clear();
      // Minutes and seconds also use index equals value, 0..59.
      for(int i = 0; i < 60; i++) {
        ComboBoxMinuten.Items.Add(i.ToString());
        ComboBoxSekunden.Items.Add(i.ToString());
      } // for(int i=0;i<60;i++) {
      // Starts out false, so SetTime may fill the time boxes until the user opens one of them.
      TimeChanged = false;

    } //public PageMenüGeräteeinstellungen() {


    // *************************************************************************
    //
    // *************************************************************************
    private void Page_Loaded(object sender, RoutedEventArgs e) {
      // ComboBox
      ComboBoxSprache.SelectedItem = Sprache;
      // Started is set after the language is preselected. That selection and the slider value set
      // in the constructor therefore do not trigger a language change or a brightness write.
      Started = true;
      Tools.Translate.TranslateChildControls(this);
      // The auto-off indices are set after translation, just as the language handler restores them
      // after ChangeLng.
      ComboBoxAutoOff.SelectedIndex = (int)D.PcAutoOff;
      ComboBoxDisplayOff.SelectedIndex = (int)D.DisplayAutoOff;
    } // private void Page_Loaded(object sender, RoutedEventArgs e) {


    // *********************************************************************
    //
    // *********************************************************************
    public bool HandleCancel() {
      // While the on-screen keyboard is editing, Cancel is passed to its cancel delegate
      // (CancelDelegatePW for the password) and false is returned. True means no edit was active.
      if(Tools.Edit.TastActive) {
        Tools.Edit.T.HandleAndClearCancelDelegate();
        return false;
      } else {
        return true;
      }
    } // public bool HandleCancel() {


    // *********************************************************************
    //
    // *********************************************************************
    public bool HandleOk() {
      // Same as HandleCancel, but OK goes to the enter delegate (EnterDelegatePW for the
      // password).
      if(Tools.Edit.TastActive) {
        Tools.Edit.T.HandleEnterDelegate();
        return false;
      } else {
        return true;
      }
    } // public bool HandleOk() {


    // *********************************************************************
    //
    // *********************************************************************
    public void CloseCancel() {
      // Slider moves and the auto toggle changed D and the hardware live. Both stored values are
      // restored, and the old brightness is sent to FT260 again.
      D.Brightness = BrightnessOld;
      D.BrightnessAuto = BrightnessAutoOld;
      FT260.SetBrightness(D.Brightness);
      // a language picked here was applied at once: the window goes back to the stored one
      if(Sprache != D.Sprache) Tools.Translate.ChangeLng(App.AppWindow, D.Sprache, D.TranslateContents);
    } // public void CloseCancel() {


    // *********************************************************************
    //
    // *********************************************************************
    public void CloseOk() {
      // Working values become the stored settings. BrightnessAuto is not written here because the
      // auto button already toggled it in D.
      D.Passwortschutz = Passwortschutz;
      D.Passwort = Passwort;
      D.Sprache = Sprache;
      D.PcAutoOff = (D.tPcAutoOff)ComboBoxAutoOff.SelectedIndex;
      D.DisplayAutoOff = (D.tDisplayAutoOff)ComboBoxDisplayOff.SelectedIndex;
      // Manual brightness comes from the slider, which the value handler keeps at 10 or above once
      // the page has loaded.
      D.Brightness = (byte)SliderHelligkeit.Value;
      // The culture is rebuilt only when the separator actually changed.
      if(DecSep != Tools.Cfg.DecSep) {
        Tools.Cfg.DecSep = DecSep;
        Tools.Cfg.SetCultureInfo();
      } // if(DecSep != Tools.Cfg.DecSep) {
      // Called on every OK, so the clock is set to whatever the date picker and time boxes show.
      SetzeSystemzeit();
    } // public void CloseOk() {


    // *************************************************************************
    //
    // *************************************************************************
    public void SerialNoChanged() {
      // Zero-padded output, for example article number 1234 shows as "0001234" and serial 42 as
      // "00000042".
      LblArticleNo.Content = D.aArticleNo[(int)D.ArticleNo].uiNumber.ToString("0000000");
      LblSerialNo.Content = D.SerialNo.ToString("00000000");
    } // public void SerialNoChanged() {


    // *************************************************************************
    //
    // *************************************************************************
    public void SetTime(DateTime thisDate) {
      // Once the user has opened a time box (ComboBoxTime_PreviewMouseDown), further updates no
      // longer overwrite the chosen time.
      if(TimeChanged) return;
      ComboBoxStunden.SelectedIndex = thisDate.Hour;
      ComboBoxMinuten.SelectedIndex = thisDate.Minute;
      ComboBoxSekunden.SelectedIndex = thisDate.Second;
    } // public void SetTime(DateTime thisDate) {


    // *************************************************************************
    // Ok- Button gedrückt
    // *************************************************************************
    private void ButtonPasswortschutz_Click(object sender, RoutedEventArgs e) {
      // When D.ShowHelp returns true, the click is consumed there and nothing else happens; the
      // other handlers follow the same pattern.
      if(D.ShowHelp(sender, e)) return;
      Tools.Buttons.ToggleOkButton(ButtonPasswortschutz, ref Passwortschutz);
      // Only switching protection on opens the password entry. The main canvas is disabled and the
      // keyboard edit starts with EnterDelegatePW and CancelDelegatePW. Switching it off just
      // clears the flag and keeps Passwort.
      if(Passwortschutz) {
        CanvasMain.IsEnabled = false;
        CanvasPW.IsEnabled = true;
        CanvasPW.Visibility = Visibility.Visible;
        Tools.Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, 435,
                             ButtonPasswortschutz, TextBoxPw1, false,
                             EnterDelegatePW, CancelDelegatePW);
      } // if(Passwortschutz) {
    } // private void ButtonPasswortschutz_Click(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    public bool CancelDelegatePW() {
      // Cancelling the entry resets both boxes to the kept password and toggles the flag back.
      // Protection is therefore off again, as it was before the click that opened the entry.
      CanvasPW.Visibility = Visibility.Hidden;
      Tools.Edit.HideTastatur();
      TextBoxPw1.Text = Passwort;
      TextBoxPw2.Text = Passwort;
      CanvasMain.IsEnabled = true;
      Tools.Buttons.ToggleOkButton(ButtonPasswortschutz, ref Passwortschutz);
      return true;
    } // public bool CancelDelegatePW() {


    // *************************************************************************
    //
    // *************************************************************************
    public bool EnterDelegatePW() {
      // The entries are accepted only if both boxes are identical, even if both are empty. On a
      // mismatch an error box appears and the entry stays open; true is returned either way.
      string s1 = TextBoxPw1.Text;
      string s2 = TextBoxPw2.Text;
      if(s1 == s2) {
        Passwort = s1;
        CanvasPW.Visibility = Visibility.Hidden;
        CanvasMain.IsEnabled = true;
        Tools.Edit.T.ClearEnterDelegate();
        Tools.Edit.HideTastatur();
      } else {
        MessageBoxResult mbResult = WPFMessageBox.MessageBox.Show(Tools.Edit.T, Tools.Translate.ButtonContents,
                                                                  LblMsgPwAnders.Content.ToString(), "", WPFMessageBox.MessageBoxButton.Ok, MessageBoxImage.Error,
                                                                  MessageBoxResult.OK, MessageBoxOptions.None);
      } // if(s1 == s2) {
      return true;
    } // public bool EnterDelegatePW() {


    // *************************************************************************
    // Sprache ändern
    // *************************************************************************
    private void ComboBoxSprache_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // Before Page_Loaded sets Started, the preselection of Sprache must not re-translate the
      // window.
      if(Started) {
        Sprache = ComboBoxSprache.SelectedItem.ToString();
        if(Sprache != "") {
          // The auto-off selections are saved around ChangeLng and restored afterwards, so
          // changing the language leaves them as they were.
          D.tPcAutoOff AutoOff = (D.tPcAutoOff)ComboBoxAutoOff.SelectedIndex;
          D.tDisplayAutoOff DisplayOff = (D.tDisplayAutoOff)ComboBoxDisplayOff.SelectedIndex;
          Tools.Translate.ChangeLng(App.AppWindow, Sprache, D.TranslateContents);
          ComboBoxAutoOff.SelectedIndex = (int)AutoOff;
          ComboBoxDisplayOff.SelectedIndex = (int)DisplayOff;
        } // if(Sprache!="") {
      } // if(Started) {
    } // private void ComboBoxSprache_SelectionChanged(object sender, SelectionChangedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void ComboBoxDisplayOff_SelectionChanged(object sender, SelectionChangedEventArgs e) {
    } // private void ComboBoxDisplayOff_SelectionChanged(object sender, SelectionChangedEventArgs e) {

    /// <summary>
    /// Runs while the user drags the slider. Values below 10 are raised to 10; this raises the
    /// event again with 10, which passes. Each accepted value goes to FT260 at once.
    /// </summary>
    private void SliderHelligkeit_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
      if (D.ShowHelp(sender, e)) return;
      if (Started) {
        if(SliderHelligkeit.Value < 10) SliderHelligkeit.Value = 10;
        FT260.SetBrightness((byte)SliderHelligkeit.Value);
      } // if (Started) {
    } // private void SliderHelligkeit_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
    } // private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {

    // *************************************************************************
    //
    // *************************************************************************
    private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
    } // private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {

    // *************************************************************************
    //
    // *************************************************************************
    private void ComboBoxTime_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
      // Touching a time box marks the time as user-edited, so SetTime stops refreshing it.
      if (D.ShowHelp(sender, e)) return;
      TimeChanged = true;
    } // private void ComboBoxTime_PreviewMouseDown(object sender, MouseButtonEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    public void SetzeSystemzeit() {
      // Every field of the struct is assigned before it is passed by ref.
      D.str_Zeit zeit;
      // Year, month and day come from the picker; hours, minutes and seconds come from the combo
      // box indices, which equal their values. A cleared picker gives today's date, as on opening.
      if(DatePicker.SelectedDate == null) DatePicker.SelectedDate = DateTime.Now.Date;
      zeit.Jahr = (short)DatePicker.SelectedDate.Value.Year;
      zeit.Monat = (short)DatePicker.SelectedDate.Value.Month;
      // DayOfWeek counts Sunday as 0 and Saturday as 6.
      zeit.TagInDerWoche = (short)DatePicker.SelectedDate.Value.DayOfWeek;
      zeit.Tag = (short)DatePicker.SelectedDate.Value.Day;
      zeit.Stunde = (short)ComboBoxStunden.SelectedIndex;
      zeit.Minute = (short)ComboBoxMinuten.SelectedIndex;
      zeit.Sekunde = (short)ComboBoxSekunden.SelectedIndex;
      zeit.Millisekunde = 0;
      D.SetLocalTime(ref zeit);
    } // public void SetzeSystemzeit() {


    // *************************************************************************
    //
    // *************************************************************************
    private void ButtonHelligkeitAuto_Click(object sender, RoutedEventArgs e) {
      // The auto flag is toggled in D directly rather than in a working copy; CloseCancel reverts
      // it from BrightnessAutoOld.
      if(D.ShowHelp(sender, e)) return;
      D.BrightnessAuto = !D.BrightnessAuto;
      Tools.Buttons.ShowButtonAktive(ButtonHelligkeitAuto, D.BrightnessAuto);
      SliderHelligkeit.IsEnabled = !D.BrightnessAuto;
      SetSliderHelligkeitEnabled();
      // Switching back to manual sends the slider's value at once, so the display leaves the
      // automatic level.
      if(!D.BrightnessAuto) {
        FT260.SetBrightness((byte)SliderHelligkeit.Value);
      } // if(!D.BrightnessAuto) {
    } // private void ButtonHelligkeitAuto_Click(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void SetSliderHelligkeitEnabled() {
      // In auto mode the mask alpha is 0x33 (51 of 255, about 20 percent), which fades the slider;
      // in manual mode it is fully opaque.
      BrushConverter bc = new BrushConverter();
      if(D.BrightnessAuto) SliderHelligkeit.OpacityMask = (Brush)bc.ConvertFromString("#33FFFFFF");
      else {
        SliderHelligkeit.OpacityMask = (Brush)bc.ConvertFromString("#FFFFFFFF");
      } // if(D.BrightnessAuto) ...
    } // private void SetSliderHelligkeitEnabled() {
			

    // *************************************************************************
    //
    // *************************************************************************
    private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
      // Only forwards the click to the help check; nothing else happens here.
      D.ShowHelp(sender, e);
    } // private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void DatePicker_MouseDown(object sender, MouseButtonEventArgs e) {
      D.ShowHelp(sender, e);
    } // private void DatePicker_MouseDown(object sender, MouseButtonEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void ButtonFactoryReset_Click(object sender, RoutedEventArgs e) {
      if(D.ShowHelp(sender, e)) return;
      // The question defaults to No; only Yes resets the device.
      MessageBoxResult mbResult = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents,
                                                                LblMsgWerkseinstellungen.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo,
                                                                MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);
      if(mbResult == MessageBoxResult.Yes) {
        // After the reset, the app goes to the start configuration menu.
        D.Werkseinstellungen();
        App.AppWindow.NavigateToMenü(D.tMenü.mStartConfig, false);
      } // if(mbResult==MessageBoxResult.Yes) {
    } // private void ButtonFactoryReset_Click(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
      D.ShowHelp(sender, e);
    } // private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e) {

    // *************************************************************************
    //
    // *************************************************************************
    private void TextBoxPw_KeyDown(object sender, KeyEventArgs e) {
      // The password is limited to 16 characters. At 15 a key is still let through; at 16 or more,
      // keys are marked handled unless text is selected, because typed text then replaces the
      // selection.
      string s1 = (sender as TextBox).Text;
      if((sender as TextBox).SelectedText == "") e.Handled = (s1.Length > 15);
    } // private void TextBoxPw_KeyDown(object sender, KeyEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void TextBoxPw_GotFocus(object sender, RoutedEventArgs e) {
      // Points the on-screen keyboard at whichever password box has focus, so typed keys go there.
      Tools.Edit.T.TB = sender as TextBox;
    } // private void TextBoxPw_GotFocus(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void BtnTest_Click(object sender, RoutedEventArgs e) {
      // Opens the lock dialog modally and blocks until it closes.
      PwSperre pw = new PwSperre();
      pw.ShowDialog();
    } // private void BtnTest_Click(object sender, RoutedEventArgs e) {

    private void ComboBoxAutoOff_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    // *************************************************************************
    //
    // *************************************************************************
    private void ButtonDecSep_Click(object sender, RoutedEventArgs e) {
      // Toggles between "," and "."; any other value becomes ",". The change is applied only in
      // CloseOk.
      if(DecSep == ",") DecSep = ".";
      else DecSep = ",";      
      ButtonDecSep.Content = DecSep;
    } // private void ButtonDecSep_Click(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void DatePicker_CalendarClosed(object sender, RoutedEventArgs e) {

    } // private void DatePicker_CalendarClosed(object sender, RoutedEventArgs e) {


    // *************************************************************************
    //
    // *************************************************************************
    private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e) {
    } // private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e) {

  } // public partial class PageMenüGeräteeinstellungen : Page {
} // namespace _817_WPF {
