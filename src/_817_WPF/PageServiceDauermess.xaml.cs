/*
 * Runs a page for repeated probing in one direction. The constructor fills its buttons from values
 * held in D, and button handlers edit the count, the duration and cycled options, using a numeric
 * keypad for the numbers. The Action field holds idle, running or paused state; the start
 * handlers, ButtonPause_Click and Stop move it between these, and TimerSek_Tick reads it so that
 * only running time is counted. Each new value arrives through NeuMesswert, which logs it,
 * advances D.DauermessCnt and calls Stop once the selected count or duration is passed or
 * App.AppWindow.BattLow is above zero. Both close paths clear Abl.Dauermessen and call D.SaveIni.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace _817_WPF
{
  /// <summary>
  /// Interaction logic for PageServiceDauermess.xaml
  /// </summary>
  public partial class PageServiceDauermess : Page
  {
    /// <summary>
    /// The two pause values keep the direction of the paused run, so that ButtonPause_Click can
    /// resume upward or downward as before.
    /// </summary>
    public enum tAction { aNone, aUp, aDown, aUpPause, aDownPause, EnumCount };
    public tAction Action = tAction.aNone;
    public bool DauermessAufwärts = true;

    /// <summary>
    /// Split form of D.DauermessMinuten, kept so that editing one part can be recombined with the
    /// other; 135 minutes gives iStunden 2 and iMinuten 15.
    /// </summary>
    int iStunden, iMinuten;

    public PageServiceDauermess()
    {
      InitializeComponent();
      // The text boxes stay hidden; they are only handed to Tools.Edit.StartNumEdit as edit
      // targets by the button click handlers.
      CanvasWerkzeug.Visibility = Visibility.Hidden;
      TextBoxAnzahl.Visibility = Visibility.Hidden;
      TextBoxDauerStunden.Visibility = Visibility.Hidden;
      TextBoxDauerMinuten.Visibility = Visibility.Hidden;

      ButtonAnzahl.Content = D.DauermessAnzahl.ToString();
      iStunden = D.DauermessMinuten / 60;
      iMinuten = D.DauermessMinuten % 60;
      ButtonDauerStunden.Content = iStunden.ToString();
      ButtonDauerMinuten.Content = iMinuten.ToString();
      Tools.Buttons.SetOkButton(ButtonAnzahlSelected, D.DauermessAnzahlSelected);
      Tools.Buttons.SetOkButton(ButtonDauerSelected, D.DauermessDauerSelected);

      // Each label array is indexed by the integer value of the matching enum setting.
      ButtonGeschwAbh.Content = D.aGeschw[(int)D.DauermessGeschwAbh].Label;
      ButtonDistanzAbh.Content = D.aAbheben_mm[(int)D.DauermessAbheben_mm].Label;
      ButtonMessinterval.Content = D.aDauermessInterval[(int)D.DauermessInterval].Label;

      Tools.Buttons.SetOkButton(ButtonMesswerteLog, D.DauermessDoLogMesswerte);
      Tools.Buttons.SetOkButton(ButtonBattLog, D.DauermessDoLogBatt);
      Tools.Buttons.SetOkButton(ButtonTempLog, D.DauermessDoLogTemp);
    }
    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
      Tools.Translate.TranslateChildControls(this, 0);
    }
    /// <summary>
    /// While the keypad is open, Cancel only closes it and runs its cancel delegate, returning
    /// false; otherwise any run is stopped and true is returned.
    /// </summary>
    public bool HandleCancel()
    {
      if (Tools.Edit.NumTastActive)
      {
        Tools.Edit.HideNumTast();
        Tools.Edit.NT.HandleAndClearCancelDelegate();
        return false;
      }
      else
      {
        Stop();
        return true;
      }
    }
    /// <summary>
    /// Same split as HandleCancel, but the keypad's enter delegate runs, so the typed value is
    /// taken over.
    /// </summary>
    public bool HandleOk()
    {
      if (Tools.Edit.NumTastActive)
      {
        Tools.Edit.HideNumTast();
        Tools.Edit.NT.HandleAndClearEnterDelegate();
        return false;
      }
      else
      {
        Stop();
        return true;
      }
    }
    /// <summary>
    /// Cancel and OK close the page the same way.
    /// </summary>
    public void CloseCancel()
    {
      Abl.Dauermessen = false;
      D.SaveIni();
    }
    public void CloseOk()
    {
      Abl.Dauermessen = false;
      D.SaveIni();
    }

    public void NewZVal()
    {
      LblInVal.Content = DM.RohPosToUnitString(true, Abl.AktPos, false, D.NullpunktTyp());

    }

    public void TimerSek_Tick()
    {
      // Paused and idle states are skipped, so pauses do not count towards the duration limit
      // checked in NeuMesswert.
      if (Action == tAction.aDown || Action == tAction.aUp)
      {
        D.DauermessSekCnt++;
        // Example: 3725 seconds shows as 01:02:05; past 99 hours the hour part simply grows
        // longer.
        LblDauer.Content = (D.DauermessSekCnt / 60 / 60).ToString("00")
                         + ":" + (D.DauermessSekCnt / 60 % 60).ToString("00")
                         + ":" + (D.DauermessSekCnt % 60).ToString("00");
      }
    }
    /// <summary>
    /// Called with each new probe position. It blocks, pumping events through D.DoEvents, before
    /// logging and checking the stop conditions.
    /// </summary>
    public void NeuMesswert(int AntastPos)
    {
      do
      {
        D.DoEvents();
      } while (Abl.AbhebenReady() == false); // warten bis Abhebevorgang dieser Dauermessung beendet ist (kann bis zu 2 sek dauern)

      // The first call after a fresh start only sets the counter to 1 and is not logged.
      if (D.DauermessCnt > 0)
        D.LogDauermess(AntastPos);

      D.DauermessCnt++;
      bool StopExec = false;

      if (D.DauermessAnzahlSelected)
      {
        // Because the first value is not logged, with D.DauermessAnzahl 5 the stop comes on the
        // sixth call, after five logged values, when the counter becomes 6.
        if (D.DauermessCnt > D.DauermessAnzahl)
        {
          StopExec = true;
        }
      }
      if (D.DauermessDauerSelected)
      {
        // Floating division compares fractional minutes; with a limit of 10 minutes, 600 seconds
        // gives exactly 10.0 and continues, so the stop comes on the first value after 601
        // seconds.
        if (D.DauermessSekCnt / 60.0 > D.DauermessMinuten)
        {
          StopExec = true;
        }
      }
      // A low battery stops the run whichever limits are selected.
      if (App.AppWindow.BattLow > 0)
      {
        StopExec = true;
      }
      if (StopExec)
      {
        Stop();
      }
      else
      {
        // The count label is only refreshed while the run goes on.
        LblAnzahl.Content = D.DauermessCnt.ToString();
      }

    }
    private void Page_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
    }

    private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (D.ShowHelp(sender, e))
      {
        return;
      }
    }

    private void ButtonAnzahlSelected_Click(object sender, RoutedEventArgs e)
    {
      Tools.Buttons.ToggleOkButton(ButtonAnzahlSelected, ref D.DauermessAnzahlSelected);
    }

    private void ButtonDauerSelected_Click(object sender, RoutedEventArgs e)
    {
      Tools.Buttons.ToggleOkButton(ButtonDauerSelected, ref D.DauermessDauerSelected);
    }

    private void ButtonMesswerteLog_Click(object sender, RoutedEventArgs e)
    {
      Tools.Buttons.ToggleOkButton(ButtonMesswerteLog, ref D.DauermessDoLogMesswerte);
    }

    private void ButtonBattLog_Click(object sender, RoutedEventArgs e)
    {
      Tools.Buttons.ToggleOkButton(ButtonBattLog, ref D.DauermessDoLogBatt);
    }

    private void ButtonTempLog_Click(object sender, RoutedEventArgs e)
    { 
       Tools.Buttons.ToggleOkButton(ButtonTempLog, ref D.DauermessDoLogTemp);
    }


    private void TextBoxAnzahl_KeyDown(object sender, KeyEventArgs e)
    {
      // Once six characters are present, further keys are swallowed unless text is selected, since
      // typing then replaces the selection.
      if ((sender as TextBox).SelectedText == "")
      {
        string s = (sender as TextBox).Text;
        if (s.Length >= 6)
          e.Handled = true;
      }
      // Comma and period are blocked, so only whole numbers can be typed.
      if (e.Key == Key.OemComma || e.Key == Key.OemPeriod)
        e.Handled = true;
    }

    private void TextBoxAnzahl_KeyUp(object sender, KeyEventArgs e)
    {
      string s = (sender as TextBox).Text;
      // OK is enabled only while the box holds at least one character.
      App.AppWindow.ButtonOk.IsEnabled = s.Length > 0;
    }
    private void TextBoxDauer_KeyDown(object sender, KeyEventArgs e)
    {
      if ((sender as TextBox).SelectedText == "")
      {
        string s = (sender as TextBox).Text;
        // Hours and minutes allow two characters each.
        if (s.Length >= 2)
          e.Handled = true;
      }
      if (e.Key == Key.OemComma || e.Key == Key.OemPeriod)
        e.Handled = true;
    }

    private void TextBoxDauer_KeyUp(object sender, KeyEventArgs e)
    {
      string s = (sender as TextBox).Text;
      App.AppWindow.ButtonOk.IsEnabled=  s.Length > 0;
    }


    private void TextBoxDauer_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
    }

    private void ButtonGeschwAbh_Click(object sender, RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
      {
        return;
      }
      // Steps to the next setting on each click; an index of 7 or more wraps back to a5.
      D.DauermessGeschwAbh = (D.tGeschw)((int)D.DauermessGeschwAbh + 1);
      if (((int)D.DauermessGeschwAbh >= 7))
        D.DauermessGeschwAbh = D.tGeschw.a5; 

      ButtonGeschwAbh.Content = D.aGeschw[(int)D.DauermessGeschwAbh].Label;
    }

    private void ButtonDistanzAbh_Click(object sender, RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
      {
        return;
      }
      D.DauermessAbheben_mm = (D.tAbheben_mm)((int)D.DauermessAbheben_mm + 1);
      // Same stepping as the speed button, wrapping to a1mm once the index reaches 10.
      if (((int)D.DauermessAbheben_mm >= 10))
        D.DauermessAbheben_mm = D.tAbheben_mm.a1mm;
      ButtonDistanzAbh.Content = D.aAbheben_mm[(int)D.DauermessAbheben_mm].Label;
    }
    private void ButtonMessinterval_Click(object sender, RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
      {
        return;
      }
      D.DauermessInterval = (D.tDauermessInterval)((int)D.DauermessInterval + 1);
      // Wraps back to di1s once the index reaches 7.
      if (((int)D.DauermessInterval >= 7))
        D.DauermessInterval = D.tDauermessInterval.di1s;
      ButtonMessinterval.Content = D.aDauermessInterval[(int)D.DauermessInterval].Label;
    }
    private void ButtonAnzahl_Click(object sender, RoutedEventArgs e)
    {
      // All three number buttons share EnterDelegate and CancelDelegate, which tell them apart
      // through Tools.Edit.TastCallButton.
      Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 280, false,
                       ButtonAnzahl, TextBoxAnzahl, EnterDelegate, CancelDelegate);
    }
    private void ButtonDauerStunden_Click(object sender, RoutedEventArgs e)
    {
      Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 380, false,
                       ButtonDauerStunden, TextBoxDauerStunden, EnterDelegate, CancelDelegate);
    }


    private void ButtonDauerMinuten_Click(object sender, RoutedEventArgs e)
    {
      Tools.Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 300, 380, false,
                       ButtonDauerMinuten, TextBoxDauerMinuten, EnterDelegate, CancelDelegate);
    }

    public bool CancelDelegate()
    {
      Tools.Edit.EndNumEdit();
      return true;  // hiermit kann die Aktion beendet werden
    }

    public bool EnterDelegate()
    {
      if (Tools.Edit.TastCallButton == ButtonAnzahl)
      {
        // A result of Int32.MaxValue from D.StrToInt32 is turned into 0.
        int i = D.StrToInt32(Tools.Edit.NT.TB.Text);
        if (i == Int32.MaxValue) i = 0;
        // Capped at 65535 because the count is stored as UInt16.
        if (i > UInt16.MaxValue) i = UInt16.MaxValue;
        Tools.Edit.TastCallButton.Content = i.ToString();
        D.DauermessAnzahl = (UInt16)i;
      }
      else if (Tools.Edit.TastCallButton == ButtonDauerStunden)
      {
        iStunden = D.StrToInt32(TextBoxDauerStunden.Text);
        if (iStunden == Int32.MaxValue) iStunden = 0;
        Tools.Edit.TastCallButton.Content = iStunden.ToString("");
        // Hours are not capped; the total is rebuilt from the new hours and the kept minutes, so 3
        // hours with 15 minutes gives 195.
        D.DauermessMinuten = (iStunden * 60) + iMinuten;
      }
      else    // =ButtonDauerMinuten
      {
        iMinuten = D.StrToInt32(TextBoxDauerMinuten.Text);
        if (iMinuten == Int32.MaxValue) iMinuten = 0;
        // Minutes are capped at 59, so typing 75 with 3 hours stored gives 3 * 60 + 59 = 239.
        if (iMinuten > 59) iMinuten = 59;
        Tools.Edit.TastCallButton.Content = iMinuten.ToString("");
        D.DauermessMinuten = (iStunden * 60) + iMinuten;
      }

      // The keypad is closed after any of the three branches.
      Tools.Edit.EndNumEdit();
      return true;  // hiermit kann die Aktion beendet werden
    }

    /// <summary>
    /// Does nothing when idle; otherwise queues a motor stop and resets the buttons and the state
    /// to idle, without touching Abl.
    /// </summary>
    private void Abbruch()
    {
      if (Action == tAction.aNone) return;
      DM.AddNextAction(DM.tAction.aStopMotor);
      Action = tAction.aNone;
      Tools.Buttons.ShowLastButtonInAktive();
      Tools.Buttons.ShowButtonAktive(ButtonPause, false , false);
    }
    #region Action
    private void ButtonAntastungUnten_Click(object sender, RoutedEventArgs e)
    {
      if (D.ShowHelp(ButtonAntastungUnten, null))
      {
        return;
      }

      if (Abl.Ready() == false) return;

      // Starts only from idle or resumes from a downward pause; a running or upward-paused run
      // ignores the click.
      if (Action != tAction.aNone && Action != tAction.aDownPause)
        return;

      // The settings area stays disabled until Stop enables it again, so the limits cannot change
      // during a run.
      CanvasEingabe.IsEnabled = false;
      // A fresh start clears the counters and labels, while resuming from a pause keeps them.
      if (Action != tAction.aDownPause)
      {
        D.DauermessCnt = 0;
        D.DauermessSekCnt = 0;
        LblAnzahl.Content = D.DauermessCnt.ToString();
        LblDauer.Content = "00:00:00";
      }
      Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);

      Abl.Dauermessen = true;
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUnten;
      Tools.Buttons.ShowButtonAktive(ButtonAntastungUnten, true, true);
      Action = tAction.aDown;
    }

    private void ButtonAntastungOben_Click(object sender, RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, null))
      {
        return;
      }
      if (Abl.Ready() == false) return;

      // Same guard as the downward button, but only an upward pause can be resumed here.
      if (Action != tAction.aNone && Action != tAction.aUpPause)
        return;

      CanvasEingabe.IsEnabled = false;
      if (Action != tAction.aUpPause)
      {
        D.DauermessCnt = 0;
        D.DauermessSekCnt = 0;
        LblAnzahl.Content = D.DauermessCnt.ToString();
        LblDauer.Content = "00:00:00";
      }
      Tools.Buttons.ShowButtonAktive(ButtonPause,false, false);

      Abl.Dauermessen = true;
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenOben;
      Tools.Buttons.ShowButtonAktive(ButtonAntastungOben, true, true);
      Action = tAction.aUp;
    }
    #endregion
    private void ButtonPause_Click(object sender, RoutedEventArgs e)
    {
      if (Action == tAction.aNone)
        return;

      // The first press pauses: the state keeps the direction, Abl.Dauermessen is cleared, an
      // unfinished Abl operation is aborted and a motor stop is queued.
      if (Action == tAction.aUp || Action == tAction.aDown)
      {
        Tools.Buttons.ShowButtonAktive(ButtonPause, true, false);
        if (Action == tAction.aUp) Action = tAction.aUpPause;
        if (Action == tAction.aDown) Action = tAction.aDownPause;

        Abl.Dauermessen = false;
        if(Abl.Ready()==false)
        {
          Abl.Abort();
        }
        DM.AddNextAction(DM.tAction.aStopMotor);
      }
      else if (Action == tAction.aUpPause || Action == tAction.aDownPause)
      {
        // The second press resumes in the stored direction by setting the next probe task again; a
        // motor stop is queued here as well.
        Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);
        Abl.Dauermessen = true;
        if (Action == tAction.aUpPause)
        {
          Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenOben;
          Action = tAction.aUp;
        }
        if (Action == tAction.aDownPause)
        {
          Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUnten;
          Action = tAction.aDown;
        }
        DM.AddNextAction(DM.tAction.aStopMotor);
      }
    }


    private void ButtonStop_Click(object sender, RoutedEventArgs e)
    {
      Stop();
    }

    /// <summary>
    /// Used by the Stop button and by HandleOk, HandleCancel and NeuMesswert. It enables the
    /// settings again, aborts an unfinished Abl operation and returns the state to idle.
    /// </summary>
    private void Stop()
    {
      CanvasEingabe.IsEnabled = true;

      Abl.Dauermessen = false;
      if (Abl.Ready() == false)
      {
        Abl.Abort();
      }
      Tools.Buttons.ShowLastButtonInAktive();
      Action = tAction.aNone;
      Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);
    }

    private void CanvasLowerMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
    {

    }

  }
}
