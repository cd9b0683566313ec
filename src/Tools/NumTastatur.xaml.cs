/*
 * An on-screen numeric keypad window that types into the text box in TB by sending synthetic
 * keystrokes through keybd_event. The window gives itself the WS_EX_NOACTIVATE extended style,
 * once after creating its handle and again whenever it is activated, so clicking a key does not
 * take focus from the window that owns TB. Each button handler first focuses TB and then sends one
 * key-down/key-up pair. Enter and cancel callbacks are stored with the Set methods and run by the
 * HandleAndClear methods, which also reset the matching flag.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace Tools
{
    /// <summary>
    /// Interaction logic for NumTastatur.xaml
    /// </summary>
    public partial class NumTastatur : Window
    {
        /// <summary>
        /// These are the dwFlags values for keybd_event; the constructor ORs KEYUP with EXTENDEDKEY
        /// for the right Ctrl release, while KeyPress uses KEYDOWN (zero) and KEYUP on their own.
        /// </summary>
        public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const uint KEYEVENTF_KEYDOWN = 0;
        public const uint KEYEVENTF_KEYUP = 0x0002;

        /// <summary>
        /// GetWindowLong and SetWindowLong use this index to read and write the extended style
        /// word, and WS_EX_NOACTIVATE is the bit that is ORed into it.
        /// </summary>
        public const int GWL_EXSTYLE = (-20);
        public const int WS_EX_NOACTIVATE = 0x08000000;

        /// <summary>
        /// Every click handler calls TB.Focus() before sending a key, so this must be assigned
        /// before any button is pressed.
        /// </summary>
        public System.Windows.Controls.TextBox TB;

        public delegate bool NumTastEnterDelegate();
        public NumTastEnterDelegate EnterDelegate;
        public delegate bool NumTastCancelDelegate();
        public NumTastCancelDelegate CancelDelegate;

        public string TextOnStart;

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern short VkKeyScan(char ch);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, uint uMapType);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// A callback runs only while its flag is true, and HandleAndClear resets the flag, so each
        /// Set call allows at most one invocation.
        /// </summary>
        public bool EnterDelegateDefined = false;
        public bool CancelDelegateDefined = false;

        public NumTastatur()
        {
            InitializeComponent();
            // Einmaliger Druck der rechten Strg-Taste beim Anzeigen des NumTast-Fensters soll irgendwie
            // die Shiff-Bestätigung beim ersten Tastendruck unterdrücken ...
            keybd_event((byte)System.Windows.Forms.Keys.RControlKey, 0, KEYEVENTF_EXTENDEDKEY, 0);
            keybd_event((byte)System.Windows.Forms.Keys.RControlKey, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);

            // EnsureHandle creates the Win32 window before it is shown, so the extended style is
            // in place when the window first appears.
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            wndHelper.EnsureHandle();

            // This read-modify-write keeps the existing extended styles and only adds
            // WS_EX_NOACTIVATE.
            SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, GetWindowLong(wndHelper.Handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
            Topmost = true;
        }

        private void NumTast_Loaded(object sender, RoutedEventArgs e)
        {
            // The comma key shows the configured decimal separator string, and Button_Click sends
            // the first character of that string.
            this.ButtonKomma.Content = Cfg.DecSep;
        }

        public void SetEnterDelegate(NumTastEnterDelegate Del)
        {
            this.EnterDelegate = Del;
            this.EnterDelegateDefined = true;
        }

        public void SetCancelDelegate(NumTastCancelDelegate Del)
        {
            this.CancelDelegate = Del;
            this.CancelDelegateDefined = true;
        }

        /// <summary>
        /// The flag is cleared even when no callback was pending, so a second call without a new
        /// SetEnterDelegate does nothing; the callback's bool result is discarded.
        /// </summary>
        public void HandleAndClearEnterDelegate()
        {
            if (this.EnterDelegateDefined) EnterDelegate();
            this.EnterDelegateDefined = false;
        }

        public void HandleAndClearCancelDelegate()
        {
            if (this.CancelDelegateDefined) CancelDelegate();
            this.CancelDelegateDefined = false;
        }

        /// <summary>
        /// The handle already exists from the constructor, so this only re-applies the no-activate
        /// bit.
        /// </summary>
        private void NumTast_Activated(object sender, EventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);

            SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, GetWindowLong(wndHelper.Handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        /// <summary>
        /// VkKeyScan returns the virtual-key code in its low byte, and the (byte) casts below keep
        /// only that byte, so no shift state is pressed along with the key.
        /// </summary>
        public void KeyPress(char Key)
        {
            short vKey;
            uint scanCode;
            vKey = VkKeyScan(Key);

            //virtuellen keycode  in scancode umwandeln
            scanCode = MapVirtualKey((uint)(vKey & 0xff), 0);

            // Down is sent before up, so one keystroke reaches the control that has keyboard
            // focus, which the caller has just made TB.
            keybd_event((byte)vKey, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)vKey, 0, KEYEVENTF_KEYUP, 0);
        }

        private void ButtonNumBS_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            // 0x08 is the backspace character, and VkKeyScan maps it to the Backspace key.
            KeyPress((char)0x08);
        }

        /// <summary>
        /// This is one shared handler for all keypad buttons: sender is compared with each button
        /// in turn, so a matching button sends exactly one key, and any other sender only focuses
        /// TB.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            if (sender == ButtonNum0) KeyPress('0');
            if (sender == ButtonNum1) KeyPress('1');
            if (sender == ButtonNum2) KeyPress('2');
            if (sender == ButtonNum3) KeyPress('3');
            if (sender == ButtonNum4) KeyPress('4');
            if (sender == ButtonNum5) KeyPress('5');
            if (sender == ButtonNum6) KeyPress('6');
            if (sender == ButtonNum7) KeyPress('7');
            if (sender == ButtonNum8) KeyPress('8');
            if (sender == ButtonNum9) KeyPress('9');
            if (sender == ButtonBS) KeyPress((char)0x08);
            if (sender == ButtonKomma) KeyPress(Cfg.DecSep[0]);
            if (sender == ButtonMinus) KeyPress('-');
        }

        private void ButtonNum0_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            KeyPress('0');
        }
    }
}
