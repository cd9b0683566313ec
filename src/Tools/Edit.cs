/*
 * Drives two on-screen keyboards, a numeric NumTastatur and a full Tastatur, each held in one
 * static field with a flag telling whether it is open. StartNumEdit and StartEdit copy a button
 * caption into a TextBox, show the keyboard there and register Enter and Cancel delegates. Return
 * or Escape in that TextBox then call the delegate and close the keyboard when it returns true. A
 * new edit is refused while either keyboard is open. PositionEditKeyDownHandled limits digits
 * before and after the decimal separator, and GetTextBoxMinusVkNkFromUID reads those limits from a
 * TextBox Uid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Tools
{
    class Edit
    {
        //Num
        public static NumTastatur NT;
        /// <summary>
        /// Active is cleared by HideNumTast when the window closes; Created is set on first show
        /// and is not cleared in this class.
        /// </summary>
        public static bool NumTastActive = false;
        public static bool NumTastCreated = false;

        //Full
        public static Tastatur T;
        public static bool TastActive = false;
        public static bool TastCreated = false;

        //------------------------------
        public static void ShowNumTast(Window W, int x, int y, bool minus, TextBox textBox)
        {
            if (NumTastActive == false)
            {
                NT = new NumTastatur();
                NT.ShowActivated = false;
                NT.Owner = W;
                NT.Show();
                NumTastCreated = true;
                NumTastActive = true;
            }
            NT.Left = x;
            NT.Top = y;
            // Without a minus key the button is hidden and the window and border shrink by its
            // width plus 8.
            if (!minus)
            {
                NT.ButtonMinus.Visibility = Visibility.Hidden;
                NT.Width -= NT.ButtonMinus.Width + 8;
                NT.BorderMain.Width -= NT.ButtonMinus.Width + 8;
            }
            NT.TB = textBox;
            NT.TextOnStart = NT.TB.Text;
            NT.TB.Visibility = Visibility.Visible;
            NT.TB.Focus();
            // The handler is added on each call; taken off first, so it runs once per key.
            NT.TB.KeyDown -= TextBox_KeyDown;
            NT.TB.KeyDown += TextBox_KeyDown;
        }
        
        /// <summary>
        /// Return and Escape look at the full keyboard first. A null delegate there closes the edit
        /// at once, while the numeric keyboard's delegates are called directly, so they must have
        /// been set, as StartNumEdit does. The edit closes only when the delegate returns true.
        /// </summary>
        private static void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (TastActive)
                {
                    if (T.EnterDelegate != null)
                    {
                        if (T.EnterDelegate()) EndEdit();
                    }
                    else EndEdit();
                }
                else if (NumTastActive)
                {
                    if (NT.EnterDelegate()) EndNumEdit();
                }
            }
            if (e.Key == Key.Escape)
            {
                if (TastActive)
                {
                    if (T.CancelDelegate != null)
                    {
                        if (T.CancelDelegate()) EndEdit();
                    }
                    else EndEdit();
                }
                else if (NumTastActive)
                {
                    if (NT.CancelDelegate()) EndNumEdit();
                }
            }
        }
        
        public static void HideNumTast()
        {
            if (NumTastActive)
            {
                NumTastActive = false;
                NT.Close();
            }

        }

        public static void StartNumEdit(Window W, Button ButtonOk, int Tx, int Ty,  bool minus, Button Btn, TextBox TB, NumTastatur.NumTastEnterDelegate EnterDelegate, NumTastatur.NumTastCancelDelegate CancelDelegate)
        {
            // Refusing here keeps the open keyboard bound to its current TextBox and delegates.
            if (NumTastActive || TastActive) return;
            // Btn must not be null here, unlike in StartEdit.
            TB.Text = Btn.Content.ToString();
            TastCallButton = Btn;
            TB.Visibility = Visibility.Visible;
            ShowNumTast(W, Tx, Ty, minus, TB);
            NT.SetEnterDelegate(EnterDelegate);
            NT.SetCancelDelegate(CancelDelegate);
            if (ButtonOk != null) ButtonOk.IsEnabled = true;
        }
        
        /// <summary>
        /// Hides the bound TextBox before closing the window.
        /// </summary>
        public static void EndNumEdit()
        {
            NT.TB.Visibility = Visibility.Hidden;
            HideNumTast();
        }
        // ----------------------  
        public static Button TastCallButton;
        /// <summary>
        /// Same reuse pattern as ShowNumTast; Enter decides whether the keyboard's Enter button can
        /// be pressed.
        /// </summary>
        public static void ShowTastatur(Window W, int x, int y, TextBox textBox, bool Enter)
        {
            if (TastActive == false)
            {
                T = new Tastatur();
                T.ShowActivated = false;
                T.Owner = W;
                T.Show();
                TastCreated = true;
                TastActive = true;
            }
            T.TB = textBox;
            T.TextOnStart = T.TB.Text;
            T.TB.Focus();
            T.Left = x;
            T.Top = y;

            if (Enter) T.ButtonEnter.IsEnabled = true; else T.ButtonEnter.IsEnabled = false;

            // The language name is compared case-insensitively; for German the captions on the y
            // and z labels trade places, as on a German key layout.
            if (Translate.ActLanguage.ToUpper() == "DEUTSCH")
            {
                T.LblYEng.Content = "z";
                T.LblZEng.Content = "y";
            }
            T.TB.KeyDown -= TextBox_KeyDown;
            T.TB.KeyDown += TextBox_KeyDown;
        }
        
        public static void HideTastatur()
        {
            if (TastActive)
            {
                TastActive = false;
                T.Close();
            }
        }
        
        public static void StartEdit(Window W, Button ButtonOk, int Tx, int Ty, Button Btn, TextBox TB, bool Enter, Tastatur.TastEnterDelegate EnterDelegate, Tastatur.TastCancelDelegate CancelDelegate)
        {
            if (NumTastActive || TastActive) return;

            TastCallButton = Btn;
            // With a null Btn the TextBox keeps its current text.
            if (Btn!=null) TB.Text = Btn.Content.ToString();
            
            TB.Visibility = Visibility.Visible;
            ShowTastatur(W, Tx, Ty, TB,Enter);
            T.SetEnterDelegate(EnterDelegate);
            T.SetCancelDelegate(CancelDelegate);
            if (ButtonOk!=null) ButtonOk.IsEnabled = true;
        }
        
        public static void EndEdit()
        {
            T.TB.Visibility = Visibility.Hidden;
            HideTastatur();
        }

        /// <summary>
        /// Returns true to mark the key as handled, i.e. rejected. Vk is the most digits allowed
        /// before the separator and Nk after it. When the whole text is selected, every key is
        /// allowed, since it replaces everything.
        /// </summary>
        public static bool PositionEditKeyDownHandled(TextBox TB, Key key, int Vk, int Nk)
        {
            string Contents = TB.Text;
            int Pos = TB.SelectionStart;

            int DecSepPos = Contents.IndexOf(Cfg.DecSep);

            int VorzPos = Contents.IndexOf("-");
            if (VorzPos == -1) VorzPos = Contents.IndexOf("+");
            // A sign takes one place, so Vk grows by one.
            if (VorzPos>=0) Vk++;

            int Len = Contents.Length;
            if (Contents == TB.SelectedText) return false;

            // A separator key is refused when no decimals are allowed or one is already present.
            if ((key == Key.OemComma) || (key == Key.OemPeriod))
            {
                if (Nk == 0) return true;
                if (DecSepPos >= 0) return true;
            }

            // With Vk 3 and "123,4" the separator sits at 3; a caret at 0 to 3 is refused because
            // the integer part is full.
            if (DecSepPos >= Vk)
            {
                if (Pos <= Vk)
                {
                    return true;
                }
            }
            // Without a separator the integer part is capped, e.g. with Vk 3 a fourth character in
            // "123" is refused.
            if ((key != Key.OemComma) && (key != Key.OemPeriod))
                if (DecSepPos < 0)
                    if (Len >= Vk) return true;

            // With Nk 3 and "1,234", NkCount is 5 - 1 - 1 = 3, so typing after the separator is
            // refused.
            if (DecSepPos >= 0)
            {
                if (Pos > DecSepPos)
                {
                    int NkCount = Len - DecSepPos - 1;
                    if (NkCount >= Nk) return true;
                }
            }
            else // ZahlenInteger
            {
                if (Len < Vk) return false;
            }

            return false;
        }

        /// <summary>
        /// The Uid is read as "minus, Vk, Nk" split by Cfg.DecSep, with defaults true, 3 and 3.
        /// With DecSep "," the Uid "0,5,2" gives Minus false, Vk 5, Nk 2; "1,4" only sets Minus,
        /// since no second separator remains. The sender must be a TextBox and each part must parse
        /// as an int.
        /// </summary>
        public static void GetTextBoxMinusVkNkFromUID(object sender, out bool Minus, out int Vk, out int Nk)
        {
            string S;

            string UID = (sender as TextBox).Uid;
            int TrPos = UID.IndexOf(Cfg.DecSep);

            Minus = true;
            Vk = 3;
            Nk = 3;
            if (TrPos >= 0)
            {
                S = UID.Substring(0, TrPos);
                UID = UID.Remove(0, TrPos + 1);
                if (int.Parse(S) == 1) Minus = true; else Minus = false;
            }
            TrPos = UID.IndexOf(Cfg.DecSep);

            if (TrPos >= 0)
            {
                S = UID.Substring(0, TrPos);
                Vk = int.Parse(S);
                S = UID.Substring(TrPos + 1);
                Nk = int.Parse(S);
            }

        }
    }
}
