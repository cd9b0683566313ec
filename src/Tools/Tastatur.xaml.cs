/*
 * Shows a topmost on-screen keyboard that types into the bound TextBox by sending key events
 * through user32 keybd_event. WS_EX_NOACTIVATE is added to the window style on construction and on
 * each activation, so clicks do not take focus. Each key handler first focuses TB so the events
 * reach it. Plain buttons send their caption; buttons holding a Grid of Labels pick labels by Uid
 * against the Fn and Shift/CapsLock state. Shift and CapsLock switch the case of letter captions,
 * Shift lasts for one key, and the caller's Enter and Cancel delegates are stored with flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace Tools
{
    public partial class Tastatur : Window
    {
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Index of the extended window style, and the style bit that stops the window from
        /// becoming active when clicked.
        /// </summary>
        public const int GWL_EXSTYLE = (-20);
        public const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern short VkKeyScan(char ch);
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, uint uMapType);

        public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const uint KEYEVENTF_KEYDOWN = 0x0000;
        public const uint KEYEVENTF_KEYUP = 0x0002;
        /// <summary>
        /// Virtual-key codes of Shift, Control, Alt and Return.
        /// </summary>
        private const byte vkShift = 0x10;
        private const byte vkControl = 0x11;
        private const byte vkMenu = 0x12;
        private const byte vkReturn = 0x0D;

        public TextBox TB;
        public delegate bool TastEnterDelegate();
        public delegate bool TastCancelDelegate();
        public TastEnterDelegate EnterDelegate = null;
        public TastCancelDelegate CancelDelegate = null;
        public string TextOnStart;

        /// <summary>
        /// Set by the setters and cleared by the Handle/Clear methods; Edit's key handler calls the
        /// delegates directly rather than checking these flags.
        /// </summary>
        public bool EnterDelegateDefined = false;
        public bool CancelDelegateDefined = false;


        /// <summary>
        /// When true, Grid buttons send labels whose Uid is "Fn", otherwise those marked "!Fn".
        /// </summary>
        public bool Fn = false;

        public Tastatur()
        {
            InitializeComponent();

            // Um beim ersten Start den Focus korrekt zu setzen
            keybd_event((byte)System.Windows.Forms.Keys.RControlKey, 0, KEYEVENTF_EXTENDEDKEY, 0);
            keybd_event((byte)System.Windows.Forms.Keys.RControlKey, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);

            var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this);
            // The native handle must exist before Show so the style can be changed; OR-ing keeps
            // the styles already present.
            windowInteropHelper.EnsureHandle();
            SetWindowLong(windowInteropHelper.Handle, GWL_EXSTYLE,
                          GetWindowLong(windowInteropHelper.Handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
            Topmost = true;
        }

        public void SetEnterDelegate(TastEnterDelegate Del)
        {
            this.EnterDelegate = Del;
            EnterDelegateDefined = true;
        }

        public void SetCancelDelegate(TastCancelDelegate Del)
        {
            this.CancelDelegate = Del;
            CancelDelegateDefined = true;
        }

        /// <summary>
        /// The delegate's result is ignored; after clearing, further calls do nothing until a new
        /// delegate is set.
        /// </summary>
        public void HandleAndClearEnterDelegate()
        {
            if (EnterDelegateDefined) this.EnterDelegate();
            EnterDelegateDefined = false;
        }

        /// <summary>
        /// Returns false when no delegate is set.
        /// </summary>
        public bool HandleEnterDelegate()
        {
            if (EnterDelegateDefined) return this.EnterDelegate();
            return (false);
        }

        public void ClearEnterDelegate()
        {
            EnterDelegateDefined = false;
        }

        public void HandleAndClearCancelDelegate()
        {
            if (CancelDelegateDefined) this.CancelDelegate();
            CancelDelegateDefined = false;
        }

        private void Tastatur_Activated(object sender, EventArgs e)
        {
            var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this);
            SetWindowLong(windowInteropHelper.Handle, GWL_EXSTYLE,
                          GetWindowLong(windowInteropHelper.Handle, GWL_EXSTYLE) |
                          WS_EX_NOACTIVATE);
        }

        /// <summary>
        /// Letter virtual-key codes equal the uppercase ASCII codes, so 'b' is sent as 0x42 without
        /// Shift and 'B' as 0x42 with Shift held around it. Other characters are cast straight to a
        /// key code, which fits digits and space.
        /// </summary>
        public void KeyPress(char Key)
        {
            short VkKey = VkKeyScan(Key);
            uint ScanCode = MapVirtualKey((uint)(VkKey & 0xff), 0);
            bool isShift = ((Key >= 'A') && (Key <= 'Z'));

            if ((Key >= 'a') && (Key <= 'z')) Key = (char)(Key - 32);
            if (isShift) keybd_event(vkShift, 0, 0, 0);
            keybd_event((byte)Key, 158, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)Key, 158, KEYEVENTF_KEYUP, 0);
            if (isShift) keybd_event(vkShift, 0, KEYEVENTF_KEYUP, 0);
        }


        /// <summary>
        /// VkKeyScan maps the character through the current keyboard layout, so symbols that need
        /// modifiers are typed correctly.
        /// </summary>
        public void KeyPressSymbol(char Key)
        {
            short VkKey = VkKeyScan(Key);
            uint ScanCode = MapVirtualKey((uint)(VkKey & 0xff), 0);

            // VkKeyScan returns the virtual key in the low byte and the needed modifiers in the
            // high byte: 0x100 Shift, 0x200 Control, 0x400 Alt.
            bool isShift = ((VkKey & 0x100) != 0);
            bool isControl = ((VkKey & 0x200) != 0);
            bool isAlt = ((VkKey & 0x400) != 0);

            if (isShift) keybd_event(vkShift, 0, 0, 0);
            if (isControl) keybd_event(vkControl, 0, 0, 0);
            if (isAlt) keybd_event(vkMenu, 0, 0, 0);

            keybd_event((byte)VkKey, (byte)ScanCode, 0, 0);
            // The key-up scan code has 0x80 set, marking a release.
            keybd_event((byte)VkKey, (byte)(ScanCode | 0x80), KEYEVENTF_KEYUP, 0);

            if (isShift) keybd_event(vkShift, 0, KEYEVENTF_KEYUP, 0);
            if (isControl) keybd_event(vkControl, 0, KEYEVENTF_KEYUP, 0);
            if (isAlt) keybd_event(vkMenu, 0, KEYEVENTF_KEYUP, 0);

        }

        /// <summary>
        /// For Grid content every label is tested, so one click can send several keys if several
        /// labels match. Symbol labels follow Shift XOR CapsLock: Shift with CapsLock on sends the
        /// "!Sh" label.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            Button b = sender as Button;
            if (b.Content is Grid)
            {
                Grid G = b.Content as Grid;
                int Ch = VisualTreeHelper.GetChildrenCount(G);
                for (int c = 0; c <= Ch - 1; c++)
                {
                    Visual v = (Visual)VisualTreeHelper.GetChild(G, c);
                    Label L = v as Label;
                    if (L != null)
                    {
                        if (Fn && L.Uid == "Fn")
                        {
                            KeyPress(L.Content.ToString()[0]);
                        }
                        if (!Fn && L.Uid == "!Fn")
                        {
                            KeyPress(L.Content.ToString()[0]);
                        }
                        if ((Buttons.IsButtonActive(ButtonShift) ^ Buttons.IsButtonActive(ButtonCapsLock)) && L.Uid == "Sh")
                        {
                            KeyPressSymbol(L.Content.ToString()[0]);
                        }
                        if (!(Buttons.IsButtonActive(ButtonShift) ^ Buttons.IsButtonActive(ButtonCapsLock)) && L.Uid == "!Sh")
                        {
                            KeyPressSymbol(L.Content.ToString()[0]);
                        }
                    }
                }
            }
            else
            {
                KeyPress(b.Content.ToString()[0]);
            }

            // Shift lasts for one key: it is turned off and captions fall back to the CapsLock
            // case.
            if (Buttons.IsButtonActive(ButtonShift))
            {
                Buttons.ShowButtonAktive(ButtonShift, false);
                Shift(Buttons.IsButtonActive(ButtonCapsLock));
            }
        }

        private void ButtonShift_Click(object sender, RoutedEventArgs e)
        {
            Buttons.ShowButtonAktive(ButtonShift, !Buttons.IsButtonActive(ButtonShift));
            Shift(Buttons.IsButtonActive(ButtonShift) ^ Buttons.IsButtonActive(ButtonCapsLock));
        }

        private void ButtonCapsLock_Click(object sender, RoutedEventArgs e)
        {
            Buttons.ShowButtonAktive(ButtonCapsLock, !Buttons.IsButtonActive(ButtonCapsLock));
            Shift(Buttons.IsButtonActive(ButtonShift) ^ Buttons.IsButtonActive(ButtonCapsLock));
        }

        /// <summary>
        /// Visits only direct siblings of ButtonShift in its parent panel and only buttons whose
        /// Uid is "Alpha"; labels marked "Fn" keep their case.
        /// </summary>
        private void Shift(bool an)
        {
            string s;
            int Ch = VisualTreeHelper.GetChildrenCount(ButtonShift.Parent);
            for (int c = 0; c <= Ch - 1; c++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(ButtonShift.Parent, c);
                if (v is Button)
                {
                    Button v_button = v as Button;
                    if (v_button.Uid == "Alpha")
                    {
                        if (v_button.Content is Grid)
                        {
                            Grid G = v_button.Content as Grid;
                            int Ch2 = VisualTreeHelper.GetChildrenCount(G);
                            for (int c2 = 0; c2 <= Ch2 - 1; c2++)
                            {
                                Visual v2 = (Visual)VisualTreeHelper.GetChild(G, c2);
                                Label L2 = v2 as Label;
                                if (L2 != null)
                                {
                                    if (L2.Uid != "Fn")
                                    {
                                        s = L2.Content.ToString();
                                        if (an) s = s.ToUpper(); else s = s.ToLower();
                                        L2.Content = s;
                                    }
                                }
                            }
                        }
                        else
                        {
                            s = v_button.Content.ToString();
                            if (an) s = s.ToUpper(); else s = s.ToLower();
                            v_button.Content = s;
                        }
                    }
                }
            }
        }


        private void ButtonBlank_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            KeyPress(' ');
        }

        private void ButtonFn_Click(object sender, RoutedEventArgs e)
        {
            Fn = !Fn;
            Buttons.ShowButtonAktive(ButtonFn, Fn);
        }

        /// <summary>
        /// Lets code outside the window set Fn and its button highlight.
        /// </summary>
        public void SetFn(bool Active)
        {
            Fn = Active;
            Buttons.ShowButtonAktive(ButtonFn, Fn);
        }

        private void ButtonBS_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            // VkKeyScan maps backspace to its own virtual key.
            KeyPressSymbol('\x08');
        }

        private void ButtonEnter_Click(object sender, RoutedEventArgs e)
        {
            TB.Focus();
            // Sends a real Return key so the TextBox's KeyDown handler in Edit runs the Enter
            // delegate.
            uint ScanCode = MapVirtualKey(vkReturn, 0);
            keybd_event(vkReturn, (byte)ScanCode, 0, 0);
            keybd_event(vkReturn, (byte)ScanCode, KEYEVENTF_KEYUP, 0);
        }
    }
}
