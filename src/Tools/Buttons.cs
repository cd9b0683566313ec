using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows;


namespace Tools
{
  /// <summary>
  /// Static helper shared by all windows. Button state lives in Button.Uid: "1" means active, and
  /// any other value, including "0" and "", means inactive.
  /// </summary>
  class Buttons
  {
   // Performs an operation on a specified window.
      [DllImport("user32", EntryPoint = "PostMessage")]
      public static extern bool PostMessage(IntPtr hwnd, int msg, int wparam, int lparam);


      /// <summary>
      /// Stays zero until the main window stores its handle here, so ticks posted before that carry
      /// no window handle.
      /// </summary>
      public static IntPtr AppWindowHandle = IntPtr.Zero;     // Window Handle um im Appmain Window eine Tick-Message auszuloesen


      public static Button ActiveButton = null;                     // zuletzt aktiver button 
      public static Button BlinkButton = null;                      // Button, der blinken soll
      public static bool IsTextBlinkButton = false;                 // d.h. nur die Hintergrundfarbe wird umgeschaltet

      /// <summary>
      /// Counts ticks while the blink button is shown active. At 350 ms per tick it stays on for
      /// about 700 ms and off for about 350 ms.
      /// </summary>
      public static int BlinkTick = 0;                              // 2 tick eien an, dann einer aus

      private static DispatcherTimer TimerBlinkButton = new DispatcherTimer(); // Timer zum blinken des aktuell selektierten Buttons


      private static Image ImageOk=null;
      private static Image ImageAbbruch = null;
      private static Image ImageLeer = null;


      public static string ColButtonInActive = "#FFE8E8E8";
      public static string ColButtonActive = "#FFC4E5F6";
      // in MM werden quasi alle Buttons für diesen an den Formular registriert, disabled und hinterher reenabled

      public static List<Button> LstDisabledButtons = new List<Button>();

      public static void Init(Image imageOk, Image imageAbbruch, Image imageLeer)
        {
           ImageOk = imageOk;
           ImageAbbruch = imageAbbruch;
           ImageLeer=imageLeer;
            // Init must run once before any Ok, CBx or Radio call, since those read the stored
            // images. A second call would attach the tick handler twice.
            TimerBlinkButton.Tick += new EventHandler(TimerBlinkButton_Tick);               // Eventhandler für Timer
            TimerBlinkButton.Interval = new TimeSpan(0, 0, 0, 0, 350);
             // The timer runs even with no blink button set, because every tick also posts the
             // message to the main window.
             StartTimerBlinkButton();
        }


      // Timer zum blinken der Buttons starten und stoppen
      public static void StartTimerBlinkButton()
      {
          TimerBlinkButton.Start();
      }

      public static void StopTimerBlinkButton()
      {
          TimerBlinkButton.Stop();
      }



      // blinken
      private static void TimerBlinkButton_Tick(object sender, EventArgs e)
      {
 // hier wird die Applikation gezwungen, stets zu arbeiten. Hier wird sonstige Abarbeitungen losgetreten:
PostMessage(AppWindowHandle, Cfg.WM_BlinkTick, 0, 0);

          if (BlinkButton != null)
          {
              BlinkTick++;

              if (IsButtonActive(BlinkButton))
              {
                  // The active state is held for two ticks. The inactive state below is switched
                  // back on at the next tick.
                  if (BlinkTick >= 2)
                  {
                      if (IsTextBlinkButton)
                          ShowTextButtonAktive(BlinkButton, false, false);
                      else
                          ShowButtonAktive(BlinkButton, false, false);

                      BlinkTick = 0;
                  }
              }
              else
              {
                  if (IsTextBlinkButton)
                      ShowTextButtonAktive(BlinkButton, true, false);
                  else
                      ShowButtonAktive(BlinkButton, true, false);

                  // Restarting the count here makes the two-tick on-phase begin at the moment of
                  // switching on.
                  BlinkTick = 0;
              }
          }
      }

      public static void SetBlinkButton(Button B)
      {
          BlinkButton = B;
          IsTextBlinkButton = false;
      }
      public static void SetTextBlinkButton(Button B)
      {
          BlinkButton = B;
          IsTextBlinkButton = true;

      }


      public static void ResetBlinkButton()
      {
          if (BlinkButton != null)
          {
              // The colour is always reset through ShowButtonAktive, even for a button set with
              // SetTextBlinkButton.
              ShowButtonAktive(BlinkButton, false, false);
              BlinkButton = null;
          }
      }

      // Liefert True, wenn der Button als aktiv markiert ist (Uid == "1")
      public static bool IsButtonActive(Button B)
    {
        // Compares with "1" exactly, so a Uid of " 1" or "01" counts as inactive.
        return B.Uid == "1";
    }


      // Active: True/False   ; RememberForDeactivate: True/False
      public static void ShowButtonAktive(Button B, bool Activ, bool RememberForDeaktivate = false)
    {
          BrushConverter bc = new BrushConverter();
        Brush BInActive=(Brush)bc.ConvertFromString(ColButtonInActive);
        Brush BActive = (Brush)bc.ConvertFromString(ColButtonActive);



        // Set only when the Uid actually changed. A repeated request for the current state leaves
        // the colours untouched.
        bool changed = false;

        if (B == null)
        {
            ActiveButton = null;
        }
        else
        {
            // Is ist AKTIVIERT, soll aber DEAKTIVIERT werden
            if (IsButtonActive(B) && !Activ)
            {
                changed = true;
                B.Uid = "";
                if (RememberForDeaktivate)
                    ActiveButton = null;
            }
            // Is ist DEAKTIVIERT, soll aber AKTIVIERT werden
            else if (!IsButtonActive(B) & Activ)
            {
                changed = true;
                B.Uid = "1";
                if (RememberForDeaktivate)
                    ActiveButton = B;
            }

            // umschalten der Color erforderlich
            if (changed)
            {
                // Only a SolidColorBrush gets the fixed colours. Any other brush has its
                // background and foreground swapped, so each real state change swaps them once
                // more.
                if (B.Background is SolidColorBrush)
                {
                    // The Uid has already been flipped above, so these tests match the requested
                    // state and simply repeat the assignment.
                    if (!IsButtonActive(B) && !Activ)
                    {
                        B.Background = BInActive;
                        B.Uid = "";
                        if (RememberForDeaktivate)
                            ActiveButton = null;
                    }
                    else if (IsButtonActive(B) & Activ)
                    {
                        B.Background = BActive;
                        B.Uid = "1";
                        if (RememberForDeaktivate)
                            ActiveButton = B;
                    }
                }
                else
                {
                    Brush btmp = B.Background;
                    B.Background = B.Foreground;
                    B.Foreground = btmp;
                }
            }

        }
    }


      // Die Hintergrundfarbe des Buttons wird umgeschaltet
      // Active: True/False   ; RememberForDeactivate: True/False
      public static void ShowTextButtonAktive(Button B, bool Activ, bool RememberForDeaktivate)
      {
          BrushConverter bc = new BrushConverter();
          // These literals equal the default ColButtonInActive and ColButtonActive but do not
          // follow later changes to those fields.
          Brush BInActive = (Brush)bc.ConvertFromString("#FFE8E8E8");
          Brush BActive = (Brush)bc.ConvertFromString("#FFC4E5F6");


          if (B == null)
          {
              ActiveButton = null;
          }
          else
          {
              // Is ist AKTIVIERT, soll aber DEAKTIVIERT werden
              if (IsButtonActive(B) && !Activ)
              {
                  B.Background = BInActive;
                  B.Uid = "";
                  if (RememberForDeaktivate)
                      ActiveButton = null;
              }
              // Is ist DEAKTIVIERT, soll aber AKTIVIERT werden
              else if (!IsButtonActive(B) & Activ)
              {
                  B.Background = BActive;
                  B.Uid = "1";
                  if (RememberForDeaktivate)
                      ActiveButton = B;
              }
          }
      }

 
      // letzter aktiver Button wird wieder auf inactive geschaltet
      public static void ShowLastButtonInAktive()
    {
        if (ActiveButton != null)
            ShowButtonAktive(ActiveButton,false,true);
    }

      
      // Buttons mit dem Image unterlegen  (Ok Abbruch)
      public static void SetOkButton(Button B, bool State)
      {
          if (State)
              B.Background = ImageOk.OpacityMask;
          else
              B.Background = ImageAbbruch.OpacityMask;

      }

      // Buttons mit dem Image unterlegen  (Ok Leer)
      public static void SetCBxButton(Button B, bool State)
      {
          if (State)
              B.Background = ImageOk.OpacityMask;
          else
              B.Background = ImageLeer.OpacityMask;

      }



      public static void SetRadioButton(Button B, bool State)
      {
          BrushConverter bc = new BrushConverter();


          if (State)
              B.Background = ImageOk.OpacityMask;
          else
              B.Background = (Brush)bc.ConvertFromString(ColButtonInActive);
      }




      // Der Uid wird als Zahl geliefert, 0 wenn er keine Zahl ist
      public static int GetButtonUid(Button B)
      {
          int result = 0;
          try
          {
              // Returns 0 for a null Uid. An empty or non-numeric Uid throws here, and the catch
              // turns that into 0.
              result = Convert.ToInt32(B.Uid);
              return result;
          }
          catch
          {
              return 0;
          }
      }



      // den .content und  .Uid mit dem Wert belegen
      public static void SetButtonWithUid(Button B, int Val, string Content)
      {
          B.Content = Content;
          B.Uid = Val.ToString();
      }



      // Der Uid wird auf 0 /1 gesetzt und entsprechend die Farbe aus zugehöriger picture geholt
      public static void SetOkButtonWithUid(Button B, bool State)
      {
          if (State)
              B.Uid = "1";
          else
              B.Uid = "0";

          Buttons.SetOkButton(B, State);
      }


    // Der Uid liefert False/True  --  0/1
      public static bool GetOkButtonUid(Button B)
      {
          if ((B.Uid == "1"))
              return true;
          else
              return false;
      }

      // liefert den nächsten Wert des Uid, nach Count-1 wieder 0
      public static int GetNextButtonValueUid(Button B, int Count)
      {
          // Only computes the next value and does not write it back. For example, Uid "2" with
          // Count 3 gives 0. Any Count of 1 or less always gives 0.
          int nUid = GetButtonUid(B);
          nUid++;
          if (nUid >= Count)
              nUid = 0;

          return nUid;
      }


      public static void ToggleOkButton(Button B, ref bool State)
    {
        State = !State;
        SetOkButton(B, State);
    }

      public static void ToggleCBxButton(Button B, ref bool State)
      {
          State = !State;
          SetCBxButton(B, State);
      }




      // Der Uid eines ok/cancel buttons wird auf die NEGATION gesetzt 
      public static void ToggleOkButtonUid(Button B)
    {
        int nBtnVal=GetButtonUid(B);

       // Any Uid other than 1, including a non-numeric one, becomes 1.
       if (nBtnVal==1)
            nBtnVal=0;
        else
            nBtnVal=1;

        SetOkButtonWithUid(B, nBtnVal == 1);
    }


      // Der Uid eines buttons wird auf 0 /1 gesetzt
      public static void SetBoolButtonUid(Button B, bool State)
      {
          if (State)
              B.Uid = "1";
          else
              B.Uid = "0";
      }

      // Der Uid eines ok/cancel buttons wird auf die NEGATION gesetzt 
      public static bool ToggleBoolButtonUid(Button B)
      {
          // The same negation as ToggleOkButtonUid, but without changing the background. It
          // returns the new state.
          int nBtnVal = GetButtonUid(B);

          if (nBtnVal == 1)
              nBtnVal = 0;
          else
              nBtnVal = 1;

          if (nBtnVal == 1)
              B.Uid = "1";
          else
              B.Uid = "0";

          return nBtnVal == 1;
      }

    





      public static bool GetOkButtonState(Button B)
      {
          // True only when the background is the very brush object of ImageOk, as set by
          // SetOkButton.
          return (B.Background == ImageOk.OpacityMask);
      
      }



      // ----------------------------
    // alle Buttons eines Fensters inaktive machen während des Modaldialogs
    public static void DisableAllButtons(Visual p_vParent, int p_nLevel) 
    {
  
        // Only the top-level call clears the list. Calling this again at level 0 before
        // EnableAllDisabledButtons drops the record of buttons disabled earlier, and those stay
        // disabled.
        if (p_nLevel == 0) 
        {
            LstDisabledButtons.Clear();
        }

        int count = VisualTreeHelper.GetChildrenCount(p_vParent);
        for (int i = 0; i <= count - 1; i++) 
        {
            Visual vChild =(Visual)VisualTreeHelper.GetChild(p_vParent, i);

            if (vChild is Button) 
            {
                // Buttons that were already disabled are not recorded, so re-enabling restores
                // exactly the state from before the dialog.
                if ((vChild as Button).IsEnabled) 
                {
                    (vChild as Button).IsEnabled = false;
                    LstDisabledButtons.Add(vChild as Button);
                }
            }

            // The search also descends into a button's own children, so nested buttons are caught
            // too.
            if (VisualTreeHelper.GetChildrenCount(vChild) > 0) 
            {
                DisableAllButtons(vChild, p_nLevel + 1);
            }
        }
    }

    // die Inactv gemachten Buttons wider activieren
    public      static void EnableAllDisabledButtons()
    {
        for (int i = 0; i <= (LstDisabledButtons.Count - 1); i++)
        {                  
                LstDisabledButtons[i].IsEnabled=true;
        }
        
        // The list is emptied so that a second call does not touch buttons again.
        LstDisabledButtons.Clear();
    }


    // ermittelt im Apcscreen die Position des Controls
    public static void GetButtonAbsolutePos(object sender, out double x, out double y)
    {
        // The sender must be a Button that is shown on screen. PointToScreen throws when the
        // visual has no presentation source.
        Point p = (sender as Button).PointToScreen(new Point(0, 0));
        x =  p.X;
        y = p.Y;
    }
}

}
