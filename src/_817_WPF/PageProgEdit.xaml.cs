/*
 * Edits a measuring program as a vertical list of row canvases in StackPanel, between a leading
 * child at index 0 and a trailing child at the last index. ProgLoad reads Prog.LstProg, and
 * FillEditorFromList turns each entry into a clone of a row template. HandleOk writes the rows
 * back through FillListFromEditor and then calls Prog.Save. Each row keeps its D.tMesswertTyp as
 * an integer in its Uid, and every pass over the panel reads the type from there. Dragging a
 * toolbox image adds a row and a row's delete image removes it; both then call UpdateIds to
 * renumber steps and shift references.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xaml;
using MessageBox = System.Windows.MessageBox;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für PageProgEdit.xaml
    /// </summary>
    public partial class PageProgEdit : Page
    {
        /// <summary>
        /// One-shot refresh: each tick renumbers all rows with UpdateIds(1, 0) and then stops the
        /// timer, so one Start gives one refresh about a second later.
        /// </summary>
        System.Windows.Threading.DispatcherTimer TimerRefresh = new System.Windows.Threading.DispatcherTimer();
        string ProgName = "";
        /// <summary>
        /// Row type of the toolbox image being dragged. ImageProg_PreviewMouseLeftButtonDown sets
        /// it, and the drop handler reads it to build the new row and to pick the Diff for
        /// UpdateIds.
        /// </summary>
        public D.tMesswertTyp NewMT = D.tMesswertTyp.mtNone_;

        /// <summary>
        /// Program entries last read or built here. The Setup methods read P1, P2 or PD when a row
        /// is built without defaults, so FillEditorFromList must assign the matching field just
        /// before it creates that row. PH is written back as the first list entry on save.
        /// </summary>
        private Prog.sHeader PH;
        private Prog.sEinMesspunkt P1Alt;
        private Prog.sEinMesspunktNeu P1;
        private Prog.sZweiMesspunkte P2;
        private Prog.sDelay PD;
        private Prog.sOhneWert PO;
        /// <summary>
        /// Panel height captured at construction. CtrlStackPanelHeight never sets the panel lower
        /// than this, so the panel always fills at least its visible area.
        /// </summary>
        double StackPanelVisHeight;
        /// <summary>
        /// Row canvas most recently cloned. CreateCanvasProgZeileCopy fills it, and the Setup
        /// methods and SetupTextBoxButton work on it, so it must be inserted into the panel before
        /// the next clone replaces it.
        /// </summary>
        System.Windows.UIElement CanvasProgZeileCopy;
        /// <summary>
        /// Which editor is open: NumEditing for the numeric pad, Editing for the text keyboard.
        /// HandleOk and HandleCancel check these flags so that Ok or Cancel first closes the open
        /// editor and keeps the page open.
        /// </summary>
        private bool NumEditing = false;
        private bool Editing = false;
        /// <summary>
        /// Mouse position relative to the window at drag start, and the dragged image's margin at
        /// that moment. The move handler adds the mouse delta to OldMargin1.
        /// </summary>
        System.Windows.Point startPoint;
        System.Windows.Thickness OldMargin1;
        System.Windows.Thickness OldMargin2;

        /// <summary>
        /// Clone of the toolbox image that follows the mouse during a drag. It is added to MainGrid
        /// on mouse-down and removed on drop.
        /// </summary>
        System.Windows.Controls.Image ImageCopy1 = new System.Windows.Controls.Image();
        System.Windows.Controls.Image ImageCopy2 = new System.Windows.Controls.Image();
        /// <summary>
        /// True from mouse-down on a toolbox image until its drop is handled. The button-up handler
        /// returns at once when it is false, so one drag inserts at most one row.
        /// </summary>
        bool ImageStepMove = false;
        /// <summary>
        /// Minus lets the pad take a sign and changes where StartNumEditing places it. Vk and Nk
        /// are the integer and decimal digit limits for value fields. Nk comes from the resolution
        /// and unit in effect when the page is built.
        /// </summary>
        bool Minus = true;
        int Vk = 5;
        int Nk = D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk;


        /// <summary>
        /// Hides the toolbox, tool canvas, name box, wait canvas and coordinate labels, and wires
        /// the refresh timer with a one-second interval.
        /// </summary>
        public PageProgEdit()
        {
            InitializeComponent();
            StackPanelVisHeight = StackPanel.Height;

            StackPanelWerkzeug.Visibility = System.Windows.Visibility.Hidden;
            CanvasWerkzeug.Visibility = System.Windows.Visibility.Hidden;
            TextBoxNamen.Visibility = System.Windows.Visibility.Hidden;
            ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Hidden;

            // Moves the ISO button and its text box onto the plus/minus button's place in the
            // template, so every cloned two-point row has them there. SetTolArt never shows both
            // at once.
            System.Windows.Controls.Canvas.SetLeft(ButtonTolAbstandISO, System.Windows.Controls.Canvas.GetLeft(ButtonTolAbstandPM));
            System.Windows.Controls.Canvas.SetLeft(TextBoxTolAbstandISO, System.Windows.Controls.Canvas.GetLeft(ButtonTolAbstandPM) + 5);

            TimerRefresh.Tick += TimerRefresh_Tick;
            TimerRefresh.Interval = new TimeSpan(0, 0, 0, 1);

            LabelX.Visibility = System.Windows.Visibility.Hidden;
            LabelY.Visibility = System.Windows.Visibility.Hidden;
            CanvasBitteWarten.Visibility = System.Windows.Visibility.Hidden;
        }


        public void TimerRefresh_Tick(object sender, System.EventArgs e)
        {
            UpdateIds(1, 0);

            TimerRefresh.Stop();
        }


        /// <summary>
        /// Translates the page's child controls once the page has loaded.
        /// </summary>
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }


        /// <summary>
        /// Shows the name on ButtonNamen, loads the stored program into Prog.LstProg, builds the
        /// rows and sizes the panel. Always returns true. It must run before HandleOk, because
        /// saving reuses the header PH read here.
        /// </summary>
        public bool ProgLoad(string _ProgName)
        {
            ProgName = _ProgName;
            ButtonNamen.Content = ProgName;

            Prog.Load(ProgName);
            FillEditorFromList();
            CtrlStackPanelHeight();

            return true;
        }


        /// <summary>
        /// Returns false when Cancel only closed an open pad or keyboard, dropping its input.
        /// Returns true when nothing was being edited, so the caller may leave the page. The pad is
        /// checked before the keyboard.
        /// </summary>
        public bool HandleCancel()
        {
            if (NumEditing)
            {
                HandleNumEditingCancel();
                return false;
            }
            else if (Editing)
            {
                HandleEditingCancel();
                return false;
            }
            else
                return true;
        }


        /// <summary>
        /// Same order as HandleCancel, but the open editor's input is confirmed. Only when nothing
        /// is being edited does it rebuild Prog.LstProg from the rows, save it and return true.
        /// </summary>
        public bool HandleOk()
        {
            if (NumEditing)
            {
                HandleNumEditingOk();
                return false;
            }
            else if (Editing)
            {
                HandleEditingOk();
                return false;
            }
            else
            {
                FillListFromEditor();
                // After a rename, the program is saved under the new name and the stored one under
                // the old name is deleted. Prog.Delete runs before ProgName changes, because it
                // needs the old name.
                if (ProgName != ButtonNamen.Content.ToString())
                {
                    Prog.Delete(ProgName);
                    ProgName = ButtonNamen.Content.ToString();
                }
                Prog.Save(ProgName);

                return true;
            }
        }


        /// <summary>
        /// Hides the text box over the edited button and the pad without running the enter
        /// delegate, so the button keeps its old content.
        /// </summary>
        private void HandleNumEditingCancel()
        {
            Tools.Edit.NT.TB.Visibility = System.Windows.Visibility.Hidden;
            Tools.Edit.HideNumTast();
            D.PreventFocusLost = false;
            NumEditing = false;
        }


        /// <summary>
        /// Runs the enter delegate that the click handler set when the pad was opened; that
        /// delegate writes the value to the button.
        /// </summary>
        private void HandleNumEditingOk()
        {
            Tools.Edit.NT.EnterDelegate();
            Tools.Edit.HideNumTast();
            NumEditing = false;
        }


        private void HandleEditingCancel()
        {
            Tools.Edit.T.TB.Visibility = System.Windows.Visibility.Hidden;
            Tools.Edit.HideTastatur();
            D.PreventFocusLost = false;
            Editing = false;
        }


        /// <summary>
        /// Editing stays true when the enter delegate rejects the text, for example an unknown ISO
        /// code, so the keyboard stays open for a correction.
        /// </summary>
        private bool HandleEditingOk()
        {
            if (Tools.Edit.T.HandleEnterDelegate())
            {
                Editing = false;
                return true;
            }
            else
                return false;
        }


        public void CloseCancel()
        {

        }


        public void CloseOk()
        {

        }


        /// <summary>
        /// Builds one row per program entry. The header entry only sets the header buttons and
        /// makes no row. Every other entry is cast into its matching field, and then a row is
        /// created from that field and inserted just before the trailing child, so rows keep list
        /// order.
        /// </summary>
        private void FillEditorFromList()
        {
            int NewId;
            int VerifyId = 0;
            D.tMesswertTyp MT;
            bool b = false;
            ImageProgNullpunktFahrt.Visibility = System.Windows.Visibility.Visible;
            ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Hidden;
            // Programs with more than 50 entries show the wait canvas while rows are built.
            // D.Refresh on the panel is called only for the first ten entries.
            if (Prog.LstProg.Count > 50) CanvasBitteWarten.Visibility = System.Windows.Visibility.Visible;

            for (int i = 0; i < Prog.LstProg.Count; i++)
            {
                if (i < 10) D.Refresh(StackPanel);
                if (Prog.LstProg[i] is Prog.sHeader)
                {
                    PH = (Prog.sHeader)Prog.LstProg[i];
                    Tools.Buttons.SetOkButtonWithUid(ButtonSaveInMwList, PH.SaveInMwList);
                    ButtonSaveAs.Content = Prog.sSave[(int)PH.SaveAs];
                }
                else
                {
                    if (Prog.LstProg[i] is Prog.sEinMesspunkt)
                    {
                        // An entry of the older single-point type becomes a sEinMesspunktNeu with
                        // both calculation references 0, so it is shown and later saved in the
                        // newer form. A reference of 0 selects nothing, because the choice lists
                        // start at 001.
                        P1Alt = (Prog.sEinMesspunkt)Prog.LstProg[i];
                        MT = P1Alt.MesswertTyp;
                        P1 = new Prog.sEinMesspunktNeu { CalcIdx1 = 0, CalcIdx2 = 0, MesswertTyp = P1Alt.MesswertTyp, Pos = P1Alt.Pos };
                    }
                    else if (Prog.LstProg[i] is Prog.sEinMesspunktNeu)
                    {
                        P1 = (Prog.sEinMesspunktNeu)Prog.LstProg[i];
                        MT = P1.MesswertTyp;
                    }
                    else if (Prog.LstProg[i] is Prog.sZweiMesspunkte)
                    {
                        P2 = (Prog.sZweiMesspunkte)Prog.LstProg[i];
                        MT = P2.MesswertTyp;
                    }
                    else if (Prog.LstProg[i] is Prog.sOhneWert)
                    {
                        PO = (Prog.sOhneWert)Prog.LstProg[i];
                        MT = PO.MesswertTyp;
                        // A stored drive-to-zero entry disables its toolbox image, just as
                        // dropping one does, so no second one can be dragged in.
                        if (MT == D.tMesswertTyp.mtNullpunktFahrt)
                        {
                            ImageProgNullpunktFahrt.Visibility = System.Windows.Visibility.Hidden;
                            ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    else if (Prog.LstProg[i] is Prog.sDelay)
                    {
                        PD = (Prog.sDelay)Prog.LstProg[i];
                        MT = PD.MesswertTyp;
                    }
                    else
                    {
                        // An entry of unknown type gets mtNone_ and sets b, so its row is built
                        // with defaults. mtNone_ falls back to the single-point template and gets
                        // no setup.
                        MT = D.tMesswertTyp.mtNone_;
                        b = true;
                    }

                    // NewId - 1 is the trailing child's index, so the row goes right after the
                    // rows built so far, and the setup's calculation lists hold exactly the rows
                    // above it. Example: leading child, two rows and trailing child give Count 4,
                    // so the new row goes in at index 3.
                    NewId = StackPanel.Children.Count;

                    CreateCanvasProgZeileCopy(NewId - 1, MT, b);

                    StackPanel.Children.Insert(NewId - 1, CanvasProgZeileCopy);
                    // VerifyId carries the running step number from row to row. Diff 0 leaves the
                    // calculation selections just taken from the entry untouched.
                    UpdateId(NewId - 1, ref VerifyId, 1, 0);
                }
            }

            StackPanel.Visibility = System.Windows.Visibility.Visible;
            UpdateIds(1, 0);
            CanvasBitteWarten.Visibility = System.Windows.Visibility.Hidden;
        }


        /// <summary>
        /// Rebuilds Prog.LstProg from the panel. The header comes first, with its save-in-list flag
        /// read from its button, then one entry per row from index 1 to Count - 2 in panel order. A
        /// row whose Uid matches no case adds nothing. Values are read from button captions, so
        /// only confirmed input is saved.
        /// </summary>
        private void FillListFromEditor()
        {
            int ChildrenCount;
            System.Windows.Controls.Canvas C;
            D.tMesswertTyp MT;

            Prog.LstProg.Clear();

            PH.SaveInMwList = Tools.Buttons.GetOkButtonUid(ButtonSaveInMwList);
            Prog.LstProg.Add(PH);
            ChildrenCount = StackPanel.Children.Count;

            for (int i = 1; i < ChildrenCount - 1; i++)
            {
                C = StackPanel.Children[i] as System.Windows.Controls.Canvas;
                MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);

                switch (MT)
                {
                    case D.tMesswertTyp.mtDistanz:
                    case D.tMesswertTyp.mtSymmetrie:
                    case D.tMesswertTyp.mtAntastenUnten:
                    case D.tMesswertTyp.mtAntastenOben:
                    case D.tMesswertTyp.mtBohrungOben:
                    case D.tMesswertTyp.mtBohrungUnten:
                    case D.tMesswertTyp.mtWelleVonUnten:
                    case D.tMesswertTyp.mtWelleVonOben:
                    case D.tMesswertTyp.mtBohrungMitte:
                        P1 = CreateProgEinMesspunktFromCanvas(MT, C);
                        Prog.LstProg.Add(P1);
                        break;

                    case D.tMesswertTyp.mtBohrungDurchm:
                    case D.tMesswertTyp.mtWelle:
                    case D.tMesswertTyp.mtNut:
                    case D.tMesswertTyp.mtSteg:
                        P2 = CreateProgZweiMesspunkteFromCanvas(MT, C);
                        Prog.LstProg.Add(P2);
                        break;

                    case D.tMesswertTyp.mtNullpunkt:
                    case D.tMesswertTyp.mtNullpunktFahrt:
                        PO = CreateProgOhneWertFromCanvas(MT, C);
                        Prog.LstProg.Add(PO);
                        break;

                    case D.tMesswertTyp.mtDelay:
                        PD = CreateProgDelayFromCanvas(MT, C);
                        Prog.LstProg.Add(PD);
                        break;
                }
            }
        }


        /// <summary>
        /// Maps the toolbox image that was pressed to a row type. An image with no match leaves
        /// NewMT unchanged. The "von unten" images map to the "Oben" types, and the "von oben"
        /// images to the "Unten" types.
        /// </summary>
        private void SetNewMTTypeFromImage(System.Windows.Controls.Image Img)
        {
            if (Img == ImageProgAntastenVonUnten) NewMT = D.tMesswertTyp.mtAntastenOben;
            else if (Img == ImageProgAntastenVonOben) NewMT = D.tMesswertTyp.mtAntastenUnten;
            else if (Img == ImageProgBohrung) NewMT = D.tMesswertTyp.mtBohrungDurchm;
            else if (Img == ImageProgWelle) NewMT = D.tMesswertTyp.mtWelle;
            else if (Img == ImageProgBohrungVonUnten) NewMT = D.tMesswertTyp.mtBohrungOben;
            else if (Img == ImageProgBohrungVonOben) NewMT = D.tMesswertTyp.mtBohrungUnten;
            else if (Img == ImageProgWelleVonUnten) NewMT = D.tMesswertTyp.mtWelleVonOben;
            else if (Img == ImageProgWelleVonOben) NewMT = D.tMesswertTyp.mtWelleVonUnten;
            else if (Img == ImageProgNut) NewMT = D.tMesswertTyp.mtNut;
            else if (Img == ImageProgSteg) NewMT = D.tMesswertTyp.mtSteg;
            else if (Img == ImageProgCalcDistanz) NewMT = D.tMesswertTyp.mtDistanz;
            else if (Img == ImageProgCalcSymmetrie) NewMT = D.tMesswertTyp.mtSymmetrie;
            else if (Img == ImageProgDelay) NewMT = D.tMesswertTyp.mtDelay;
            else if (Img == ImageProgWNullpunkt) NewMT = D.tMesswertTyp.mtNullpunkt;
            else if (Img == ImageProgBohrungMitte) NewMT = D.tMesswertTyp.mtBohrungMitte;
            else if (Img == ImageProgNullpunktFahrt) NewMT = D.tMesswertTyp.mtNullpunktFahrt;
        }

        /// <summary>
        /// Starts a drag from the toolbox. In help mode the press only shows help. Otherwise it
        /// records the row type, the start point and the image margin, then puts a copy of the
        /// image into MainGrid to follow the mouse.
        /// </summary>
        private void ImageProg_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            SetNewMTTypeFromImage(sender as System.Windows.Controls.Image);

            startPoint = e.GetPosition(null);
            OldMargin1 = (sender as System.Windows.Controls.Image).Margin;
            OldMargin2 = (sender as System.Windows.Controls.Image).Margin;
            OldMargin2.Top = OldMargin2.Top + 163;


            // A WPF element can have only one parent, so the XAML round trip makes a separate
            // copy. Event handlers are not part of the written XAML, so the move and up handlers
            // are attached to the copy here.
            string s1 = System.Windows.Markup.XamlWriter.Save(sender as System.Windows.Controls.Image);
            ImageCopy1 = System.Windows.Markup.XamlReader.Parse(s1) as System.Windows.Controls.Image;

            MainGrid.Children.Add(ImageCopy1);

            ImageCopy1.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(ImageProg_PreviewMouseMove);
            ImageCopy1.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ImageProg_PreviewMouseLeftButtonUp);

            ImageStepMove = true;
        }


        /// <summary>
        /// While the left button is down, the copy's margin is the start margin moved by the mouse
        /// delta. Example: a start margin of left 40, top 600 and a move of (+120, -300) give left
        /// 160, top 300. The same values go to the hidden LabelX and LabelY.
        /// </summary>
        private void ImageProg_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point mousePos = e.GetPosition(null);
            System.Windows.Vector diff = mousePos - startPoint;

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                System.Windows.Thickness t = OldMargin1;
                t.Left = t.Left + diff.X;
                t.Top = t.Top + diff.Y;
                ImageCopy1.Margin = t;

                LabelX.Content = t.Left.ToString();
                LabelY.Content = t.Top.ToString();
            }
        }


        /// <summary>
        /// Ends a drag: removes the copy, works out the panel index for the new row from where it
        /// was dropped, inserts a default row of type NewMT there, resizes the panel, renumbers,
        /// and scrolls for drops onto the menu bar.
        /// </summary>
        private void ImageProg_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!ImageStepMove) return;

            int InsertIndex;
            bool Nullpunkt = false;
            bool Ende = false;

            ImageStepMove = false;
            MainGrid.Children.Remove(ImageCopy1);

            // A drop below the top of the lower menu bar appends the row before the trailing child
            // and scrolls to the bottom. A drive-to-zero row goes to index 1 wherever it is
            // dropped, and its toolbox image is swapped for the disabled one.
            if (ImageCopy1.Margin.Top > CanvasLowerMenüleiste.Margin.Top)
            {
                if (NewMT == D.tMesswertTyp.mtNullpunktFahrt)
                {
                    InsertIndex = 1;
                    ImageProgNullpunktFahrt.Visibility = System.Windows.Visibility.Hidden;
                    ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Visible;
                    Nullpunkt = true;
                }
                else
                {
                    InsertIndex = StackPanel.Children.Count - 1;
                    Ende = true;
                }
            }
            else
            {
                if (NewMT == D.tMesswertTyp.mtNullpunktFahrt)
                {
                    InsertIndex = 1;
                    ImageProgNullpunktFahrt.Visibility = System.Windows.Visibility.Hidden;
                    ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // The drop height is the copy's top margin plus the scroll offset, so rows
                    // scrolled out of view count. When this gives index 1 and the first row is a
                    // drive-to-zero row, the new row goes after it, which keeps the drive-to-zero
                    // row first.
                    InsertIndex = GetProgZeilePosIdx((int)ImageCopy1.Margin.Top + ScrollViewer.VerticalOffset);
                    if (InsertIndex == 1)
                    {
                        if (InsertIndex < (StackPanel.Children.Count - 1))
                        {
                            System.Windows.Controls.Canvas C = StackPanel.Children[InsertIndex] as System.Windows.Controls.Canvas;
                            D.tMesswertTyp MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);
                            if (MT == D.tMesswertTyp.mtNullpunktFahrt)
                            {
                                InsertIndex++;
                            }
                        }
                    }
                }
            }

            // The insert index passed here also sets which earlier rows the new row's calculation
            // lists offer.
            CreateCanvasProgZeileCopy(InsertIndex);
            StackPanel.Children.Insert(InsertIndex, CanvasProgZeileCopy);
            CtrlStackPanelHeight();

            // Diff 1 shifts the calculation references that point at or beyond the insert position
            // by one; a zero-point or delay row gets no number and shifts nothing.
            UpdateIds(InsertIndex, Prog.MesswertTypForIdx(NewMT) ? 1 : 0);

            if (Nullpunkt) ScrollViewer.ScrollToTop();
            if (Ende) ScrollViewer.ScrollToBottom();
        }


        /// <summary>
        /// Renumbers all rows and, when Diff is 1 or -1, remaps references in calculation rows.
        /// Each row with a visible index label gets the next number as 001, 002 and so on;
        /// zero-point and delay labels are hidden on every pass and skipped. Each row's Uid must be
        /// one of the listed types, because the label found is used without a null check.
        /// </summary>
        public void UpdateIds(int FromIdx, int Diff)
        {
            int i;
            int ChildrenCount;
            int Idx = 0;
            D.tMesswertTyp MT = D.tMesswertTyp.mtNone_;
            System.Windows.Controls.Canvas C = null;
            System.Windows.Controls.Label LabelIdx;

            ChildrenCount = StackPanel.Children.Count;

            // The references hold step numbers, which skip zero-point and delay rows, so the panel
            // row FromIdx is turned into the step number it has or would have.
            int Nr = 1;
            for (i = 1; i < FromIdx; i++)
                if (Prog.MesswertTypForIdx((D.tMesswertTyp)Convert.ToInt32(StackPanel.Children[i].Uid))) Nr++;
            FromIdx = Nr;

            for (i = 1; i < ChildrenCount - 1; i++)
            {
                LabelIdx = null;
                C = StackPanel.Children[i] as System.Windows.Controls.Canvas;
                MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);
                switch (MT)
                {
                    case D.tMesswertTyp.mtDistanz:
                    case D.tMesswertTyp.mtSymmetrie:
                    case D.tMesswertTyp.mtAntastenUnten:
                    case D.tMesswertTyp.mtAntastenOben:
                    case D.tMesswertTyp.mtBohrungOben:
                    case D.tMesswertTyp.mtBohrungUnten:
                    case D.tMesswertTyp.mtWelleVonUnten:
                    case D.tMesswertTyp.mtWelleVonOben:
                    case D.tMesswertTyp.mtBohrungMitte:
                        LabelIdx = C.FindName("LblIdxEinMesspunkt") as System.Windows.Controls.Label;
                        break;

                    case D.tMesswertTyp.mtBohrungDurchm:
                    case D.tMesswertTyp.mtWelle:
                    case D.tMesswertTyp.mtNut:
                    case D.tMesswertTyp.mtSteg:
                        LabelIdx = C.FindName("LblIdxZweiMesspunkte") as System.Windows.Controls.Label;
                        break;

                    case D.tMesswertTyp.mtNullpunkt:
                    case D.tMesswertTyp.mtNullpunktFahrt:
                        LabelIdx = C.FindName("LblIdxNullpunkt") as System.Windows.Controls.Label;
                        LabelIdx.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case D.tMesswertTyp.mtDelay:
                        LabelIdx = C.FindName("LblIdxDelay") as System.Windows.Controls.Label;
                        LabelIdx.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }

                if (LabelIdx.Visibility == System.Windows.Visibility.Visible)
                {
                    Idx++;
                    LabelIdx.Content = Idx.ToString("000");
                }

                // With Diff 0 the selections stay as they are. Otherwise each calculation row's
                // two lists are rebuilt from the rows above index i, and its selections are
                // shifted relative to step FromIdx.
                if (Diff != 0)
                    if (Prog.MesswertTypIsCalc(MT))
                    {
                        System.Windows.Controls.ComboBox ComboBoxCalcIdx1;
                        ComboBoxCalcIdx1 = C.FindName("ComboBoxCalcIdx1") as System.Windows.Controls.ComboBox;
                        UpdateComboBoxFromStackPanel(FromIdx, i, ComboBoxCalcIdx1, Diff);
                        System.Windows.Controls.ComboBox ComboBoxCalcIdx2;
                        ComboBoxCalcIdx2 = C.FindName("ComboBoxCalcIdx2") as System.Windows.Controls.ComboBox;
                        UpdateComboBoxFromStackPanel(FromIdx, i, ComboBoxCalcIdx2, Diff);
                    }
            }
        }

        /// <summary>
        /// Single-row form of UpdateIds, used while loading. Idx is the caller's running step
        /// number, raised when this row's label is visible. FromIdx is passed on as a step number
        /// without the panel-to-step conversion that UpdateIds does.
        /// </summary>
        public void UpdateId(int ChildIdx, ref int Idx, int FromIdx, int Diff)
        {
            System.Windows.Controls.Label LabelIdx;
            D.tMesswertTyp MT = D.tMesswertTyp.mtNone_;
            LabelIdx = null;
            System.Windows.Controls.Canvas C = null;
            C = StackPanel.Children[ChildIdx] as System.Windows.Controls.Canvas;
            MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);
            switch (MT)
            {
                case D.tMesswertTyp.mtDistanz:
                case D.tMesswertTyp.mtSymmetrie:
                case D.tMesswertTyp.mtAntastenUnten:
                case D.tMesswertTyp.mtAntastenOben:
                case D.tMesswertTyp.mtBohrungOben:
                case D.tMesswertTyp.mtBohrungUnten:
                case D.tMesswertTyp.mtWelleVonUnten:
                case D.tMesswertTyp.mtWelleVonOben:
                case D.tMesswertTyp.mtBohrungMitte:
                    LabelIdx = C.FindName("LblIdxEinMesspunkt") as System.Windows.Controls.Label;
                    break;

                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtWelle:
                case D.tMesswertTyp.mtNut:
                case D.tMesswertTyp.mtSteg:
                    LabelIdx = C.FindName("LblIdxZweiMesspunkte") as System.Windows.Controls.Label;
                    break;

                case D.tMesswertTyp.mtNullpunkt:
                case D.tMesswertTyp.mtNullpunktFahrt:
                    LabelIdx = C.FindName("LblIdxNullpunkt") as System.Windows.Controls.Label;
                    LabelIdx.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case D.tMesswertTyp.mtDelay:
                    LabelIdx = C.FindName("LblIdxDelay") as System.Windows.Controls.Label;
                    LabelIdx.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }

            if (LabelIdx.Visibility == System.Windows.Visibility.Visible)
            {
                Idx = Idx + 1;
                LabelIdx.Content = Idx.ToString("000");
            }

            if (Diff != 0)
                if (Prog.MesswertTypIsCalc(MT))
                {
                    System.Windows.Controls.ComboBox ComboBoxCalcIdx1;
                    ComboBoxCalcIdx1 = C.FindName("ComboBoxCalcIdx1") as System.Windows.Controls.ComboBox;
                    UpdateComboBoxFromStackPanel(FromIdx, ChildIdx, ComboBoxCalcIdx1, Diff);
                    System.Windows.Controls.ComboBox ComboBoxCalcIdx2;
                    ComboBoxCalcIdx2 = C.FindName("ComboBoxCalcIdx2") as System.Windows.Controls.ComboBox;
                    UpdateComboBoxFromStackPanel(FromIdx, ChildIdx, ComboBoxCalcIdx2, Diff);
                }
        }

        /// <summary>
        /// Keeps a reference on the same step after a row is inserted or deleted. It reads the
        /// current choice (0 when none), rebuilds the list, and selects again. With -1, a reference
        /// to deleted step FromIdx is cleared and later ones drop by one. With 1, references at or
        /// after FromIdx rise by one. Example: a new step 3 turns 003 into 004, while 002 stays.
        /// </summary>
        private void UpdateComboBoxFromStackPanel(int FromIdx, int Idx, System.Windows.Controls.ComboBox CB, int Diff)
        {
            int ID = 0;

            if (CB.SelectedItem != null) ID = D.StrToInt32(CB.SelectedItem.ToString());

            FillComboBoxWithIdxsForCalcFromStackPanel(Idx, CB);

            if (Diff == -1)
            {
                if (ID == FromIdx)
                {
                    // Setting SelectedItem to "" or to text that is not in the rebuilt list leaves
                    // the box with no selection. A missing reference formats as "000", which never
                    // appears in the list.
                    CB.SelectedItem = "";
                }
                else if (ID > FromIdx)
                {
                    ID = ID + Diff;
                    CB.SelectedItem = ID.ToString("000");
                }
                else
                {
                    CB.SelectedItem = ID.ToString("000");
                }
            }
            else if (Diff == 1)
            {
                if (ID >= FromIdx)
                {
                    ID = ID + Diff;
                    CB.SelectedItem = ID.ToString("000");
                }
                else
                {
                    CB.SelectedItem = ID.ToString("000");
                }
            }
        }

        /// <summary>
        /// Lists the step numbers of rows above panel index UntilIdx that a calculation row may
        /// refer to. The counter rises for every row that has a step number, but only rows usable
        /// in calculations are added, so each entry keeps its row's own step number. Example: three
        /// numbered rows where only the first and third are usable give 001 and 003. UntilIdx 1
        /// gives an empty list.
        /// </summary>
        public void FillComboBoxWithIdxsForCalcFromStackPanel(int UntilIdx, System.Windows.Controls.ComboBox CB)
        {
            int i;
            System.Windows.Controls.Canvas C;
            D.tMesswertTyp MT;
            CB.Items.Clear();
            int Idx = 0;

            for (i = 1; i < UntilIdx; i++)
            {
                C = StackPanel.Children[i] as System.Windows.Controls.Canvas;
                MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);
                if (Prog.MesswertTypForCalc(MT))
                {
                    Idx++;
                    CB.Items.Add(Idx.ToString("000"));
                }
                else if (Prog.MesswertTypForIdx(MT))
                {
                    Idx++;
                }
            }
        }

        /// <summary>
        /// Builds a fresh row of the dragged type NewMT with default values.
        /// </summary>
        private void CreateCanvasProgZeileCopy(int Idx)
        {
            CreateCanvasProgZeileCopy(Idx, NewMT, true);
        }

        /// <summary>
        /// Clones the template for MT through XAML serialization, stores the type in Uid, and runs
        /// the matching setup. With SetDefaults false, values come from P1, P2 or PD. Idx is used
        /// only by single-point rows, to fill their calculation lists. A type outside the cases
        /// gets the single-point template and no setup.
        /// </summary>
        private void CreateCanvasProgZeileCopy(int Idx, D.tMesswertTyp MT, bool SetDefaults)
        {
            object C = GetCanvasTypeProgZeile(MT);

            var s = System.Windows.Markup.XamlWriter.Save(C);
            CanvasProgZeileCopy = System.Windows.Markup.XamlReader.Parse(s) as System.Windows.Controls.Canvas;
            // The Uid is where the row keeps its type. Every later pass reads it back with
            // Convert.ToInt32, so it must stay the enum's integer value.
            CanvasProgZeileCopy.Uid = ((int)MT).ToString();

            switch (MT)
            {
                case D.tMesswertTyp.mtDistanz:
                case D.tMesswertTyp.mtSymmetrie:
                case D.tMesswertTyp.mtAntastenUnten:
                case D.tMesswertTyp.mtAntastenOben:
                case D.tMesswertTyp.mtBohrungOben:
                case D.tMesswertTyp.mtBohrungUnten:
                case D.tMesswertTyp.mtWelleVonUnten:
                case D.tMesswertTyp.mtWelleVonOben:
                case D.tMesswertTyp.mtBohrungMitte:
                    SetupCanvasEinMesspunkt(Idx, MT, SetDefaults);
                    break;

                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtWelle:
                case D.tMesswertTyp.mtNut:
                case D.tMesswertTyp.mtSteg:
                    SetupCanvasZweiMesspunkte(MT, SetDefaults);
                    break;

                case D.tMesswertTyp.mtNullpunkt:
                case D.tMesswertTyp.mtNullpunktFahrt:
                    SetupCanvasNullpunkt(MT, SetDefaults);
                    break;

                case D.tMesswertTyp.mtDelay:
                    SetupCanvasDelay(MT, SetDefaults);
                    break;
            }
        }

        private void SetupCanvasEinMesspunkt(int Idx, D.tMesswertTyp MT)
        {
            SetupCanvasEinMesspunkt(Idx, MT, true);
        }

        /// <summary>
        /// Sets the step image from the matching toolbox image, hooks the tolerance kind and delete
        /// handlers, and adds pad text boxes to the four value buttons. Calculation types get lists
        /// of earlier steps; other types have those lists hidden. Values then come from defaults or
        /// from P1.
        /// </summary>
        private void SetupCanvasEinMesspunkt(int Idx, D.tMesswertTyp MT, bool SetDefaults)
        {
            System.Windows.Controls.Image I = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepEinMesspunkt") as System.Windows.Controls.Image;

            switch (MT)
            {
                case D.tMesswertTyp.mtAntastenOben:
                    I.Source = ImageProgAntastenVonUnten.Source;
                    break;

                case D.tMesswertTyp.mtAntastenUnten:
                    I.Source = ImageProgAntastenVonOben.Source;
                    break;

                case D.tMesswertTyp.mtBohrungOben:
                    I.Source = ImageProgBohrungVonUnten.Source;
                    break;

                case D.tMesswertTyp.mtBohrungUnten:
                    I.Source = ImageProgBohrungVonOben.Source;
                    break;

                case D.tMesswertTyp.mtWelleVonOben:
                    I.Source = ImageProgWelleVonUnten.Source;
                    break;

                case D.tMesswertTyp.mtWelleVonUnten:
                    I.Source = ImageProgWelleVonOben.Source;
                    break;

                case D.tMesswertTyp.mtDistanz:
                    I.Source = ImageProgCalcDistanz.Source;
                    break;

                case D.tMesswertTyp.mtSymmetrie:
                    I.Source = ImageProgCalcSymmetrie.Source;
                    break;

                case D.tMesswertTyp.mtBohrungMitte:
                    I.Source = ImageProgBohrungMitte.Source;
                    break;
            }

            System.Windows.Controls.Button B = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ButtonTolArt") as System.Windows.Controls.Button;
            B.Click += ButtonTolArtPos_Click;

            System.Windows.Controls.ComboBox CB;
            CB = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ComboBoxCalcIdx1") as System.Windows.Controls.ComboBox;
            System.Windows.Controls.ComboBox CB2;
            CB2 = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ComboBoxCalcIdx2") as System.Windows.Controls.ComboBox;
            if (Prog.MesswertTypIsCalc(MT))
            {
                FillComboBoxWithIdxsForCalcFromStackPanel(Idx, CB);
                FillComboBoxWithIdxsForCalcFromStackPanel(Idx, CB2);

                if (!SetDefaults)
                {
                    // When loading, stored references are selected by their "000" text. A
                    // reference that is not in the list, such as 0, leaves the box empty.
                    CB.SelectedItem = P1.CalcIdx1.ToString("000");
                    CB2.SelectedItem = P1.CalcIdx2.ToString("000");
                }
            }
            else
            {
                CB.Visibility = System.Windows.Visibility.Hidden;
                CB2.Visibility = System.Windows.Visibility.Hidden;
            }

            System.Windows.Controls.Button BS;
            System.Windows.Controls.TextBox TBS;
            SetupTextBoxButton("ButtonSoll", out BS, out TBS);

            System.Windows.Controls.Button BT1;
            System.Windows.Controls.TextBox TBT1;
            SetupTextBoxButton("ButtonTol1", out BT1, out TBT1);

            System.Windows.Controls.Button BT2;
            System.Windows.Controls.TextBox TBT2;
            SetupTextBoxButton("ButtonTol2", out BT2, out TBT2);

            System.Windows.Controls.Button BTPM;
            System.Windows.Controls.TextBox TBTPM;
            SetupTextBoxButton("ButtonTolPM", out BTPM, out TBTPM);

            System.Windows.Controls.Image ID = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepDeleteEinMesspunkt") as System.Windows.Controls.Image;
            ID.PreviewMouseLeftButtonUp += ImageProgStepDelete_PreviewMouseLeftButtonUp;

            if (SetDefaults)
            {
                // SetTolArt also sets which tolerance buttons are visible, so a default row shows
                // only the nominal field.
                SetTolArt(B, D.tTolArt.taOff);
                BS.Content = "";
                BT1.Content = "";
                BT2.Content = "";
                BTPM.Content = "";
            }
            else
            {
                SetTolArt(B, P1.Pos.TolArt);
                // Raw stored values become unit strings through DM.RohToUnitString.
                // CreateProgEinMesspunktFromCanvas reverses this with DM.UnitStringToRoh when
                // saving.
                BS.Content = DM.RohToUnitString(P1.Pos.Soll);
                BT1.Content = DM.RohToUnitString(P1.Pos.Tol1);
                BT2.Content = DM.RohToUnitString(P1.Pos.Tol2);
                BTPM.Content = DM.RohToUnitString(P1.Pos.TolPM);
            }
        }

        /// <summary>
        /// Puts a clone of TextBoxVorlage over the named button in the current row and links the
        /// pair through Tag: button.Tag is the text box and textBox.Tag is the button.
        /// StartNumEditing and the enter delegates find each other through these links. Example: a
        /// button at left 100, top 20, width 120 gets a box at left 106, top 27, width 108.
        /// </summary>
        private void SetupTextBoxButton(string Name, out System.Windows.Controls.Button Button, out System.Windows.Controls.TextBox TextBox)
        {
            Button = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName(Name) as System.Windows.Controls.Button;

            string s = System.Windows.Markup.XamlWriter.Save(TextBoxVorlage);
            TextBox = System.Windows.Markup.XamlReader.Parse(s) as System.Windows.Controls.TextBox;
            (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Children.Add(TextBox);

            System.Windows.Controls.Canvas.SetLeft(TextBox, System.Windows.Controls.Canvas.GetLeft(Button) + 6);
            System.Windows.Controls.Canvas.SetTop(TextBox, System.Windows.Controls.Canvas.GetTop(Button) + 7);
            TextBox.Width = Button.Width - 12;
            TextBox.Text = "";
            TextBox.Visibility = System.Windows.Visibility.Hidden;

            Button.Tag = TextBox;
            TextBox.Tag = Button;

            // The delay time button opens the pad with delay key rules (three integer digits, no
            // decimals). Every other value button uses the Vk/Nk limits and
            // TextBoxNumEnterDelegate.
            if (Name == "ButtonDelayTime")
            {
                Button.Click += ButtonDelayTime_Click;
                TextBox.KeyDown += TextBoxDelay_KeyDown;
            }
            else
            {
                Button.Click += ButtonSoll_Click;
                TextBox.KeyDown += TextBoxNum_KeyDown;
            }
        }

        /// <summary>
        /// Reads a single-point row back into an entry. The tolerance kind comes from the Uid that
        /// SetTolArt stores on the button, and the values come from the captions. The calculation
        /// references are the selected step numbers, or 0 when nothing is chosen.
        /// </summary>
        private Prog.sEinMesspunktNeu CreateProgEinMesspunktFromCanvas(D.tMesswertTyp MT, System.Windows.Controls.Canvas C)
        {
            Prog.sEinMesspunktNeu P;
            P = new Prog.sEinMesspunktNeu();

            System.Windows.Controls.Button B1 = C.FindName("ButtonTolArt") as System.Windows.Controls.Button;
            System.Windows.Controls.Button B2 = C.FindName("ButtonSoll") as System.Windows.Controls.Button;
            System.Windows.Controls.Button B3 = C.FindName("ButtonTol1") as System.Windows.Controls.Button;
            System.Windows.Controls.Button B4 = C.FindName("ButtonTol2") as System.Windows.Controls.Button;
            System.Windows.Controls.Button B5 = C.FindName("ButtonTolPM") as System.Windows.Controls.Button;

            P.MesswertTyp = MT;
            P.Pos.TolArt = (D.tTolArt)Tools.Buttons.GetButtonUid(B1);
            P.Pos.Soll = DM.UnitStringToRoh(B2.Content.ToString());
            P.Pos.Tol1 = DM.UnitStringToRoh(B3.Content.ToString());
            P.Pos.Tol2 = DM.UnitStringToRoh(B4.Content.ToString());
            P.Pos.TolPM = DM.UnitStringToRoh(B5.Content.ToString());

            if (Prog.MesswertTypIsCalc(MT))
            {
                System.Windows.Controls.ComboBox CB1 = C.FindName("ComboBoxCalcIdx1") as System.Windows.Controls.ComboBox;
                System.Windows.Controls.ComboBox CB2 = C.FindName("ComboBoxCalcIdx2") as System.Windows.Controls.ComboBox;
                P.CalcIdx1 = 0;
                P.CalcIdx2 = 0;
                if (CB1.SelectedItem != null) P.CalcIdx1 = D.StrToInt32(CB1.SelectedItem.ToString());
                if (CB2.SelectedItem != null) P.CalcIdx2 = D.StrToInt32(CB2.SelectedItem.ToString());
            }

            return P;
        }

        private void SetupCanvasZweiMesspunkte(D.tMesswertTyp MT)
        {
            SetupCanvasZweiMesspunkte(MT, true);
        }

        /// <summary>
        /// Two-point rows have a position group and a distance group, each with its own tolerance
        /// kind button and four value buttons. The distance group also has the ISO code. For Nut
        /// and Steg, the two group images are swapped for the symmetry and distance images.
        /// </summary>
        private void SetupCanvasZweiMesspunkte(D.tMesswertTyp MT, bool SetDefaults)
        {
            System.Windows.Controls.Image I = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepZweiMesspunkte") as System.Windows.Controls.Image;


            if ((MT == D.tMesswertTyp.mtSteg) || (MT == D.tMesswertTyp.mtNut))
            {
                System.Windows.Controls.Image S1 = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImgSollPos") as System.Windows.Controls.Image;
                System.Windows.Controls.Image S2 = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImgAbstand") as System.Windows.Controls.Image;
                S1.Source = ImgSymmetrie.Source;
                S2.Source = ImgDistanz.Source;
            }

            switch (MT)
            {
                case D.tMesswertTyp.mtBohrungDurchm:
                    I.Source = ImageProgBohrung.Source;
                    break;

                case D.tMesswertTyp.mtWelle:
                    I.Source = ImageProgWelle.Source;
                    break;

                case D.tMesswertTyp.mtNut:
                    I.Source = ImageProgNut.Source;
                    break;

                case D.tMesswertTyp.mtSteg:
                    I.Source = ImageProgSteg.Source;
                    break;
            }

            System.Windows.Controls.Button B1 = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ButtonTolArtPos") as System.Windows.Controls.Button;
            B1.Click += ButtonTolArtPos_Click;

            System.Windows.Controls.Button B2 = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ButtonTolArtAbstand") as System.Windows.Controls.Button;
            B2.Uid = 0.ToString();
            B2.Click += ButtonTolArtAbstand_Click;

            System.Windows.Controls.Button BPS;
            System.Windows.Controls.TextBox TBPS;
            SetupTextBoxButton("ButtonSollPos", out BPS, out TBPS);

            System.Windows.Controls.Button BPT1;
            System.Windows.Controls.TextBox TBPT1;
            SetupTextBoxButton("ButtonTolPos1", out BPT1, out TBPT1);

            System.Windows.Controls.Button BPT2;
            System.Windows.Controls.TextBox TBPT2;
            SetupTextBoxButton("ButtonTolPos2", out BPT2, out TBPT2);

            System.Windows.Controls.Button BPTPM;
            System.Windows.Controls.TextBox TBPTPM;
            SetupTextBoxButton("ButtonTolPosPM", out BPTPM, out TBPTPM);

            System.Windows.Controls.Button BAS;
            System.Windows.Controls.TextBox TBAS;
            SetupTextBoxButton("ButtonSollAbstand", out BAS, out TBAS);

            System.Windows.Controls.Button BAT1;
            System.Windows.Controls.TextBox TBAT1;
            SetupTextBoxButton("ButtonTolAbstand1", out BAT1, out TBAT1);

            System.Windows.Controls.Button BAT2;
            System.Windows.Controls.TextBox TBAT2;
            SetupTextBoxButton("ButtonTolAbstand2", out BAT2, out TBAT2);

            System.Windows.Controls.Button BATPM;
            System.Windows.Controls.TextBox TBATPM;
            SetupTextBoxButton("ButtonTolAbstandPM", out BATPM, out TBATPM);

            System.Windows.Controls.Button BATISO;
            System.Windows.Controls.TextBox TBATISO;
            // The ISO button and text box come with the template instead of from TextBoxVorlage,
            // so they are linked through Tag here the same way SetupTextBoxButton links the
            // others.
            BATISO = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ButtonTolAbstandISO") as System.Windows.Controls.Button;
            TBATISO = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("TextBoxTolAbstandISO") as System.Windows.Controls.TextBox;
            BATISO.Tag = TBATISO;
            TBATISO.Tag = BATISO;
            BATISO.Click += ButtonTolAbstandISO_Click;
            TBATISO.Visibility = System.Windows.Visibility.Hidden;
            TBATISO.KeyDown += TextBoxISO_KeyDown;

            System.Windows.Controls.Label LabelTolAbstandISO_U;
            System.Windows.Controls.Label LabelTolAbstandISO_O;
            LabelTolAbstandISO_U = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("LabelTolAbstandISO_U") as System.Windows.Controls.Label;
            LabelTolAbstandISO_O = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("LabelTolAbstandISO_O") as System.Windows.Controls.Label;

            System.Windows.Controls.Image ID = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepDeleteZweiMesspunkte") as System.Windows.Controls.Image;
            ID.PreviewMouseLeftButtonUp += ImageProgStepDelete_PreviewMouseLeftButtonUp;

            if (SetDefaults)
            {
                BPS.Content = "";
                BPT1.Content = "";
                BPT2.Content = "";
                BPTPM.Content = "";
                SetTolArt(B1, D.tTolArt.taOff);

                BAS.Content = "";
                BAT1.Content = "";
                BAT2.Content = "";
                BATPM.Content = "";
                BATISO.Content = "";
                SetTolArt(B2, D.tTolArt.taOff);
            }
            else
            {
                BPS.Content = DM.RohToUnitString(P2.Pos.Soll);
                BPT1.Content = DM.RohToUnitString(P2.Pos.Tol1);
                BPT2.Content = DM.RohToUnitString(P2.Pos.Tol2);
                BPTPM.Content = DM.RohToUnitString(P2.Pos.TolPM);
                SetTolArt(B1, P2.Pos.TolArt);

                BAS.Content = DM.RohToUnitString(P2.Abstand.Soll);
                BAT1.Content = DM.RohToUnitString(P2.Abstand.Tol1);
                BAT2.Content = DM.RohToUnitString(P2.Abstand.Tol2);
                BATPM.Content = DM.RohToUnitString(P2.Abstand.TolPM);
                // The ISO code is kept as plain text with no unit conversion.
                BATISO.Content = P2.Abstand.ISO;
                SetTolArt(B2, P2.Abstand.TolArt);
            }
        }

        /// <summary>
        /// Reads a two-point row back: both tolerance kinds from button Uids, eight raw values from
        /// captions through DM.UnitStringToRoh, and the ISO code as its caption text.
        /// </summary>
        private Prog.sZweiMesspunkte CreateProgZweiMesspunkteFromCanvas(D.tMesswertTyp MT, System.Windows.Controls.Canvas C)
        {
            Prog.sZweiMesspunkte P;
            P = new Prog.sZweiMesspunkte();

            System.Windows.Controls.Button BPT = C.FindName("ButtonTolArtPos") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BAT = C.FindName("ButtonTolArtAbstand") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BPS = C.FindName("ButtonSollPos") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BPT1 = C.FindName("ButtonTolPos1") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BPT2 = C.FindName("ButtonTolPos2") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BPTPM = C.FindName("ButtonTolPosPM") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BAS = C.FindName("ButtonSollAbstand") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BAT1 = C.FindName("ButtonTolAbstand1") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BAT2 = C.FindName("ButtonTolAbstand2") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BATPM = C.FindName("ButtonTolAbstandPM") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BATISO = C.FindName("ButtonTolAbstandISO") as System.Windows.Controls.Button;

            P.MesswertTyp = MT;
            P.Pos.TolArt = (D.tTolArt)Tools.Buttons.GetButtonUid(BPT);
            P.Pos.Soll = DM.UnitStringToRoh(BPS.Content.ToString());
            P.Pos.Tol1 = DM.UnitStringToRoh(BPT1.Content.ToString());
            P.Pos.Tol2 = DM.UnitStringToRoh(BPT2.Content.ToString());
            P.Pos.TolPM = DM.UnitStringToRoh(BPTPM.Content.ToString());

            P.Abstand.TolArt = (D.tTolArt)Tools.Buttons.GetButtonUid(BAT);
            P.Abstand.Soll = DM.UnitStringToRoh(BAS.Content.ToString());
            P.Abstand.Tol1 = DM.UnitStringToRoh(BAT1.Content.ToString());
            P.Abstand.Tol2 = DM.UnitStringToRoh(BAT2.Content.ToString());
            P.Abstand.TolPM = DM.UnitStringToRoh(BATPM.Content.ToString());

            P.Abstand.ISO = BATISO.Content.ToString();

            return P;
        }

        private void SetupCanvasDelay(D.tMesswertTyp MT)
        {
            SetupCanvasDelay(MT, true);
        }

        /// <summary>
        /// Hooks the stop/delay toggle and the time button. A new delay row starts in stop mode
        /// with the time preset to 10, which shows once it is switched to delay.
        /// </summary>
        private void SetupCanvasDelay(D.tMesswertTyp MT, bool SetDefaults)
        {
            System.Windows.Controls.Button BD = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ButtonDelay") as System.Windows.Controls.Button;

            System.Windows.Controls.Button BT1;
            System.Windows.Controls.TextBox TBT1;
            SetupTextBoxButton("ButtonDelayTime", out BT1, out TBT1);

            System.Windows.Controls.Image ID = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepDeleteDelay") as System.Windows.Controls.Image;
            BD.Click += ButtonDelay_Click;
            ID.PreviewMouseLeftButtonUp += ImageProgStepDelete_PreviewMouseLeftButtonUp;

            if (SetDefaults)
            {
                SetDelay(BD, true);
                BT1.Content = "10";
            }
            else
            {
                SetDelay(BD, PD.Stop);
                BT1.Content = PD.DelaySek.ToString();
            }
        }

        private Prog.sDelay CreateProgDelayFromCanvas(D.tMesswertTyp MT, System.Windows.Controls.Canvas C)
        {
            Prog.sDelay P;
            P = new Prog.sDelay();

            System.Windows.Controls.Button B1 = C.FindName("ButtonDelay") as System.Windows.Controls.Button;
            System.Windows.Controls.Button B2 = C.FindName("ButtonDelayTime") as System.Windows.Controls.Button;

            P.MesswertTyp = MT;
            P.Stop = Tools.Buttons.GetOkButtonUid(B1);
            // Convert.ToUInt32 depends on the caption being a whole number of at least zero.
            // TextBoxDelayEnterDelegate and the default "10" give such captions.
            P.DelaySek = Convert.ToUInt32(B2.Content.ToString());

            return P;
        }

        private void SetupCanvasNullpunkt(D.tMesswertTyp MT)
        {
            SetupCanvasNullpunkt(MT, true);
        }


        /// <summary>
        /// Zero-point rows carry no values; only the step image and the delete handler are set.
        /// </summary>
        private void SetupCanvasNullpunkt(D.tMesswertTyp MT, bool SetDefaults)
        {
            System.Windows.Controls.Image I = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepNullpunkt") as System.Windows.Controls.Image;

            switch (MT)
            {
                case D.tMesswertTyp.mtNullpunkt:
                    I.Source = ImageProgWNullpunkt.Source;
                    break;

                case D.tMesswertTyp.mtNullpunktFahrt:
                    I.Source = ImageProgNullpunktFahrt.Source;
                    break;
            }

            System.Windows.Controls.Image ID = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).FindName("ImageProgStepDeleteNullpunkt") as System.Windows.Controls.Image;
            ID.PreviewMouseLeftButtonUp += ImageProgStepDelete_PreviewMouseLeftButtonUp;
        }

        private Prog.sOhneWert CreateProgOhneWertFromCanvas(D.tMesswertTyp MT, System.Windows.Controls.Canvas C)
        {
            Prog.sOhneWert P = new Prog.sOhneWert();

            P.MesswertTyp = MT;

            return P;
        }

        private object GetCanvasTypeProgZeile()
        {
            return GetCanvasTypeProgZeile(NewMT);
        }


        /// <summary>
        /// Returns the page's template canvas for a row type. Any type outside the cases gets the
        /// single-point template.
        /// </summary>
        private object GetCanvasTypeProgZeile(D.tMesswertTyp MT)
        {
            object C = CanvasProgEinMesspunkt;

            switch (MT)
            {
                case D.tMesswertTyp.mtDistanz:
                case D.tMesswertTyp.mtSymmetrie:
                case D.tMesswertTyp.mtAntastenUnten:
                case D.tMesswertTyp.mtAntastenOben:
                case D.tMesswertTyp.mtBohrungOben:
                case D.tMesswertTyp.mtBohrungUnten:
                case D.tMesswertTyp.mtWelleVonUnten:
                case D.tMesswertTyp.mtWelleVonOben:
                case D.tMesswertTyp.mtBohrungMitte:
                    C = CanvasProgEinMesspunkt;
                    break;

                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtWelle:
                case D.tMesswertTyp.mtNut:
                case D.tMesswertTyp.mtSteg:
                    C = CanvasProgZweiMesspunkte;
                    break;

                case D.tMesswertTyp.mtNullpunkt:
                case D.tMesswertTyp.mtNullpunktFahrt:
                    C = CanvasProgNullpunkt;
                    break;

                case D.tMesswertTyp.mtDelay:
                    C = CanvasProgDelay;
                    break;
            }

            return C;
        }

        public void CanvasProgZeileSetDefaults()
        {
        }

        /// <summary>
        /// Clones the template for NewMT into MainGrid, centred vertically on y. Example: y 300 and
        /// a template height of 80 give a top margin of 260.
        /// </summary>
        private void CreateMoveCanvasProgZeile(int y)
        {
            System.Windows.Thickness Mg;

            object C = GetCanvasTypeProgZeile();

            var s = System.Windows.Markup.XamlWriter.Save(C);
            CanvasProgZeileCopy = System.Windows.Markup.XamlReader.Parse(s) as System.Windows.UIElement;

            Mg = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Margin;
            Mg.Left = 0;
            Mg.Top = y - (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Height / 2;

            MainGrid.Children.Add(CanvasProgZeileCopy);

            (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Margin = Mg;
        }

        /// <summary>
        /// Moves the clone from CreateMoveCanvasProgZeile to be centred on the new y, with the same
        /// arithmetic.
        /// </summary>
        private void PosMoveCanvasProgZeile(int y)
        {
            System.Windows.Thickness Mg;

            Mg = (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Margin;
            Mg.Left = 0;
            Mg.Top = y - (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Height / 2;

            (CanvasProgZeileCopy as System.Windows.Controls.Canvas).Margin = Mg;
        }

        /// <summary>
        /// Sets the panel to the sum of its children's heights, but never below the height captured
        /// at construction. Every child must be a Canvas with a set Height. Example: children of
        /// 40, 100, 100 and 30 give 270, which is raised to 400 if that was the visible height.
        /// </summary>
        private void CtrlStackPanelHeight()
        {
            double y = 0;

            for (int i = 0; i < StackPanel.Children.Count; i++)
            {
                y += (StackPanel.Children[i] as System.Windows.Controls.Canvas).Height;
            }
            if (y < StackPanelVisHeight) y = StackPanelVisHeight;
            StackPanel.Height = y;
        }

        /// <summary>
        /// Maps a height in the scroll content to the panel index before which a row is inserted.
        /// It adds up child heights from index 0 and returns i + 1 at the first sum above Y minus
        /// the scroll viewer's top margin. Example: header 40, rows of 100, top margin 60, Y 250:
        /// 190 passes 40 and 140 and falls below 240, so index 3. Past the last row it returns
        /// Count - 1.
        /// </summary>
        private int GetProgZeilePosIdx(double Y)
        {
            double y = 0;
            int Idx = StackPanel.Children.Count - 1;

            for (int i = 0; i < StackPanel.Children.Count - 2; i++)
            {
                y += (StackPanel.Children[i] as System.Windows.Controls.Canvas).Height;
                if ((Y - ScrollViewer.Margin.Top) < y)
                {
                    Idx = i + 1;
                    return Idx;
                }
            }
            return Idx;
        }

        private void ButtonEinheit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }


        private void ButtonAntastGeschw_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }


        private void ButtonAuflösung_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }


        private void ButtonAbhebung_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ButtonSaveInMwList_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // The save-in-list state is kept on the button; FillListFromEditor reads it into PH on
            // save.
            Tools.Buttons.ToggleOkButtonUid(ButtonSaveInMwList);
        }


        private void ButtonSaveAs_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // Steps the header's save mode through its first four values, then back to sNone.
            // Example: from value 3 the increment gives 4, which resets to sNone. The caption
            // comes from Prog.sSave by the same index.
            if ((int)++PH.SaveAs >= 4) PH.SaveAs = Prog.tSave.sNone;
            ButtonSaveAs.Content = Prog.sSave[(int)PH.SaveAs];
        }


        /// <summary>
        /// Stores the tolerance kind on the button (Uid and caption) and shows the matching fields
        /// in the same row. The button's name picks the group: ButtonTolArt for single-point rows,
        /// ButtonTolArtAbstand for the distance group, which also recomputes the ISO limits, and
        /// any other name for the position group.
        /// </summary>
        private void SetTolArt(object sender, D.tTolArt TolArt)
        {
            System.Windows.Controls.Button B1 = null;
            System.Windows.Controls.Button B2 = null;
            System.Windows.Controls.Button B3 = null;
            System.Windows.Controls.Button B4 = null;
            System.Windows.Controls.Button B5 = null;
            System.Windows.Controls.Label LU = null;
            System.Windows.Controls.Label LO = null;
            bool F1 = true;
            bool F2 = false;


            Tools.Buttons.SetButtonWithUid(sender as System.Windows.Controls.Button, (int)TolArt, D.aTolArt[(int)TolArt]);

            // The row canvas is the button's direct parent, so the button must sit directly in the
            // row canvas.
            System.Windows.Controls.Canvas C = (System.Windows.Controls.Canvas)((sender as System.Windows.Controls.Button).Parent);
            if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArt")
            {
                B1 = C.FindName("ButtonSoll") as System.Windows.Controls.Button;
                B2 = C.FindName("ButtonTol1") as System.Windows.Controls.Button;
                B3 = C.FindName("ButtonTol2") as System.Windows.Controls.Button;
                B4 = C.FindName("ButtonTolPM") as System.Windows.Controls.Button;
                F2 = true;
            }
            else if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArtAbstand")
            {
                F1 = false;
                F2 = true;
                B1 = C.FindName("ButtonSollAbstand") as System.Windows.Controls.Button;
                B2 = C.FindName("ButtonTolAbstand1") as System.Windows.Controls.Button;
                B3 = C.FindName("ButtonTolAbstand2") as System.Windows.Controls.Button;
                B4 = C.FindName("ButtonTolAbstandPM") as System.Windows.Controls.Button;
                B5 = C.FindName("ButtonTolAbstandISO") as System.Windows.Controls.Button;
                LU = C.FindName("LabelTolAbstandISO_U") as System.Windows.Controls.Label;
                LO = C.FindName("LabelTolAbstandISO_O") as System.Windows.Controls.Label;
                CalcAndShowISO(C);
            }
            else
            {
                F2 = true;
                B1 = C.FindName("ButtonSollPos") as System.Windows.Controls.Button;
                B2 = C.FindName("ButtonTolPos1") as System.Windows.Controls.Button;
                B3 = C.FindName("ButtonTolPos2") as System.Windows.Controls.Button;
                B4 = C.FindName("ButtonTolPosPM") as System.Windows.Controls.Button;
            }


            if (!F2) return;

            // The nominal button B1 is never hidden. Off hides all tolerance fields. PlusMinus
            // shows only the ± field. AB shows the two limit fields. ISO hides the numeric ones;
            // only in the distance group does it show the ISO button and its two limit labels.
            switch (TolArt)
            {
                case D.tTolArt.taOff:
                    B2.Visibility = System.Windows.Visibility.Hidden;
                    B3.Visibility = System.Windows.Visibility.Hidden;
                    B4.Visibility = System.Windows.Visibility.Hidden;
                    if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArtAbstand")
                    {
                        B5.Visibility = System.Windows.Visibility.Hidden;
                        LU.Visibility = System.Windows.Visibility.Hidden;
                        LO.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;

                case D.tTolArt.taPlusMinus:
                    B2.Visibility = System.Windows.Visibility.Hidden;
                    B3.Visibility = System.Windows.Visibility.Hidden;
                    B4.Visibility = System.Windows.Visibility.Visible;
                    if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArtAbstand")
                    {
                        B5.Visibility = System.Windows.Visibility.Hidden;
                        LU.Visibility = System.Windows.Visibility.Hidden;
                        LO.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;

                case D.tTolArt.taAB:
                    B2.Visibility = System.Windows.Visibility.Visible;
                    B3.Visibility = System.Windows.Visibility.Visible;
                    B4.Visibility = System.Windows.Visibility.Hidden;
                    if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArtAbstand")
                    {
                        B5.Visibility = System.Windows.Visibility.Hidden;
                        LU.Visibility = System.Windows.Visibility.Hidden;
                        LO.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;

                case D.tTolArt.taISO:
                    B2.Visibility = System.Windows.Visibility.Hidden;
                    B3.Visibility = System.Windows.Visibility.Hidden;
                    B4.Visibility = System.Windows.Visibility.Hidden;
                    if ((sender as System.Windows.Controls.Button).Name == "ButtonTolArtAbstand")
                    {
                        B5.Visibility = System.Windows.Visibility.Visible;
                        LU.Visibility = System.Windows.Visibility.Visible;
                        LO.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
            }
        }


        private void ButtonTolArtPos_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            // The count passed to GetNextButtonValueUid is 3 here. The distance group passes 4 -
            // D.TolartDiff instead.
            D.tTolArt TolArt = (D.tTolArt)Tools.Buttons.GetNextButtonValueUid(sender as System.Windows.Controls.Button, 3);
            SetTolArt(sender, TolArt);
        }


        private void ButtonTolArtAbstand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            D.tTolArt TolArt = (D.tTolArt)Tools.Buttons.GetNextButtonValueUid(sender as System.Windows.Controls.Button, 4 - D.TolartDiff);
            SetTolArt(sender, TolArt);
        }


        /// <summary>
        /// Stop mode takes its caption from LblTxtStop and hides the time button and its unit.
        /// Delay mode takes its caption from LblTxtDelay and shows them. The flag goes into the
        /// button's Uid through Tools.Buttons, and CreateProgDelayFromCanvas reads it from there.
        /// </summary>
        private void SetDelay(object sender, bool Stop)
        {
            System.Windows.Controls.Canvas C = (System.Windows.Controls.Canvas)((sender as System.Windows.Controls.Button).Parent);
            System.Windows.Controls.Button B = C.FindName("ButtonDelayTime") as System.Windows.Controls.Button;
            System.Windows.Controls.Label L = C.FindName("LblUnitDelay") as System.Windows.Controls.Label;

            if (Stop)
            {
                (sender as System.Windows.Controls.Button).Content = LblTxtStop.Content;
                B.Visibility = System.Windows.Visibility.Hidden;
                L.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                (sender as System.Windows.Controls.Button).Content = LblTxtDelay.Content;
                B.Visibility = System.Windows.Visibility.Visible;
                L.Visibility = System.Windows.Visibility.Visible;
            }

            Tools.Buttons.SetBoolButtonUid(sender as System.Windows.Controls.Button, Stop);
        }


        private void ButtonDelay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            bool Stop = Tools.Buttons.ToggleBoolButtonUid(sender as System.Windows.Controls.Button);
            SetDelay(sender, Stop);
        }

        private System.Windows.DependencyObject FindLogicalNode(System.Windows.Controls.Canvas can, string NodeName)
        {
            System.Windows.DependencyObject NewNode;

            NewNode = System.Windows.LogicalTreeHelper.FindLogicalNode(can, NodeName);

            return NewNode as System.Windows.Controls.Button;
        }

        #region Editing
        /// <summary>
        /// Opens the numeric pad on the button's linked text box, loaded with the current caption,
        /// and switches the page into NumEditing. The pad is placed near the button. When the
        /// button is far right, the pad is moved left of it; when the button is low, the pad goes
        /// above it.
        /// </summary>
        private void StartNumEditing(object sender)
        {
            Tools.Edit.HideTastatur();

            // startet, wird aufgerufen wenn Werte in NumTast eingegeben werden sollen
            System.Windows.Controls.Button B = sender as System.Windows.Controls.Button;
            System.Windows.Controls.TextBox TB = B.Tag as System.Windows.Controls.TextBox;
            TB.Text = B.Content.ToString();
            TB.Visibility = System.Windows.Visibility.Visible;
            TB.Focus();
            App.AppWindow.ButtonOk.IsEnabled = true;

            bool PadShiftedLeft = false;
            Editing = false;
            NumEditing = true;

            double x, y;
            D.GetButtonAbsolutePos(sender, out x, out y);
            // Example with Minus: a button at x 620, y 300 moves the pad to x 126 and leaves y at
            // 300. A button at x 100, y 300 keeps x 100 and puts the pad below it, at 300 plus its
            // height plus 2. Without Minus the limits are 374 and 315.
            if (Minus)
            {
                if (x >= 494)
                {
                    x = x - 494;
                    PadShiftedLeft = true;
                }
                if (x > 195)
                    x = 195;
            }
            else
            {
                if (x >= 374)
                {
                    x = x - 374;
                    PadShiftedLeft = true;
                }
                if (x > 315)
                    x = 315;
            }

            if (y < 600)
            {
                if (!PadShiftedLeft) y = y + (sender as System.Windows.Controls.Button).Height + 2;
            }
            else if (y >= 600)
            {
                // For y of 600 or more, the pad moves up by 494. If it was also moved left, it is
                // lowered again by the button height.
                y = y - 494;
                if (PadShiftedLeft) y = y + (sender as System.Windows.Controls.Button).Height;
            }

            Tools.Edit.ShowNumTast(App.AppWindow, (int)x, (int)y, Minus, (sender as System.Windows.Controls.Button).Tag as System.Windows.Controls.TextBox);
        }


        /// <summary>
        /// Opens the text keyboard for the ISO field just below the button. Example: a button at y
        /// 500 with height 40 gives 542, and 542 + 335 passes 768, so it uses 500 - 337 = 163
        /// instead. If that still overflows, it uses 431.
        /// </summary>
        private void StartEditingISO(object sender)
        {
            Tools.Edit.HideTastatur();
            Editing = true;
            NumEditing = false;

            double x, y;
            D.GetButtonAbsolutePos(sender, out x, out y);
            double y2 = y + (sender as System.Windows.Controls.Button).Height + 2;
            if (y2 + 335 > 768)
            {
                y2 = y - 335 - 2;
                if (y2 + 335 > 768)
                {
                    y2 = 431;
                }
            }

            Tools.Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, (int)y2, sender as System.Windows.Controls.Button, (sender as System.Windows.Controls.Button).Tag as System.Windows.Controls.TextBox, false, TextBoxISOEnterDelegate, null);
        }
        #endregion Editing

        #region Namen
        /// <summary>
        /// Opens the keyboard at a fixed height of 435 for the name box, closing the numeric pad
        /// first.
        /// </summary>
        private void TextBoxNamen_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;

            Editing = true;
            NumEditing = false;
            Tools.Edit.HideNumTast();

            Tools.Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, 435, sender as System.Windows.Controls.Button, TextBoxNamen, false, TextBoxNameEnterDelegate, null);
        }


        /// <summary>
        /// Confirms a value from the pad. Text that D.StrToDouble returns as 0x7fffffff leaves the
        /// button empty. Any other value is formatted with the current resolution and unit format.
        /// The pad text box's Tag is the button being edited.
        /// </summary>
        public bool TextBoxNumEnterDelegate()
        {
            string s = Tools.Edit.NT.TB.Text;
            double d = D.StrToDouble(s);

            if (d == 0x7fffffff)
                s = "";
            else
                s = d.ToString(D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Format);

            (Tools.Edit.NT.TB.Tag as System.Windows.Controls.Button).Content = s;
            Tools.Edit.NT.TB.Visibility = System.Windows.Visibility.Hidden;
            Tools.Edit.HideNumTast();
            NumEditing = false;
            D.PreventFocusLost = false;

            // The ISO limits depend on the nominal distance, so changing it recomputes them. The
            // text box's parent is the row canvas, because SetupTextBoxButton added it there.
            if ((Tools.Edit.NT.TB.Tag as System.Windows.Controls.Button).Name == "ButtonSollAbstand") CalcAndShowISO(Tools.Edit.NT.TB.Parent as System.Windows.Controls.Canvas);
            return true;
        }


        public bool TextBoxDelayEnterDelegate()
        {
            string s = Tools.Edit.NT.TB.Text;
            double d = D.StrToDouble(s);
            // A cleared field (no value) or a negative entry is no delay.
            if (d == 0x7fffffff || d < 0) d = 0;

            // CreateProgDelayFromCanvas parses the caption as an unsigned whole number, so the
            // value is rounded here. Example: 2.6 becomes "3".
            s = System.Math.Round(d).ToString();

            (Tools.Edit.NT.TB.Tag as System.Windows.Controls.Button).Content = s;
            Tools.Edit.NT.TB.Visibility = System.Windows.Visibility.Hidden;
            Tools.Edit.HideNumTast();
            NumEditing = false;
            D.PreventFocusLost = false;

            return true;
        }


        /// <summary>
        /// Copies the keyboard text to ButtonNamen. HandleOk compares that caption with ProgName to
        /// spot a rename.
        /// </summary>
        public bool TextBoxNameEnterDelegate()
        {
            string s = Tools.Edit.T.TB.Text;

            ButtonNamen.Content = s;
            Tools.Edit.T.TB.Visibility = System.Windows.Visibility.Hidden;
            Tools.Edit.HideTastatur();
            Editing = false;
            D.PreventFocusLost = false;
            return true;
        }

        /// <summary>
        /// Puts the typed code on the button and checks it with CalcAndShowISO. On success it
        /// closes the keyboard. On failure it puts the old caption back and returns false, which
        /// keeps the keyboard open.
        /// </summary>
        public bool TextBoxISOEnterDelegate()
        {
            string RestoreBtnContent = (Tools.Edit.T.TB.Tag as System.Windows.Controls.Button).Content.ToString();
            (Tools.Edit.T.TB.Tag as System.Windows.Controls.Button).Content = Tools.Edit.T.TB.Text;
            if (CalcAndShowISO(Tools.Edit.T.TB.Parent as System.Windows.Controls.Canvas))
            {
                Tools.Edit.T.TB.Visibility = System.Windows.Visibility.Hidden;
                Tools.Edit.HideTastatur();
                Editing = false;
                D.PreventFocusLost = false;
                return true;
            }
            else
            {
                (Tools.Edit.T.TB.Tag as System.Windows.Controls.Button).Content = RestoreBtnContent;
                return false;
            }
        }


        /// <summary>
        /// Looks up the ISO 286 limits for the row's nominal distance and code, shows the lower and
        /// upper values in the two labels, and writes the case-adjusted code back to the button and
        /// text box. Only bore, groove, shaft and web rows are looked up. For any other type, and
        /// for any library result other than 1, the labels are cleared and false is returned.
        /// </summary>
        public bool CalcAndShowISO(System.Windows.Controls.Canvas C)
        {
            int SFehler = 0;
            double Max = 0;
            double Min = 0;
            int SollAbstand;
            System.Windows.Controls.TextBox TB = C.FindName("TextBoxTolAbstandISO") as System.Windows.Controls.TextBox;
            System.Windows.Controls.Button BAT = C.FindName("ButtonTolAbstandISO") as System.Windows.Controls.Button;
            System.Windows.Controls.Button BAS = C.FindName("ButtonSollAbstand") as System.Windows.Controls.Button;
            System.Windows.Controls.Label LU = C.FindName("LabelTolAbstandISO_U") as System.Windows.Controls.Label;
            System.Windows.Controls.Label LO = C.FindName("LabelTolAbstandISO_O") as System.Windows.Controls.Label;

            string s = "";
            if (BAT.Content != null) s = BAT.Content.ToString();
            D.tMesswertTyp MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);

            try
            {
                // A nominal caption that can't be converted counts as 0.
                SollAbstand = DM.UnitToRoh(D.StrToDouble(BAS.Content.ToString()));
            }
            catch { SollAbstand = 0; }

            switch (MT)
            {
                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtNut:
                    // ISO 286 writes hole codes in capitals and shaft codes in lower case, so
                    // bores and grooves are upper-cased and shafts and webs lower-cased. Example:
                    // "h7" typed on a bore row becomes "H7".
                    s = s.ToUpper();
                    SFehler = ISO286LibCSharp.Iso286Lib.Iso286Bohrung(DM.RohToMm(SollAbstand), s, out Max, out Min);
                    break;
                case D.tMesswertTyp.mtWelle:
                case D.tMesswertTyp.mtSteg:
                    s = s.ToLower();
                    SFehler = ISO286LibCSharp.Iso286Lib.Iso286Welle(DM.RohToMm(SollAbstand), s, out Max, out Min);
                    break;
            }

            if (SFehler == 1)
            {
                LU.Content = Min.ToString();
                LO.Content = Max.ToString();
            }
            else
            {
                LU.Content = "";
                LO.Content = "";
            }

            BAT.Content = s;
            TB.Text = s;

            return (SFehler == 1);
        }
        #endregion Namen

        private void Page_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }

        #region StackPanel
        private void TextBoxNum_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The numeric key filter uses the page's digit limits; the delay box allows three
            // integer digits and no decimals.
            e.Handled = Tools.Edit.PositionEditKeyDownHandled(sender as System.Windows.Controls.TextBox, e.Key, Vk, Nk);
        }


        private void TextBoxDelay_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = Tools.Edit.PositionEditKeyDownHandled(sender as System.Windows.Controls.TextBox, e.Key, 3, 0);
        }


        /// <summary>
        /// When all the text is selected, a key is let through so that typing replaces it.
        /// Otherwise any key is swallowed once the code has more than two characters.
        /// </summary>
        private void TextBoxISO_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((sender as System.Windows.Controls.TextBox).SelectedText == (sender as System.Windows.Controls.TextBox).Text) return;

            string s = (sender as System.Windows.Controls.TextBox).Text;
            int l = s.Length;
            e.Handled = (l > 2);
        }


        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch scroll reaches
            // the end of the list.
            e.Handled = true;
        }
        #endregion StackPanel


        /// <summary>
        /// Deletes the row that owns the pressed delete image. Deleting the drive-to-zero row
        /// enables its toolbox image again. The row's index is found before removal and then passed
        /// to UpdateIds. The rows above it are unchanged, so that index still maps to the deleted
        /// step's number.
        /// </summary>
        private void ImageProgStepDelete_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.Canvas C = (System.Windows.Controls.Canvas)((sender as System.Windows.Controls.Image).Parent);

            D.tMesswertTyp MT = (D.tMesswertTyp)Convert.ToInt32(C.Uid);
            if (MT == D.tMesswertTyp.mtNullpunktFahrt)
            {
                ImageProgNullpunktFahrt.Visibility = System.Windows.Visibility.Visible;
                ImageProgNullpunktFahrtDisabled.Visibility = System.Windows.Visibility.Hidden;
            }

            int StackPanelCount;
            StackPanelCount = StackPanel.Children.Count;

            int Idx = 1;
            for (int i = 1; i < StackPanelCount; i++)
            {
                if (StackPanel.Children[i] == C)
                {
                    Idx = i;
                    break;
                }
            }

            StackPanel.Children.Remove(C);
            CtrlStackPanelHeight();
            // Only rows with a step number shift references, so a deleted zero-point or delay row
            // renumbers with Diff 0.
            UpdateIds(Idx, Prog.MesswertTypForIdx(MT) ? -1 : 0);
        }


        private unsafe void ButtonTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            double f;
            double* a = &f;
            double m;
            double * i = &m;
            int s = ISO286LibCSharp.Iso286Lib.Iso286Welle(10, "h7", out f, out m);
            s = ISO286LibCSharp.Iso286Lib.Iso286Bohrung(10, "H7", out f, out m);
        }

        private void TextBoxNamen_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Backspace is blocked in the name box.
            e.Handled = (e.Key == System.Windows.Input.Key.Back);
        }

        private void TextBoxNamen_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = (e.Text == "/");
        }

        private void TextBoxNamen_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Text made up only of the characters \ / : * ? " < > | is refused. Since typed input
            // usually arrives one character at a time, each of these characters is kept out of the
            // name.
            string pattern = @"[\\/:*?""<>|]";

            string replacement = "";

            string result = System.Text.RegularExpressions.Regex.Replace(e.Text, pattern, replacement);
            e.Handled = (result == string.Empty);
        }

        private void StackPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e))
            {
            }
            else
            {
            }
        }

        private void LblHeader_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e))
            {
            }
            else
            {
            }
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e))
            {
            }
            else
            {
            }
        }

        private void CanvasLowerMenüleiste_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e))
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Ignored while the pad or keyboard is already open, so only one field is edited at a
        /// time. The enter delegate is set after the pad opens, and HandleNumEditingOk runs it.
        /// </summary>
        private void ButtonSoll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            if (Tools.Edit.TastActive) return;

            StartNumEditing(sender);
            Tools.Edit.NT.SetEnterDelegate(TextBoxNumEnterDelegate);
        }


        private void ButtonDelayTime_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            if (Tools.Edit.TastActive) return;

            StartNumEditing(sender);
            Tools.Edit.NT.SetEnterDelegate(TextBoxDelayEnterDelegate);
        }


        /// <summary>
        /// Opens the keyboard on the row's ISO text box, filled with the current code.
        /// TextBoxISOEnterDelegate checks the code on Enter.
        /// </summary>
        private void ButtonTolAbstandISO_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            if (Tools.Edit.TastActive) return;
            Editing = true;
            NumEditing = false;

            System.Windows.Controls.Button B = sender as System.Windows.Controls.Button;
            System.Windows.Controls.TextBox TB = B.Tag as System.Windows.Controls.TextBox;
            TB.Text = B.Content.ToString();
            TB.Visibility = System.Windows.Visibility.Visible;
            StartEditingISO(B);
            App.AppWindow.ButtonOk.IsEnabled = true;
            TB.Focus();
        }


        /// <summary>
        /// Shows the name box over ButtonNamen with the current name and opens the keyboard.
        /// TextBoxNameEnterDelegate copies the result back to the button.
        /// </summary>
        private void ButtonNamen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (Tools.Edit.NumTastActive) return;
            if (Tools.Edit.TastActive) return;
            Editing = true;
            NumEditing = false;

            TextBoxNamen.Text = ButtonNamen.Content.ToString();
            TextBoxNamen.Visibility = System.Windows.Visibility.Visible;
            Tools.Edit.HideNumTast();

            Tools.Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, 435, sender as System.Windows.Controls.Button, TextBoxNamen, false, TextBoxNameEnterDelegate, null);
            App.AppWindow.ButtonOk.IsEnabled = true;
            TextBoxNamen.Focus();
        }
    }
}
