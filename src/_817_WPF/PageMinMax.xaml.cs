/*
 * Tracks the lowest and highest probe positions during an upward or downward run. It shows the
 * current offset from a user-set zero as a bar that rescales itself, and on OK stores the chosen
 * results as measurement records. A run starts with ButtonNachOben_Click or ButtonNachUnten_Click,
 * which clear earlier results and the zero. Each reading then arrives through NewZVal, which draws
 * the bar via BalkenAnzeige and, once Nullen has set a zero, updates Min, Max and the labels.
 * ButtonStop_Click marks the measurement finished if readings exist, which with a save flag
 * enables OK, and CloseOk writes the records. Zero, extremes, bar scale and last shown mode are
 * static, so every instance of the page shares them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _817_WPF
{
    /// <summary>
    /// Interaction logic for PageMinMax.xaml
    /// </summary>
    public partial class PageMinMax : Page
    {
        /// <summary>
        /// Only meaningful while NullDefined is true; BalkenNullen sets both, and starting a fresh
        /// run clears NullDefined.
        /// </summary>
        static int BalkenNullRohVal = 0; //Position am Nullpunkt
        static bool NullDefined = false;
        /// <summary>
        /// int.MaxValue in Min means no reading since the last Reset or Nullen; Max is seeded
        /// together with Min on the first reading, so its start value is never compared.
        /// </summary>
        static int Min = int.MaxValue;
        static int Max = int.MaxValue;
        /// <summary>
        /// Direction and mode for which the labels were last formatted; NewZVal compares them with
        /// the current ones to force a refresh after a switch.
        /// </summary>
        static bool Aufwärts = false;
        static bool MinMaxAbsolut = false;

        private Thickness margin;
        private Thickness marginMinus;
        private Thickness marginPlus;
        /// <summary>
        /// Pixel column of the zero on the bar, and the pixel width one full scale range takes on
        /// either side of it.
        /// </summary>
        const int BalkenNullPix = 350;
        const int BalkenPixBereich = 310;
        /// <summary>
        /// Centre used to place the minus and plus markers when the scale changes.
        /// </summary>
        static int ImgNullPix;

        public enum tAction
        {
            aNone,
            aUp,
            aDown,
            aUpPause,
            aDownPause,
            EnumCount
        }
        /// <summary>
        /// Zoom factor of the bar, kept by BalkenAnzeige to 1, 2, 4 or 8; ScalingAlt is the factor
        /// the markers currently show.
        /// </summary>
        static int Scaling = 1;
        static int ScalingAlt = 1;

        /// <summary>
        /// Only aUp and aDown let NewZVal process readings; the pause states keep the direction for
        /// resuming and for zeroing.
        /// </summary>
        public tAction Action = tAction.aNone;
        /// <summary>
        /// Values last shown in the labels and later stored by CloseOk; in relative mode Min, Max
        /// and Mid are offsets from the zero.
        /// </summary>
        private int AnzeigeMinMax;
        private int AnzeigeMin;
        private int AnzeigeMax;
        private int AnzeigeMid;
        public bool MessungBeendet = false;

        public PageMinMax()
        {
            InitializeComponent();
            // Each save button reflects its shared flag in D, so the choices carry over to the
            // next page.
            Tools.Buttons.SetOkButton(ButtonSaveMinMax, D.SaveMinMax);
            Tools.Buttons.SetOkButton(ButtonSaveMid   , D.SaveMid);
            Tools.Buttons.SetOkButton(ButtonSaveMin   , D.SaveMin);
            Tools.Buttons.SetOkButton(ButtonSaveMax   , D.SaveMax);

            Reset();
            EnabButtonOk();
            Tools.Buttons.ShowButtonAktive(ButtonREL, !D.MinMaxAbsolut,false);
            Tools.Buttons.ShowButtonAktive(ButtonABS,  D.MinMaxAbsolut,false);

            margin = RectBalken.Margin;
            marginMinus = ImgMinus.Margin;
            marginPlus = ImgPlus.Margin;
            ImgNullPix = (int)((marginMinus.Left + marginPlus.Left) / 2);
            // The markers of a new page stand at their layout positions, those of Scaling 1.
            ScalingAlt = 1;

            // Queues a measure action with the new-unit code, then draws the bar for raw value 0,
            // which with no zero defined is the one-pixel bar at the zero column.
            DM.AddNextParamAction(DM.tAction.aMeasure, new Byte[] { (byte)DM.tMeasureAction.maNewUnit }, 1);
            BalkenAnzeige(0);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        public void EnabButtonOk()
        {
            // OK needs a run stopped with at least one reading and at least one result selected
            // for saving.
            App.AppWindow.ButtonOk.IsEnabled = MessungBeendet && (D.SaveMinMax || D.SaveMid || D.SaveMin || D.SaveMax);
        }

        public bool HandleCancel()
        {
            return true;
        }

        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        {
            // Aborts the current task, then queues a measurement stop and a motor stop; CloseOk
            // runs this before writing records.
            Abl.Abort();
            DM.AddNextParamAction(DM.tAction.aMeasure, new Byte[] { (byte)DM.tMeasureAction.maStop }, 1);
            DM.AddNextAction(DM.tAction.aStopMotor);
        }

        public void CloseOk()
        {
            string CommentId;
            string ImageNullId = "";
            int NullpunktTyp = -1;

            CloseCancel();
            // Absolute results carry the current zero type, relative results are tagged -5; the
            // zero image is attached in both modes.
            if (D.MinMaxAbsolut)
            {
                NullpunktTyp = D.NullpunktTyp();
                ImageNullId = D.ImageNull();
            }
            else
            {
                NullpunktTyp = -5;
                ImageNullId = D.ImageNull();
            }
            // Nothing is stored when no reading was collected.
            if (Min != int.MaxValue)
            {
                // maxId is fetched before the Max record is created; CommentId names maxId and
                // maxId + 1 as the pair the Mid and span records refer to, and is built only when
                // both Min and Max are saved.
                int maxId = D.NextMesswertId();
                if (D.SaveMax) D.MesswertSpeichernUndSenden(new Messwert
                {
                    MesswertTyp = D.tMesswertTyp.mtMax, NullpunktTyp = NullpunktTyp, ImageNull = ImageNullId,
                    iId = D.NextMesswertId(), iValueZ1 = AnzeigeMax, Image1 = D.aMesswertTypImage1[(int)D.tMesswertTyp.mtMax], iValueExt1 = int.MaxValue, Comment = ""
                });
                if (D.SaveMin) D.MesswertSpeichernUndSenden(new Messwert
                {
                    MesswertTyp = D.tMesswertTyp.mtMin, NullpunktTyp = NullpunktTyp, ImageNull = ImageNullId,
                    iId = D.NextMesswertId(), iValueZ1 = AnzeigeMin, Image1 = D.aMesswertTypImage1[(int)D.tMesswertTyp.mtMin], iValueExt1 = int.MaxValue, Comment = ""
                });
                if (D.SaveMin && D.SaveMax) CommentId = "[" + D.IdString(maxId) + "/" + D.IdString(maxId + 1) + "]"; else CommentId = "";
                if (D.SaveMid) D.MesswertSpeichernUndSenden(new Messwert
                {
                    MesswertTyp = D.tMesswertTyp.mtSymmetrieMinMax, NullpunktTyp = NullpunktTyp, ImageNull = ImageNullId,
                    iId = D.NextMesswertId(), iValueZ1 = AnzeigeMid, Image1 = D.aMesswertTypImage1[(int)D.tMesswertTyp.mtSymmetrieMinMax], iValueExt1 = int.MaxValue, Comment = CommentId
                });
                // The span is stored with type -5 and no zero image in either mode.
                if (D.SaveMinMax) D.MesswertSpeichernUndSenden(new Messwert
                {
                    MesswertTyp = D.tMesswertTyp.mtDistanzMinMax, NullpunktTyp = -5, ImageNull = "",
                    iId = D.NextMesswertId(), iValueZ1 = AnzeigeMinMax, Image1 = D.aMesswertTypImage1[(int)D.tMesswertTyp.mtDistanzMinMax], iValueExt1 = int.MaxValue, Comment = CommentId
                });
                App.AppWindow.DataGridRefreshAndPosItem0();
                D.SaveLstMesswerte(false);
            }
        }

        public void NewZVal()
        {
            bool UpdateAnzeige = false;

            // Readings while idle or paused are ignored entirely, the bar included.
            if (Action != tAction.aDown && Action != tAction.aUp) return;
            // The tracked value is the current position plus the probe correction, which depends
            // on the direction of travel. ButtonNullen_Click uses the same correction (a paused
            // run keeps its direction), so the zero is on the same scale as the readings.
            int AnzRohVal = Abl.AktPos + D.TasterOffsetPlusDurchmesser(Action == tAction.aUp, false);

            BalkenAnzeige(AnzRohVal);
            // Without a zero only the bar moves; Min and Max are not collected.
            if (!NullDefined) return;
            // The first reading after Reset or Nullen seeds both extremes and passes the next two
            // checks unchanged.
            if (Min == int.MaxValue)
            {
                Min = AnzRohVal;
                Max = AnzRohVal;
                UpdateAnzeige = true;
            }
            if (AnzRohVal < Min)
            {
                UpdateAnzeige = true;
                Min = AnzRohVal;
            }
            if (AnzRohVal > Max)
            {
                UpdateAnzeige = true;
                Max = AnzRohVal;
            }
            // Absolute labels are formatted with the direction, so a direction change refreshes
            // them even without a new extreme.
            if (D.MinMaxAbsolut) if (Aufwärts != (Action == tAction.aUp)) UpdateAnzeige = true;
            if (MinMaxAbsolut != D.MinMaxAbsolut) UpdateAnzeige = true;

            if (UpdateAnzeige)
            {
                AnzeigeMin = Min;
                AnzeigeMax = Max;
                MinMaxAbsolut = D.MinMaxAbsolut;
                // Example in relative mode: zero 1000, Min 980, Max 1030 gives labels -20, 30 and
                // Mid 5; the span is 50 in either mode.
                if (D.MinMaxAbsolut)
                {
                    Aufwärts = (Action == tAction.aUp);
                    // Integer division truncates toward zero, so an odd sum loses half a raw unit.
                    AnzeigeMid = (AnzeigeMin + AnzeigeMax) / 2;
                    LblMin.Content = DM.RohPosToUnitString(false, AnzeigeMin, Aufwärts, D.NullpunktTyp());
                    LblMax.Content = DM.RohPosToUnitString(false, AnzeigeMax, Aufwärts, D.NullpunktTyp());
                    LblMid.Content = DM.RohPosToUnitString(false, AnzeigeMid, Aufwärts, D.NullpunktTyp());
                }
                else
                {
                    AnzeigeMin = Min - BalkenNullRohVal;
                    AnzeigeMax = Max - BalkenNullRohVal;
                    AnzeigeMid = (AnzeigeMin + AnzeigeMax) / 2;
                    LblMin.Content = DM.RohToUnitString(AnzeigeMin);
                    LblMax.Content = DM.RohToUnitString(AnzeigeMax);
                    LblMid.Content = DM.RohToUnitString(AnzeigeMid);
                }
                AnzeigeMinMax = AnzeigeMax - AnzeigeMin;
                LblMinMax.Content = DM.RohToUnitString(AnzeigeMinMax);
            }
        }

        private void Reset()
        {
            MessungBeendet = false;
            Min = Max = int.MaxValue;
            // The labels show the formatted sentinel until the first reading after zeroing.
            LblMin.Content = DM.RohToUnitString(int.MaxValue);
            LblMax.Content = DM.RohToUnitString(int.MaxValue);
            LblMid.Content = DM.RohToUnitString(int.MaxValue);
            LblMinMax.Content = DM.RohToUnitString(int.MaxValue);
        }

        private void BalkenAnzeige(int RohVal)
        {
            int WidthImgPix;

            // Without a zero the bar is a one-pixel mark at the zero column and the scale is left
            // as is.
            if (!NullDefined)
            {
                margin.Left = BalkenNullPix;
                WidthImgPix = 1;
            }
            else
            {
                double DiffRohVal = RohVal - BalkenNullRohVal;
                // Width is the offset as a share of the full range at the current zoom; if
                // D.MinMaxBalkenRohMax were 1000, an offset of 2500 at Scaling 1 gives 775 pixels,
                // which the loop below halves to 387 then 193 while Scaling becomes 4.
                double RoToBal = Math.Abs(DiffRohVal) / (D.MinMaxBalkenRohMax * Scaling);
                WidthImgPix = (int)(RoToBal * BalkenPixBereich);
                // A bar under one pixel is drawn as one pixel, and DiffRohVal is set positive so
                // it sits right of the zero.
                if (WidthImgPix < 1)
                {
                    WidthImgPix = 1;
                    DiffRohVal = 1;
                }
                if (WidthImgPix > BalkenPixBereich)
                {
                    // Zooming out stops at Scaling 8; anything still wider is clipped to the full
                    // range.
                    while (WidthImgPix > BalkenPixBereich && Scaling < 8)
                    {
                        WidthImgPix /= 2;
                        Scaling *= 2;

                    }
                    if (WidthImgPix > BalkenPixBereich) WidthImgPix = BalkenPixBereich;
                }
                else
                {
                    if (Scaling>1)
                    {
                        // Zooming in repeats while the bar is under a third of the range, so a
                        // shrinking offset regains resolution down to Scaling 1.
                        while(WidthImgPix<BalkenPixBereich/3 && Scaling>1)
                        {
                            WidthImgPix *= 2;
                            Scaling /= 2;
                        }
                    }
                }
                // Markers sit at ±BalkenPixBereich / Scaling from the centre, marking one full
                // range at the current zoom; e.g. Scaling 4 puts them 77 pixels out.
                if (Scaling != ScalingAlt)
                {
                    marginMinus.Left = ImgNullPix - (BalkenPixBereich / Scaling);
                    marginPlus.Left = ImgNullPix + (BalkenPixBereich / Scaling);
                    ImgMinus.Margin = marginMinus;
                    ImgPlus.Margin = marginPlus;
                    ScalingAlt = Scaling;
                }
                // Positive bars grow right from the zero column, negative bars end at it.
                if (DiffRohVal>=0)
                {
                    margin.Left = BalkenNullPix;
                }
                else
                {
                    margin.Left = BalkenNullPix - WidthImgPix;
                }
            }
            RectBalken.Width = WidthImgPix;
            RectBalken.Margin = margin;
        }

        private void BalkenNullen(int RohVal)
        {
            BalkenNullRohVal = RohVal;
            NullDefined = true;
        }

        /// <summary>
        /// Clearing Min and Max makes collection restart from the next reading measured against the
        /// new zero.
        /// </summary>
        public void Nullen(int RohVal)
        {
            BalkenNullen(RohVal);
            Min = int.MaxValue;
            Max = int.MaxValue;
        }

        private void ButtonSaveMinMax_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Toggles the shared save flag and the button look, then re-evaluates whether OK is
            // allowed.
            Tools.Buttons.ToggleOkButton(ButtonSaveMinMax, ref D.SaveMinMax);
            EnabButtonOk();
        }

        private void ButtonSaveMin_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Tools.Buttons.ToggleOkButton(ButtonSaveMin,ref D.SaveMin);
            EnabButtonOk();
        }

        private void ButtonSaveMax_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Tools.Buttons.ToggleOkButton(ButtonSaveMax, ref D.SaveMax);
            EnabButtonOk();
        }

        private void ButtonSaveMid_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Tools.Buttons.ToggleOkButton(ButtonSaveMid,ref D.SaveMid);
            EnabButtonOk();
        }

        private void ButtonNullen_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Uses the same direction rule as NewZVal, counting a paused run by its direction, so
            // zero and readings share the probe correction.
            Nullen(Abl.AktPos + D.TasterOffsetPlusDurchmesser(Action == tAction.aUp || Action == tAction.aUpPause, false));
        }

        /// <summary>
        /// Zeroes at a random 0 to 99 and feeds 100 random positions from -50 to 49 through
        /// NewZVal; callers set Action to a running state first so the readings are not ignored.
        /// </summary>
        private void DemoValues()
        {
            Nullen(Abl.rnd.Next(100));

            for (int i = 0; i < 100; ++i)
            {
                Abl.AktPos = -50 + Abl.rnd.Next(100);
                NewZVal();
            }
        }

        private void ButtonNachOben_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // A new upward run is accepted only when idle or when resuming an upward pause.
            // Starting fresh clears the labels, Min, Max and the zero, so the operator has to
            // zero again before Min and Max are collected.
            if (Action != tAction.aNone && Action != tAction.aUpPause) return;
            if (Action != tAction.aUpPause )
            {
                Reset();
                NullDefined = false;
                Tools.Buttons.ShowButtonAktive(ButtonNachOben, true,true);
            }
            Action = tAction.aUp;
            // Tells the sequencer which probing task to run next; the call to NewZVal for each
            // position is driven from there.
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenObenOhneStop;
            if (D.Demo) DemoValues();
        }

        private void ButtonNachUnten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Mirrors ButtonNachOben_Click for the downward direction.
            if (Action != tAction.aNone && Action != tAction.aDownPause) return;
            if (Action != tAction.aDownPause)
            {
                Reset();
                NullDefined = false;
                Tools.Buttons.ShowButtonAktive(ButtonNachUnten,true,true);
            }
            Action = tAction.aDown;
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUntenOhneStop;
            if (D.Demo) DemoValues();
        }

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Action == tAction.aNone) return;
            // A stop counts as a finished measurement only if at least one extreme was collected.
            if (Min != int.MaxValue) MessungBeendet = true;
            EnabButtonOk();
            Abl.Abort();
            Action = tAction.aNone;
            Tools.Buttons.ShowLastButtonInAktive();
            Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);
        }


        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Action == tAction.aNone) return;

            // Pause toggles between a running state and its paused twin; after the first if
            // changes Action, the second if no longer matches, so one click changes the state
            // once.
            if (Action == tAction.aUp || Action == tAction.aDown)
            {
                Tools.Buttons.ShowButtonAktive(ButtonPause, true, false);
                if (Action == tAction.aUp) Action = tAction.aUpPause;
                if (Action == tAction.aDown) Action = tAction.aDownPause;
            } else if (Action == tAction.aUpPause || Action == tAction.aDownPause )
            {
                Tools.Buttons.ShowButtonAktive(ButtonPause, false, false);
                if (Action == tAction.aUpPause)
                {
                    Action = tAction.aUp;
                }
                if (Action == tAction.aDownPause)
                {
                    Action = tAction.aDown;
                }
            }
        }

        private void ButtonREL_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // The labels switch to the new mode only with the next reading, when NewZVal sees the
            // static MinMaxAbsolut differ from D.MinMaxAbsolut.
            D.MinMaxAbsolut = false;
            Tools.Buttons.ShowButtonAktive(ButtonREL, !D.MinMaxAbsolut, false);
            Tools.Buttons.ShowButtonAktive(ButtonABS, D.MinMaxAbsolut, false);
        }

        private void ButtonABS_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.MinMaxAbsolut = true;
            Tools.Buttons.ShowButtonAktive(ButtonREL, !D.MinMaxAbsolut, false);
            Tools.Buttons.ShowButtonAktive(ButtonABS, D.MinMaxAbsolut, false);
        }

        private void CanvasLowerMenüleiste_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            D.ShowHelp(sender, e);
        }
    }
}
