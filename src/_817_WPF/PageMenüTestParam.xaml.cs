/*
 * This page edits device and measuring parameters on local copies of values from the shared D
 * store, taken when the page is created, and writes them back only in CloseOk. Cycling buttons
 * step an enum index and wrap it, and toggle buttons flip booleans. The temperature factor,
 * temperature offset and serial number are typed in through the shared numeric keypad in Edit,
 * whose enter and cancel delegates call back into this page. HandleOk and HandleCancel first pass
 * OK/Cancel to an open keypad and return false. Otherwise HandleOk queues a changed serial or
 * article number as a DM action, and CloseOk queues changed rate and temperature values as DM
 * parameter actions with low-byte-first payloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using Tools;
using WPFMessageBox;

using System.IO;
using System.Management;



namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für PageMenüTestParam.xaml
    /// </summary>
    public partial class PageMenüTestParam : Page
    {
        /// <summary>
        /// Each field is a copy of the matching D value taken at construction; the buttons change
        /// only the copy, and CloseOk copies it back, so leaving without CloseOk drops the edit.
        /// </summary>
        bool FeinAntasten = D.FeinAntasten;
        D.tDauerAntasten DauerAntasten = D.DauerAntasten;
        D.tAntastGeschw FeinAntastGeschw = D.FeinAntastGeschw;
        D.tMwRate MwRateLeerlauf = D.MwRateLeerlauf;
        D.tMwRate MwRateMessen = D.MwRateMessen;
        D.tMiwMwCnt MiwMwCnt = D.MiwMwCnt;
        D.tAbheben_mm Abheben_mm = D.Abheben_mm;
        D.tAntastFakt AntastFakt = D.AntastFakt;
        int KalibMwCnt = D.KalibMwCnt;
        bool MotorAnlassen = D.MotorAnlassen;
        bool MesswerteSpeichern = D.MesswerteSpeichern;
        D.tQuickDeltaTime QuickDeltaTime = D.QuickDeltaTime;
        D.tQuickDeltaPos QuickDeltaPos = D.QuickDeltaPos;
        /// <summary>
        /// These three keep the D values from when the page opened, because the hysteresis and
        /// sensor buttons write into D directly; CloseCancel restores D from them.
        /// </summary>
        bool HellHystMem = D.HellHyst;
        int HellHystProzMem = D.HellHystProz;
        bool HellSensorFastMem = D.HellSensorFast;
        bool DemoAblauf = D.DemoAblauf;
        bool DiagWin = D.DiagWin; 

        ushort TempFaktor = D.TempFaktor;
        /// <summary>
        /// A new array holding the two values, so edits here do not touch D.TempOffset until
        /// CloseOk compares and copies each element; one count is 0.0625, so a stored 40 is shown
        /// as 2.5.
        /// </summary>
        short[] TempOffset = new short[] { D.TempOffset[0], D.TempOffset[1] };

        bool WerksKorrektur = D.WerksKorrektur;
        uint SerialNo = D.SerialNo;
        D.tArticleNo ArticleNo = D.ArticleNo;
        /// <summary>
        /// Only zero versus non-zero matters: any value above zero shows the sKalibDAkkS text, zero
        /// shows the sKalibWN text.
        /// </summary>
        byte KalibDAkkS = D.KalibDAkkS;
        /// <summary>
        /// Both texts are read from labels in Page_Loaded after translation, so they stay empty
        /// until then and ShowKalibArt only shows real text after that.
        /// </summary>
        string sKalibWN = "";
        string sKalibDAkkS = "";

        /// <summary>
        /// Drives auto-repeat of the hysteresis percentage while its button is held; TimerValCnt
        /// counts the ticks since the press and sets the repeat speed.
        /// </summary>
        System.Windows.Threading.DispatcherTimer TimerVal = new System.Windows.Threading.DispatcherTimer();
        int TimerValCnt = 0;

        public PageMenüTestParam()
        {
            InitializeComponent();

            CanvasWerkzeug.Visibility = Visibility.Hidden;

            CanvasReserve.Visibility = Visibility.Hidden;


            // adapt for ScrollViewer       ----------->

            ScrollViewer.Height = 1120d;    // zuordnen von important: MUSS mit WPF-Form übereinstimmen !

            // The enum value cast to int is the index into the label table, so the enum order and
            // the table order must match.
            ButtonFeinAntastGeschw.Content = D.aAntastGeschw[(int)FeinAntastGeschw].Label;
            ButtonMessrateLeerlauf.Content = D.aMwRate[(int)MwRateLeerlauf].Label;
            ButtonMessrate.Content = D.aMwRate[(int)MwRateMessen].Label;
            ButtonMiwMwCnt.Content = D.aMiwMwCnt[(int)MiwMwCnt].Label;
            Tools.Buttons.SetOkButton(ButtonFeinAntasten, FeinAntasten);

            Tools.Buttons.SetOkButton(ButtonMotorAnlassen, MotorAnlassen);
            Tools.Buttons.SetOkButton(ButtonMesswerteSpeichern, MesswerteSpeichern);

            ButtonAbhebenMm.Content = D.aAbheben_mm[(int)Abheben_mm].Label;
            ButtonAntastFakt.Content = D.aAntastFakt[(int)AntastFakt].Label;
            ButtonKalibMwCnt.Content = KalibMwCnt.ToString();

            LblMesszaehler.Content = D.MessZaehler.ToString();

            LblBoardId.Content = D.BoardID;
            LblNullpunkt.Content = D.Nullpunkt.ToString();
            LblTasterdurchmesser.Content = D.TasterDurchmesser.ToString();

            ButtonQuickDeltaTime.Content = D.aQuickDeltaTime[(int)QuickDeltaTime].Label_s;
            ButtonQuickDeltaPos.Content = D.aQuickDeltaPos[(int)QuickDeltaPos].Label_mm;

            Tools.Buttons.SetOkButton(ButtonHellHystSlct, D.HellHyst);
            ButtonHellHystValue.Content = D.HellHystProz.ToString() + " %";

            Tools.Buttons.SetOkButton(ButtonHellSensor, D.HellSensorFast); 

            Tools.Buttons.SetOkButton(ButtonDemoAblauf, DemoAblauf);
            Tools.Buttons.SetOkButton(ButtonDiag, DiagWin);


            TimerVal.Tick += new EventHandler(TimerVal_Tick);
            // One tick every 100 ms, and TimerVal_Tick counts its speed-up steps in these ticks.
            TimerVal.Interval = new TimeSpan(0, 0, 0, 0, 100); // Wert kann später anders eingestellt werden

            ButtonTempFaktor.Content = TempFaktor.ToString();
            // Converts counts to the shown value: -16 counts give -1.
            ButtonTempOffset0.Content = (TempOffset[0] * 0.0625).ToString();

            // The text boxes stay hidden until a numeric entry starts for them.
            TextBoxTempFaktor.Visibility = Visibility.Hidden;
            TextBoxTempOffset0.Visibility = Visibility.Hidden;

            Tools.Buttons.SetOkButton(ButtonWerksKorrektur, WerksKorrektur);


            // Fills the article and serial number buttons from the local copies.
            SerialNoChanged();
            TextBoxSerialNo.Visibility = Visibility.Hidden;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Translation runs first, so the two calibration texts read below are already in the
            // current language.
            Tools.Translate.TranslateChildControls(this, 0);


            ButtonDauerAntasten.Content = D.aDauerAntasten[(int)DauerAntasten].Label;
            // Keeps the translated texts because ButtonKalibArt switches between them on each
            // click.
            sKalibWN = LblTxtKalibWN.Content.ToString();
            sKalibDAkkS = LblTxtKalibDAkkS.Content.ToString();
            ShowKalibArt();
        }

        void ShowKalibArt()
        {
            if (KalibDAkkS > 0) ButtonKalibArt.Content = sKalibDAkkS;
            else ButtonKalibArt.Content  = sKalibWN;
        }



        /// <summary>
        /// Returns false when Cancel only closes an open keypad, whose stored cancel delegate
        /// (CancelDelegate or CancelDelegateId) then runs; true means nothing was pending on the
        /// page.
        /// </summary>
        public bool HandleCancel()
        {
            if (Edit.NumTastActive)
            {
                Edit.HideNumTast();
                Edit.NT.HandleAndClearCancelDelegate();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like HandleCancel, an open keypad takes the OK first and false is returned; only then
        /// are the serial and article numbers compared with D and, if changed, stored and queued
        /// for the device.
        /// </summary>
        public bool HandleOk()
        {
            if (Edit.NumTastActive)
            {
                Edit.HideNumTast();
                Edit.NT.HandleAndClearEnterDelegate();
                return false;
            }


            if (SerialNo != D.SerialNo)
            {
                D.SerialNo = SerialNo;
                DM.AddNextUIntAction(DM.tAction.aSetSerialNo, D.SerialNo);
            }

            if (ArticleNo != D.ArticleNo)
            {
                D.ArticleNo = ArticleNo;
                // The device gets the number from the aArticleNo table looked up by the enum
                // index, not the index itself.
                DM.AddNextUIntAction(DM.tAction.aSetArticleNo, D.aArticleNo[(int)D.ArticleNo].uiNumber);
            }



            return true;
        }

        /// <summary>
        /// Only the three settings whose buttons write into D need restoring; every other edit
        /// lives in the page fields and is simply not copied back.
        /// </summary>
        public void CloseCancel()
        {
            // Alle Puffervariablen resetten !!!:
            D.HellHyst = HellHystMem;
            D.HellHystProz = HellHystProzMem;
            D.HellSensorFast = HellSensorFastMem; 
        }

        /// <summary>
        /// Copies every local copy into D; only the idle rate, temperature factor and temperature
        /// offsets are also queued for the device, and only when they differ from D.
        /// </summary>
        public void CloseOk()
        {
            D.FeinAntastGeschw = FeinAntastGeschw;
            D.FeinAntasten = FeinAntasten;

            if (D.MwRateLeerlauf != MwRateLeerlauf)
            {
                D.MwRateLeerlauf = MwRateLeerlauf;
                // One-byte payload holding the rate code from the aMwRate table entry of the new
                // index.
                DM.AddNextParamAction(DM.tAction.aMeasure, new byte[] { D.aMwRate[(int)D.MwRateLeerlauf].Rate }, 1);
            }
            D.MwRateMessen = MwRateMessen;
            D.MiwMwCnt = MiwMwCnt;
            D.DauerAntasten = DauerAntasten;
            D.Abheben_mm = Abheben_mm;
            D.MotorAnlassen = MotorAnlassen;
            D.MesswerteSpeichern = MesswerteSpeichern;
            D.AntastFakt = AntastFakt;
            D.KalibMwCnt = KalibMwCnt;
            D.QuickDeltaPos = QuickDeltaPos;
            D.QuickDeltaTime = QuickDeltaTime;

            D.DemoAblauf = DemoAblauf;
            D.DiagWin = DiagWin;

            D.WerksKorrektur = WerksKorrektur;

            D.KalibDAkkS = KalibDAkkS;

            if (TempFaktor != D.TempFaktor)
            {
                D.TempFaktor = TempFaktor;
                // Low byte first: a factor of 300 (0x012C) is sent as { 0x2C, 0x01 }.
                DM.AddNextParamAction(DM.tAction.aSetHeatCorrFact, new byte[] { (byte)(D.TempFaktor & 0xff), (byte)((D.TempFaktor & 0xff00) >> 8) }, 2);
            }

            for (int i = 0; i < 2; i++)
            {
                if (TempOffset[i] != D.TempOffset[i])
                {
                    D.TempOffset[i] = TempOffset[i];
                    // The channel byte is i + 1, so index 0 is sent as 1; an offset of -16
                    // (0xFFF0) at index 0 gives { 1, 0xF0, 0xFF }.
                    DM.AddNextParamAction(DM.tAction.aSetHeatCorrOffs, new byte[] { (byte)(i + 1), (byte)(D.TempOffset[i] & 0xff), (byte)((D.TempOffset[i] & 0xff00) >> 8) }, 3);
                }
            }
        }

        public void SerialNoChanged()
        {
            try
            {
                // Article numbers are shown with seven digits and serial numbers with eight,
                // padded with zeros; any exception in the block leaves both button texts as they
                // were.
                ButtonArticleNo.Content = D.aArticleNo[(int)ArticleNo].uiNumber.ToString("0000000");
                ButtonSerialNo.Content = SerialNo.ToString("00000000");
            }
            catch { }
        }


        private void ButtonMessrateLeerlauf_Click(object sender, RoutedEventArgs e)
        {
            // Every handler first calls D.ShowHelp and, if it returns true, leaves the setting
            // unchanged.
            if (D.ShowHelp(sender, e)) return;

            // Steps to the next rate and wraps at 3: index 2 becomes 3, which is reset to mr20.
            MwRateLeerlauf = (D.tMwRate)((int)MwRateLeerlauf + 1);
            if ((int)MwRateLeerlauf >= 3) MwRateLeerlauf = D.tMwRate.mr20;
            ButtonMessrateLeerlauf.Content = D.aMwRate[(int)MwRateLeerlauf].Label;

        }
        private void ButtonMessrate_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            MwRateMessen = (D.tMwRate)((int)MwRateMessen + 1);
            if ((int)MwRateMessen >= 3) MwRateMessen = D.tMwRate.mr20;
            ButtonMessrate.Content = D.aMwRate[(int)MwRateMessen].Label;

        }

        private void ButtonMiwMwCnt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            MiwMwCnt = (D.tMiwMwCnt)((int)MiwMwCnt + 1);
            // Four values are cycled; reaching index 4 restarts at mm10.
            if ((int)MiwMwCnt >= 4) MiwMwCnt = D.tMiwMwCnt.mm10;
            ButtonMiwMwCnt.Content = D.aMiwMwCnt[(int)MiwMwCnt].Label;

        }

        private void ButtonDauerantasten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            DauerAntasten = (D.tDauerAntasten)((int)DauerAntasten + 1);
            // Eight values are cycled; reaching index 8 restarts at daOff.
            if ((int)DauerAntasten >= 8) DauerAntasten = D.tDauerAntasten.daOff;
            ButtonDauerAntasten.Content = D.aDauerAntasten[(int)DauerAntasten].Label;

        }

        private void ButtonFeinAntasten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonFeinAntasten, ref FeinAntasten);
        }

        private void ButtonFeinAntastGeschw_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            FeinAntastGeschw = (D.tAntastGeschw)((int)FeinAntastGeschw + 1);
            // Seven speeds are cycled; reaching index 7 restarts at a0.
            if ((int)FeinAntastGeschw >= 7) FeinAntastGeschw = D.tAntastGeschw.a0;
            ButtonFeinAntastGeschw.Content = D.aAntastGeschw[(int)FeinAntastGeschw].Label;

        }

        private void ButtonMotorAnlassen_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonMotorAnlassen, ref MotorAnlassen);
        }

        private void ButtonAbhebenMm_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Abheben_mm = (D.tAbheben_mm)((int)Abheben_mm + 1);
            // Ten lift-off values are cycled; reaching index 10 restarts at a1mm.
            if ((int)Abheben_mm >= 10) Abheben_mm = D.tAbheben_mm.a1mm;
            ButtonAbhebenMm.Content = D.aAbheben_mm[(int)Abheben_mm].Label;

        }

        private void ButtonMesswerteSpeichern_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonMesswerteSpeichern, ref MesswerteSpeichern);
        }

        private void ButtonZaehlerReset_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Written to D at once rather than in CloseOk, so Cancel does not bring the old count
            // back.
            D.MessZaehler = 0;
            LblMesszaehler.Content = D.MessZaehler.ToString();
        }

        private void ButtonAntastFakt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            AntastFakt = (D.tAntastFakt)((int)AntastFakt + 1);
            if ((int)AntastFakt >= 4) AntastFakt = D.tAntastFakt.af1;
            ButtonAntastFakt.Content = D.aAntastFakt[(int)AntastFakt].Label;

        }

        private void ButtonKalibMwCnt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            KalibMwCnt++;
            // Range 1 to 10: from 10 the count goes to 11 and is reset to 1.
            if (KalibMwCnt > 10) KalibMwCnt = 1;
            ButtonKalibMwCnt.Content = KalibMwCnt.ToString();

        }

        private void ButtonQuickDeltaTime_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            QuickDeltaTime = (D.tQuickDeltaTime)((int)QuickDeltaTime + 1);
            // Eight time steps are cycled; reaching index 8 restarts at q01s.
            if ((int)QuickDeltaTime >= 8) QuickDeltaTime = D.tQuickDeltaTime.q01s;
            ButtonQuickDeltaTime.Content = D.aQuickDeltaTime[(int)QuickDeltaTime].Label_s;

        }

        private void ButtonQuickDeltaPos_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            QuickDeltaPos = (D.tQuickDeltaPos)((int)QuickDeltaPos + 1);
            // Nine position steps are cycled; reaching index 9 restarts at q05mm.
            if ((int)QuickDeltaPos >= 9) QuickDeltaPos = D.tQuickDeltaPos.q05mm;
            ButtonQuickDeltaPos.Content = D.aQuickDeltaPos[(int)QuickDeltaPos].Label_mm;

        }

        private void ButtonHellHystSlct_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Flips D.HellHyst itself, not a local copy; CloseCancel restores it from HellHystMem.
            Tools.Buttons.ToggleOkButton(ButtonHellHystSlct, ref D.HellHyst);

        }

        /// <summary>
        /// The click changes nothing; the value is changed in the PreviewMouseDown and
        /// PreviewMouseUp handlers.
        /// </summary>
        private void ButtonHellHystValue_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
        }

        /// <summary>
        /// Writes D.HellHystProz directly in the range 1 to 100: 100 goes to 101 and is reset to 1.
        /// </summary>
        void IncHellHystProz()
        {
            D.HellHystProz ++;
            if (D.HellHystProz > 100) D.HellHystProz = 1;
            ButtonHellHystValue.Content = D.HellHystProz.ToString() + " %";
        }

        /// <summary>
        /// Speeds up the longer the button is held: ticks 1 to 10 step only at 5 and 10, ticks 11
        /// to 30 step on every even tick, and after that every tick; holding for 2 s gives 1 step
        /// at the press, 2 up to tick 10 and 5 on ticks 12 to 20, so 8 in all.
        /// </summary>
        public void TimerVal_Tick(object sender, EventArgs e)
        {
            // hier bewegt sich alles im 100 ms - Takt
            TimerValCnt++;
            if (TimerValCnt > 30)
            {
                IncHellHystProz();
            }
            else if (TimerValCnt > 10)
            {
                if (TimerValCnt % 2 == 0)
                    IncHellHystProz();
            }
            else if (TimerValCnt == 5 || TimerValCnt == 10) IncHellHystProz();
        }


              
        private void ButtonHellHystValue_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // The counter is reset before starting, so each new press begins with the slow phase.
            TimerValCnt = 0;
            IncHellHystProz();
            TimerVal.Start();
        }

        private void ButtonHellHystValue_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Releasing the button ends the auto-repeat.
            TimerVal.Stop();
        }

        private void ButtonHellSensor_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Flips D.HellSensorFast itself; CloseCancel restores it from HellSensorFastMem.
            Tools.Buttons.ToggleOkButton(ButtonHellSensor, ref D.HellSensorFast);

        }




        private void ButtonDemoAblauf_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonDemoAblauf, ref DemoAblauf);
        }

        private void ButtonDiag_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonDiag, ref DiagWin);
        }

        /// <summary>
        /// Only gives help mode a chance to react to clicks on the grid.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(D.ShowHelp(sender, e)) return;
        }

        /// <summary>
        /// Keypad cancel for the temperature fields: ends the entry and leaves TempFaktor and
        /// TempOffset unchanged.
        /// </summary>
        public bool CancelDelegate()
        {
            Edit.EndNumEdit();
            return true;
        }

        public bool EnterDelegate()
        {
            // Edit.TastCallButton shows which field opened the keypad; the factor is an integer,
            // every other caller is read as an offset.
            if (Edit.TastCallButton == ButtonTempFaktor)
            {
                int i = D.StrToInt32(Edit.NT.TB.Text);
                // An int.MaxValue result is turned into 0, and values above 65535 are capped so
                // they fit the ushort factor.
                if (i == int.MaxValue) i = 0;
                if (i > ushort.MaxValue) i = ushort.MaxValue;
                Edit.TastCallButton.Content = i.ToString();
                TempFaktor = (ushort)i;
            }
            else
            {
                double r = D.StrToDouble(Edit.NT.TB.Text);
                // The button shows the typed value, but the stored counts are the value divided by
                // 0.0625, cut toward zero: 2.5 gives 40, 0.1 gives 1.
                if (r == int.MaxValue) r = 0;
                Edit.TastCallButton.Content = r.ToString();
                if (Edit.TastCallButton == ButtonTempOffset0)
                {
                    TempOffset[0] = (short)(r / 0.0625);
                }
                else
                {
                    TempOffset[1] = (short)(r / 0.0625);
                }
            }
            Edit.EndNumEdit();
            return true;
        }

        private void ButtonTempFaktor_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Opens the keypad for the factor with EnterDelegate and CancelDelegate as its
            // callbacks; the comma key is hidden because the factor is a whole number.
            Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 10, 387, false, ButtonTempFaktor, TextBoxTempFaktor, EnterDelegate, CancelDelegate);
            Edit.NT.ButtonKomma.Visibility = Visibility.Hidden;
        }

        private void ButtonTempOffset_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Only ButtonTempOffset0 starts an entry; a click from any other sender does nothing
            // here.
            if (sender == ButtonTempOffset0) Edit.StartNumEdit(App.AppWindow, App.AppWindow.ButtonOk, 10, 387, true, ButtonTempOffset0, TextBoxTempOffset0, EnterDelegate, CancelDelegate);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        private void TextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ButtonWerksKorrektur_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Tools.Buttons.ToggleOkButton(ButtonWerksKorrektur, ref WerksKorrektur);
        }

        private void ButtonSerialNo_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Ignores the click while a keypad entry is already open.
            if (Edit.NumTastActive) return;
            TextBoxSerialNo.Text = ButtonSerialNo.Content.ToString();
            TextBoxSerialNo.Visibility = Visibility.Visible;
            // Selects the whole text, so the first key typed replaces the old number.
            TextBoxSerialNo.SelectionStart = 0;
            TextBoxSerialNo.SelectionLength = TextBoxSerialNo.Text.Length;
            Edit.ShowNumTast(App.AppWindow, 10, 387, false, TextBoxSerialNo);            
            // The serial number uses its own delegates, so Enter goes to EnterDelegateId and not
            // to the temperature handler.
            Edit.NT.SetEnterDelegate(EnterDelegateId);
            Edit.NT.SetCancelDelegate(CancelDelegateId);
            App.AppWindow.ButtonOk.IsEnabled = true;
        }

        public bool CancelDelegateId()
        {
            // Only hides the box; SerialNo keeps its previous value.
            TextBoxSerialNo.Visibility = Visibility.Hidden;
            return true;
        }

        public bool EnterDelegateId()
        {
            try
            {
                // Capped at 99999999 so it fits the eight-digit display; if parsing throws, an
                // error box is shown and SerialNo is left as it was. HandleOk sends a change to
                // the device later.
                SerialNo = D.StrToUInt32(TextBoxSerialNo.Text);
                if (SerialNo > 99999999) SerialNo = 99999999;
                ButtonSerialNo.Content = SerialNo.ToString("00000000");                
                TextBoxSerialNo.Visibility = Visibility.Hidden;                
            }
            catch
            {
                WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, "ERROR", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
            }
            return true;
        }

        private void TextBoxSerialNo_KeyDown(object sender, KeyEventArgs e)
        {
            String s = TextBoxSerialNo.Text;
            // With no selection, keys are swallowed once eight characters are present; with a
            // selection, the key can still replace the selected text.
            if (TextBoxSerialNo.SelectedText == "") e.Handled =  s.Length >= "00000000".Length;
        }

        private void TextBoxSerialNo_KeyUp(object sender, KeyEventArgs e)
        {
            String s = TextBoxSerialNo.Text;            
            // OK is enabled only while the box holds at least one character.
            App.AppWindow.ButtonOk.IsEnabled = s.Length>0;
        }

        private void TextBoxSerialNo_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // D.PreventFocusLost decides whether the box keeps the keyboard focus.
            e.Handled = D.PreventFocusLost;
        }

        private void ButtonArticleNo_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            ArticleNo = (D.tArticleNo)((int)ArticleNo + 1);
            // Six article numbers are cycled; reaching index 6 restarts at an350. The device only
            // gets the new number in HandleOk.
            if ((int)ArticleNo >= 6) ArticleNo = D.tArticleNo.an350;

            ButtonArticleNo.Content = D.aArticleNo[(int)ArticleNo].uiNumber.ToString("0000000");
        }

        private void ButtonFactoryReset_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            MessageBoxResult result = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgWerkseinstellungen.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);
            if (result == MessageBoxResult.Yes) 
            {
                // The ini file is saved first, so the Factory.ini copy holds the state written
                // just now; an existing Factory.ini is overwritten.
                D.SaveIni();
                File.Copy(D.CommonDataPath + "\\" + D.ShortPrjName + ".ini", D.CommonDataPath + "\\" + D.ShortPrjName + "Factory.ini", true);        
            }
            
        }

        private void ButtonKalibArt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Switches between 0 and 1; any non-zero value goes to 0.
            if (KalibDAkkS > 0) KalibDAkkS = 0;
            else KalibDAkkS = 1;

            ShowKalibArt();
        }
    }

}
