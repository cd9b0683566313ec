namespace _817_WPF
{
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The connection id picks which named XAML element is being wired. Each case casts the
        /// target to the element type declared in the markup. If an element's type changes in XAML
        /// without changing the cast here, loading the window throws an InvalidCastException.
        /// </summary>
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    this.MainWin = ((_817_WPF.MainWindow)(target));
                    // Loaded, Closing and PreviewLostKeyboardFocus are attached to the window
                    // itself. Closing is cancelable, so MainWin_Closing can keep the window open.
                    this.MainWin.Loaded += new System.Windows.RoutedEventHandler(this.MainWin_Loaded);
                    this.MainWin.Closing += new System.ComponentModel.CancelEventHandler(this.MainWin_Closing);
                    // Because this is the Preview (tunnelling) form on the window,
                    // MainWin_PreviewLostKeyboardFocus runs before the focus change reaches any
                    // child. It can mark the event handled to keep focus where it is.
                    this.MainWin.PreviewLostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.MainWin_PreviewLostKeyboardFocus);
                    return;
                case 2:
                    this.CanvasMeasure = ((System.Windows.Controls.Canvas)(target));
                    // CanvasMeasure, CanvasLowerMenüleiste, CanvasUpperMenüleiste and
                    // CanvasTitelleiste all share Canvas_MouseDown. Any change to that handler
                    // affects all four areas at once.
                    this.CanvasMeasure.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Canvas_MouseDown);
                    return;
                case 3:
                    this.LblInValOben = ((System.Windows.Controls.Label)(target));
                    // LblInValOben, LblInValUnten, the four symbol images and MainFrame all share
                    // OberhalbDatagrid_MouseDown. That handler must work out which element was
                    // pressed from the sender or event arguments, not assume a single source.
                    this.LblInValOben.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 4:
                    this.LblInValUnten = ((System.Windows.Controls.Label)(target));
                    this.LblInValUnten.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 5:
                    this.ImgSymbolOben = ((System.Windows.Controls.Image)(target));
                    this.ImgSymbolOben.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 6:
                    this.ImgSymbolUnten = ((System.Windows.Controls.Image)(target));
                    this.ImgSymbolUnten.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 7:
                    this.ImgButtonSymbolOben = ((System.Windows.Controls.Image)(target));
                    // The button symbol images also route to OberhalbDatagrid_MouseDown instead of
                    // a Click handler, so they react on mouse down, not on release like the
                    // Buttons do.
                    this.ImgButtonSymbolOben.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 8:
                    this.ImgButtonSymbolUnten = ((System.Windows.Controls.Image)(target));
                    this.ImgButtonSymbolUnten.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 9:
                    this.MainFrame = ((System.Windows.Controls.Frame)(target));
                    // MainFrame feeds the same shared handler as the labels and images above the
                    // grid, so a press anywhere in the frame reaches OberhalbDatagrid_MouseDown
                    // unless something inside the frame handles the event first.
                    this.MainFrame.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OberhalbDatagrid_MouseDown);
                    return;
                case 10:
                    this.CanvasLowerMenüleiste = ((System.Windows.Controls.Canvas)(target));
                    this.CanvasLowerMenüleiste.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Canvas_MouseDown);
                    return;
                case 11:
                    this.ButtonBohrungMittePositionsanzeige = ((System.Windows.Controls.Button)(target));
                    this.ButtonBohrungMittePositionsanzeige.Click += new System.Windows.RoutedEventHandler(this.ButtonBohrungMittePositionsanzeige_Click);
                    return;
                case 12:
                    this.ButtonWelleVonOben = ((System.Windows.Controls.Button)(target));
                    this.ButtonWelleVonOben.Click += new System.Windows.RoutedEventHandler(this.ButtonWelleVonOben_Click);
                    return;
                case 13:
                    this.ButtonWelleVonUnten = ((System.Windows.Controls.Button)(target));
                    this.ButtonWelleVonUnten.Click += new System.Windows.RoutedEventHandler(this.ButtonWelleVonUnten_Click);
                    return;
                case 14:
                    this.ButtonBohrung = ((System.Windows.Controls.Button)(target));
                    this.ButtonBohrung.Click += new System.Windows.RoutedEventHandler(this.ButtonBohrung_Click);
                    return;
                case 15:
                    this.ButtonBohrungUnten = ((System.Windows.Controls.Button)(target));
                    this.ButtonBohrungUnten.Click += new System.Windows.RoutedEventHandler(this.ButtonBohrungUnten_Click);
                    return;
                case 16:
                    this.ButtonBohrungOben = ((System.Windows.Controls.Button)(target));
                    this.ButtonBohrungOben.Click += new System.Windows.RoutedEventHandler(this.ButtonBohrungOben_Click);
                    return;
                case 17:
                    this.ButtonWelle = ((System.Windows.Controls.Button)(target));
                    this.ButtonWelle.Click += new System.Windows.RoutedEventHandler(this.ButtonWelle_Click);
                    return;
                case 18:
                    this.ButtonAntastungUnten = ((System.Windows.Controls.Button)(target));
                    this.ButtonAntastungUnten.Click += new System.Windows.RoutedEventHandler(this.ButtonAntastungUnten_Click);
                    return;
                case 19:
                    this.ButtonAntastungOben = ((System.Windows.Controls.Button)(target));
                    this.ButtonAntastungOben.Click += new System.Windows.RoutedEventHandler(this.ButtonAntastungOben_Click);
                    return;
                case 20:
                    this.ButtonNut = ((System.Windows.Controls.Button)(target));
                    this.ButtonNut.Click += new System.Windows.RoutedEventHandler(this.ButtonNut_Click);
                    return;
                case 21:
                    this.ButtonSteg = ((System.Windows.Controls.Button)(target));
                    // This element is an Ellipse, while LedLifeFeed further down is a Rectangle.
                    // Keep each cast matched to its own element type rather than copying one to
                    // the other.
                    this.ButtonSteg.Click += new System.Windows.RoutedEventHandler(this.ButtonSteg_Click);
                    return;
                case 22:
                    this.ButtonMinMaxFunkt = ((System.Windows.Controls.Button)(target));
                    this.ButtonMinMaxFunkt.Click += new System.Windows.RoutedEventHandler(this.ButtonMinMaxFunkt_Click);
                    return;
                case 23:
                    this.ButtonKonusWinkelmessung = ((System.Windows.Controls.Button)(target));
                    this.ButtonKonusWinkelmessung.Click += new System.Windows.RoutedEventHandler(this.ButtonKonusWinkelmessung_Click);
                    return;
                case 24:
                    this.ButtonRechtwinkligkeit = ((System.Windows.Controls.Button)(target));
                    this.ButtonRechtwinkligkeit.Click += new System.Windows.RoutedEventHandler(this.ButtonRechtwinkligkeit_Click);
                    return;
                case 25:
                    this.Button2D = ((System.Windows.Controls.Button)(target));
                    this.Button2D.Click += new System.Windows.RoutedEventHandler(this.Button2D_Click);
                    return;
                case 26:
                    this.ButtonProg = ((System.Windows.Controls.Button)(target));
                    this.ButtonProg.Click += new System.Windows.RoutedEventHandler(this.ButtonProg_Click);
                    return;
                // ButtonO9 is stored but gets no Click handler here. Pressing it does nothing
                // unless a handler is attached elsewhere or a command is bound in XAML.
                case 27:
                    this.ButtonO9 = ((System.Windows.Controls.Button)(target));
                    return;
                case 28:
                    // BtnShutDown2, BtnAusschalter, BtnReset and BtnBootloader each have their own
                    // handler. Keep them distinct, since they lead to different device actions.
                    this.ButtonDemoAblauf = ((System.Windows.Controls.Button)(target));
                    this.ButtonDemoAblauf.Click += new System.Windows.RoutedEventHandler(this.ButtonDemoAblauf_Click);
                    return;
                case 29:
                    this.ButtonSaveTXT = ((System.Windows.Controls.Button)(target));
                    this.ButtonSaveTXT.Click += new System.Windows.RoutedEventHandler(this.ButtonSaveTxt_Click);
                    return;
                case 30:
                    this.ButtonSavePDF = ((System.Windows.Controls.Button)(target));
                    this.ButtonSavePDF.Click += new System.Windows.RoutedEventHandler(this.ButtonSavePDF_Click);
                    return;
                case 31:
                    this.CanvasUpperMenüleiste = ((System.Windows.Controls.Canvas)(target));
                    this.CanvasUpperMenüleiste.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Canvas_MouseDown);
                    return;
                case 32:
                    this.ButtonAutoDistanz = ((System.Windows.Controls.Button)(target));
                    this.ButtonAutoDistanz.Click += new System.Windows.RoutedEventHandler(this.ButtonAutoDistanz_Click);
                    return;
                case 33:
                    this.ButtonAutoKette = ((System.Windows.Controls.Button)(target));
                    // The LblMsg labels get no events; they only hold message texts that are shown
                    // or hidden in code.
                    this.ButtonAutoKette.Click += new System.Windows.RoutedEventHandler(this.ButtonAutoKette_Click);
                    return;
                case 34:
                    this.ButtonNullpunktLetzterMesswert = ((System.Windows.Controls.Button)(target));
                    this.ButtonNullpunktLetzterMesswert.Click += new System.Windows.RoutedEventHandler(this.ButtonNullpunktLetzterMesswert_Click);
                    return;
                case 35:
                    this.ButtonSymmetrieberechnung = ((System.Windows.Controls.Button)(target));
                    this.ButtonSymmetrieberechnung.Click += new System.Windows.RoutedEventHandler(this.ButtonSymmetrieberechnung_Click);
                    return;
                case 36:
                    this.ButtonDistanzberechnung = ((System.Windows.Controls.Button)(target));
                    this.ButtonDistanzberechnung.Click += new System.Windows.RoutedEventHandler(this.ButtonDistanzberechnung_Click);
                    return;
                case 37:
                    this.ButtonDoppeltasterOben = ((System.Windows.Controls.Button)(target));
                    this.ButtonDoppeltasterOben.Click += new System.Windows.RoutedEventHandler(this.ButtonDoppeltasterOben_Click);
                    return;
                case 38:
                    this.ButtonDoppeltasterUnten = ((System.Windows.Controls.Button)(target));
                    this.ButtonDoppeltasterUnten.Click += new System.Windows.RoutedEventHandler(this.ButtonDoppeltasterUnten_Click);
                    return;
                case 39:
                    // The many Image fields without handlers are only display elements whose
                    // visibility or source is switched in code. Their field names must stay as
                    // they are, because the code refers to them directly.
                    this.CanvasWerkzeug = ((System.Windows.Controls.Canvas)(target));
                    // The date, time and unit labels react on MouseUp, so a tap counts only when
                    // the finger is lifted over the label.
                    return;
                case 40:
                    // LabelUnit_MouseUp is the only handler wired to the unit display, so the unit
                    // shown in the title bar changes only through this label.
                    this.ImageOk = ((System.Windows.Controls.Image)(target));
                    return;
                case 41:
                    this.ImageAbbruch = ((System.Windows.Controls.Image)(target));
                    return;
                case 42:
                    this.ImageZ = ((System.Windows.Controls.Image)(target));
                    return;
                case 43:
                    this.ImageT = ((System.Windows.Controls.Image)(target));
                    return;
                case 44:
                    this.ImageZT = ((System.Windows.Controls.Image)(target));
                    return;
                case 45:
                    this.ImageTasterSchwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 46:
                    this.ImageDoppeltasterSchwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 47:
                    this.ImageKegeltasterSchwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 48:
                    this.ImageDoppeltasterObenInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 49:
                    this.ImageDoppeltasterObenAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                // This is a Rectangle, unlike LedLifeFeed_Copy, which is an Ellipse.
                case 50:
                    this.ImageNullpunktSchwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 51:
                    this.ImageNullpunktW01Schwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 52:
                    this.ImageNullpunktW02Schwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 53:
                    this.ImageNullpunktW03Schwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 54:
                    this.ImageNullpunktPrSchwarz = ((System.Windows.Controls.Image)(target));
                    return;
                case 55:
                    this.ImgSymbolMassstabOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 56:
                    this.ImgSymbolTasterDurchmOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 57:
                    this.ImgSymbolKegelDurchmOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 58:
                    this.ImgAntastenOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 59:
                    this.ImgAntastenUnten = ((System.Windows.Controls.Image)(target));
                    return;
                case 60:
                    this.ImgBohrungOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 61:
                    this.ImgBohrungUnten = ((System.Windows.Controls.Image)(target));
                    return;
                case 62:
                    this.ImgWelleVonUnten = ((System.Windows.Controls.Image)(target));
                    return;
                case 63:
                    this.ImgWelleVonOben = ((System.Windows.Controls.Image)(target));
                    return;
                case 64:
                    this.ImgSymbolTasterAbstandUnten = ((System.Windows.Controls.Image)(target));
                    return;
                case 65:
                    this.ImgSymbolMassstabUnten = ((System.Windows.Controls.Image)(target));
                    return;
                case 66:
                    this.ImgDistanz = ((System.Windows.Controls.Image)(target));
                    return;
                case 67:
                    this.ImgSymmetrie = ((System.Windows.Controls.Image)(target));
                    return;
                case 68:
                    this.ImgDurchmesser = ((System.Windows.Controls.Image)(target));
                    return;
                case 69:
                    this.ImageNullpunktLetzterMesswertInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 70:
                    this.ImageNullpunktLetzterMesswertAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 71:
                    this.ImageAutoDistanzInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 72:
                    this.ImageAutoDistanzAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 73:
                    this.ImageAutoKetteInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 74:
                    this.ImageAutoKetteAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 75:
                    this.ImageDoppeltasterUntenInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 76:
                    this.ImageDoppeltasterUntenAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 77:
                    this.ImgBohrungMitte = ((System.Windows.Controls.Image)(target));
                    return;
                case 78:
                    this.ImageTK = ((System.Windows.Controls.Image)(target));
                    return;
                case 79:
                    this.ImageTKW = ((System.Windows.Controls.Image)(target));
                    return;
                case 80:
                    this.ImgSchnelltastenDoppelt = ((System.Windows.Controls.Image)(target));
                    return;
                case 81:
                    this.ImgSchnelltastenEinfach = ((System.Windows.Controls.Image)(target));
                    return;
                case 82:
                    this.ImgKonusWinkel = ((System.Windows.Controls.Image)(target));
                    return;
                case 83:
                    this.ImgLadenRot = ((System.Windows.Controls.Image)(target));
                    return;
                case 84:
                    this.ImgLadenGrün = ((System.Windows.Controls.Image)(target));
                    return;
                case 85:
                    this.ImgDatenübertragungBrineren = ((System.Windows.Controls.Image)(target));
                    return;
                case 86:
                    this.ImgDatenübertragungBrinerenUsb = ((System.Windows.Controls.Image)(target));
                    return;
                case 87:
                    this.ImgDatenübertragungDrucker = ((System.Windows.Controls.Image)(target));
                    return;
                case 88:
                    this.ImgDatenübertragungDruckerBtBlau = ((System.Windows.Controls.Image)(target));
                    return;
                case 89:
                    this.ImgDatenübertragungBrinerenFunk = ((System.Windows.Controls.Image)(target));
                    return;
                case 90:
                    this.ImgDatenübertragungUSB = ((System.Windows.Controls.Image)(target));
                    return;
                case 91:
                    this.ImgDatenübertragungUSB_NC = ((System.Windows.Controls.Image)(target));
                    return;
                case 92:
                    this.ImgDatenübertragungBrinerenFunkOpened = ((System.Windows.Controls.Image)(target));
                    return;
                case 93:
                    this.ImgDatenübertragungBrinerenFunkConnected = ((System.Windows.Controls.Image)(target));
                    return;
                case 94:
                    this.ImgDatenübertragungBrinerenFunkIStick = ((System.Windows.Controls.Image)(target));
                    return;
                case 95:
                    this.LedLifeFeed_Copy = ((System.Windows.Shapes.Ellipse)(target));
                    return;
                case 96:
                    this.ImgDatenübertragungDruckerBtRot = ((System.Windows.Controls.Image)(target));
                    return;
                case 97:
                    this.ImgQuickInaktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 98:
                    this.ImgQuickAktiv = ((System.Windows.Controls.Image)(target));
                    return;
                case 99:
                    this.ImgDatenübertragungDrucker_StickFehlt = ((System.Windows.Controls.Image)(target));
                    return;
                case 100:
                    this.ImgUSB = ((System.Windows.Controls.Image)(target));
                    return;
                case 101:
                    this.ImgMittelpunkt = ((System.Windows.Controls.Image)(target));
                    return;
                case 102:
                    this.ImageLeer = ((System.Windows.Controls.Image)(target));
                    return;
                case 103:
                    this.DataGrid = ((System.Windows.Controls.DataGrid)(target));
                    // The grid uses MouseUp for selection-style reactions and PreviewMouseDown to
                    // intercept presses before the grid's own row-selection handling runs.
                    this.DataGrid.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.DataGrid_MouseUp);
                    this.DataGrid.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.DataGrid_PreviewMouseDown);
                    // ManipulationBoundaryFeedback fires when a touch pan reaches the end of the
                    // scrollable content. Handling it here lets the grid control whether the whole
                    // window visibly bounces on the touchscreen.
                    this.DataGrid.ManipulationBoundaryFeedback += new System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(this.DataGrid_ManipulationBoundaryFeedback);
                    return;
                case 104:
                    this.CanvasCurve = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 105:
                    this.CanvasDiag = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 106:
                    this.ListBoxComPorts = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 107:
                    this.ButtonComPortDMOpen = ((System.Windows.Controls.Button)(target));
                    this.ButtonComPortDMOpen.Click += new System.Windows.RoutedEventHandler(this.ButtonComPortDMOpen_Click);
                    return;
                case 108:
                    this.CbxSendCommand = ((System.Windows.Controls.ComboBox)(target));
                    return;
                case 109:
                    this.ButtonSendCommand = ((System.Windows.Controls.Button)(target));
                    this.ButtonSendCommand.Click += new System.Windows.RoutedEventHandler(this.ButtonSendCommand_Click);
                    return;
                case 110:
                    this.LblComPortBreakCall = ((System.Windows.Controls.Label)(target));
                    return;
                case 111:
                    this.TextBoxTestDM = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 112:
                    this.ButtonAddVal = ((System.Windows.Controls.Button)(target));
                    this.ButtonAddVal.Click += new System.Windows.RoutedEventHandler(this.ButtonAddVal_Click);
                    return;
                case 113:
                    this.ButtonSaveText = ((System.Windows.Controls.Button)(target));
                    this.ButtonSaveText.Click += new System.Windows.RoutedEventHandler(this.ButtonSaveText_Click);
                    return;
                case 114:
                    this.ButtonClear = ((System.Windows.Controls.Button)(target));
                    this.ButtonClear.Click += new System.Windows.RoutedEventHandler(this.ButtonClear_Click);
                    return;
                case 115:
                    this.TextBoxDmLog = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 116:
                    this.TextBoxSendPar = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 117:
                    this.TextBoxSendHorzSystem = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 118:
                    this.CBxDoDmLog = ((System.Windows.Controls.CheckBox)(target));
                    // Each logging checkbox has both Checked and Unchecked handlers. Logging state
                    // follows the box only if both handlers keep it in step, and nothing here sets
                    // the initial state.
                    this.CBxDoDmLog.Checked += new System.Windows.RoutedEventHandler(this.CBxDoDmLog_Checked);
                    this.CBxDoDmLog.Unchecked += new System.Windows.RoutedEventHandler(this.CBxDoDmLog_Unchecked);
                    return;
                case 119:
                    this.CbxDoLogMw = ((System.Windows.Controls.CheckBox)(target));
                    // Same pairing as the DM log checkbox: both handlers are needed so turning
                    // logging off is not missed.
                    this.CbxDoLogMw.Checked += new System.Windows.RoutedEventHandler(this.CbxDoLogMw_Checked);
                    this.CbxDoLogMw.Unchecked += new System.Windows.RoutedEventHandler(this.CbxDoLogMw_Unchecked);
                    return;
                case 120:
                    this.BtnTest1 = ((System.Windows.Controls.Button)(target));
                    this.BtnTest1.Click += new System.Windows.RoutedEventHandler(this.BtnTest1_Click);
                    return;
                case 121:
                    this.BtnShutDown2 = ((System.Windows.Controls.Button)(target));
                    this.BtnShutDown2.Click += new System.Windows.RoutedEventHandler(this.BtnShutDown2_Click);
                    return;
                case 122:
                    this.ButtonClearLog = ((System.Windows.Controls.Button)(target));
                    this.ButtonClearLog.Click += new System.Windows.RoutedEventHandler(this.ButtonClearLog_Click);
                    return;
                case 123:
                    this.BtnReset = ((System.Windows.Controls.Button)(target));
                    this.BtnReset.Click += new System.Windows.RoutedEventHandler(this.BtnReset_Click);
                    return;
                case 124:
                    this.BtnBootloader = ((System.Windows.Controls.Button)(target));
                    // BtnBootloader_Click is wired directly to the button, with no confirmation
                    // step in this wiring. Any confirmation has to live in the handler.
                    this.BtnBootloader.Click += new System.Windows.RoutedEventHandler(this.BtnBootloader_Click);
                    return;
                case 125:
                    this.LblReadedHelligkeit = ((System.Windows.Controls.Label)(target));
                    return;
                case 126:
                    this.LblLcdHelligkeit = ((System.Windows.Controls.Label)(target));
                    return;
                case 127:
                    this.LblReadedHelligkeitRoh = ((System.Windows.Controls.Label)(target));
                    return;
                case 128:
                    this.CbxDoLogBrightness = ((System.Windows.Controls.CheckBox)(target));
                    // Same pairing for brightness logging.
                    this.CbxDoLogBrightness.Checked += new System.Windows.RoutedEventHandler(this.CbxDoLogBrightness_Checked);
                    this.CbxDoLogBrightness.Unchecked += new System.Windows.RoutedEventHandler(this.CbxDoLogBrightness_Unchecked);
                    return;
                case 129:
                    this.TextBoxStarLog = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 130:
                    this.BtnBeep = ((System.Windows.Controls.Button)(target));
                    this.BtnBeep.Click += new System.Windows.RoutedEventHandler(this.BtnBeep_Click);
                    return;
                case 131:
                    this.BtnDemo = ((System.Windows.Controls.Button)(target));
                    this.BtnDemo.Click += new System.Windows.RoutedEventHandler(this.BtnDemo_Click);
                    return;
                case 132:
                    this.BtnBeeperCtrlOn = ((System.Windows.Controls.Button)(target));
                    this.BtnBeeperCtrlOn.Click += new System.Windows.RoutedEventHandler(this.BtnBeeperCtrlOn_Click);
                    return;
                case 133:
                    this.BtnBeeperCtrlOff = ((System.Windows.Controls.Button)(target));
                    this.BtnBeeperCtrlOff.Click += new System.Windows.RoutedEventHandler(this.BtnBeeperCtrlOff_Click);
                    return;
                case 134:
                    this.BtnTest = ((System.Windows.Controls.Button)(target));
                    this.BtnTest.Click += new System.Windows.RoutedEventHandler(this.BtnTest_Click);
                    return;
                case 135:
                    this.LblBattInfo = ((System.Windows.Controls.Label)(target));
                    return;
                case 136:
                    this.LblReferenziert = ((System.Windows.Controls.Label)(target));
                    return;
                case 137:
                    this.BtnAusschalter = ((System.Windows.Controls.Button)(target));
                    this.BtnAusschalter.Click += new System.Windows.RoutedEventHandler(this.BtnAusschalter_Click);
                    return;
                case 138:
                    this.CanvasEingabe = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 139:
                    this.TextBoxEingabe = ((System.Windows.Controls.TextBox)(target));
                    // TextBoxEingabe also uses the tunnelling PreviewLostKeyboardFocus.
                    // TextBox_PreviewLostKeyboardFocus can therefore stop focus leaving the input
                    // box, and it runs after the window-level preview handler.
                    this.TextBoxEingabe.PreviewLostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.TextBox_PreviewLostKeyboardFocus);
                    // KeyDown and KeyUp go to separate handlers. Any logic that depends on a key
                    // being pressed and then released has to account for both.
                    this.TextBoxEingabe.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                    this.TextBoxEingabe.KeyUp += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyUp);
                    return;
                case 140:
                    this.ImgSymbolKegelTaster = ((System.Windows.Controls.Image)(target));
                    return;
                case 141:
                    this.CanvasTexte = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 142:
                    this.LblMsgMesswerteLöschen = ((System.Windows.Controls.Label)(target));
                    return;
                case 143:
                    this.LblMsgAlleMesswerteLöschen = ((System.Windows.Controls.Label)(target));
                    return;
                case 144:
                    this.LblMsgBezugswertInAuswahl = ((System.Windows.Controls.Label)(target));
                    return;
                case 145:
                    this.LblMsgTrotzdemLöschen = ((System.Windows.Controls.Label)(target));
                    return;
                case 146:
                    this.LblMsgHerunterfahren = ((System.Windows.Controls.Label)(target));
                    return;
                case 147:
                    this.LblMsgBattLow = ((System.Windows.Controls.Label)(target));
                    return;
                case 148:
                    this.LblMsgBattLowShutDown = ((System.Windows.Controls.Label)(target));
                    return;
                case 149:
                    this.LblMsgErrorPrinting = ((System.Windows.Controls.Label)(target));
                    return;
                case 150:
                    this.LblTxtMesswerte = ((System.Windows.Controls.Label)(target));
                    return;
                case 151:
                    this.LblMsgAlleMesswerteSenden = ((System.Windows.Controls.Label)(target));
                    return;
                case 152:
                    this.LblMsgProgAusMesswerten = ((System.Windows.Controls.Label)(target));
                    return;
                case 153:
                    this.LblMsgZuVieleProgSchritte = ((System.Windows.Controls.Label)(target));
                    return;
                case 154:
                    this.LblMsgMesswertLöschen = ((System.Windows.Controls.Label)(target));
                    return;
                case 155:
                    this.LblMsgAlleMesswerteExportieren = ((System.Windows.Controls.Label)(target));
                    return;
                case 156:
                    this.LblMsgNichtReferenziert = ((System.Windows.Controls.Label)(target));
                    return;
                case 157:
                    this.LblMsgRefStart = ((System.Windows.Controls.Label)(target));
                    return;
                case 158:
                    this.LblMsgReffahrt = ((System.Windows.Controls.Label)(target));
                    return;
                case 159:
                    this.LblMsgArbeitsbereichFrei = ((System.Windows.Controls.Label)(target));
                    return;
                case 160:
                    this.LblMsgRefpunktVerloren = ((System.Windows.Controls.Label)(target));
                    return;
                case 161:
                    this.LblMsgMwListeVoll = ((System.Windows.Controls.Label)(target));
                    return;
                case 162:
                    this.LblMsgErgListeVoll = ((System.Windows.Controls.Label)(target));
                    return;
                case 163:
                    this.LblMsgKeinSpeichern = ((System.Windows.Controls.Label)(target));
                    return;
                case 164:
                    this.LblMsgTrotzdemSpeichern = ((System.Windows.Controls.Label)(target));
                    return;
                case 165:
                    this.CanvasTitelleiste = ((System.Windows.Controls.Canvas)(target));
                    this.CanvasTitelleiste.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Canvas_MouseDown);
                    return;
                case 166:
                    this.LblDate = ((System.Windows.Controls.Label)(target));
                    this.LblDate.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.LblDate_MouseUp);
                    return;
                case 167:
                    this.LblTime = ((System.Windows.Controls.Label)(target));
                    this.LblTime.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.LblTime_MouseUp);
                    return;
                case 168:
                    this.LabelUnit = ((System.Windows.Controls.Label)(target));
                    this.LabelUnit.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.LabelUnit_MouseUp);
                    return;
                case 169:
                    this.LblHeat = ((System.Windows.Controls.Label)(target));
                    return;
                case 170:
                    this.LblKorr = ((System.Windows.Controls.Label)(target));
                    return;
                case 171:
                    this.ImgSchnelltasten = ((System.Windows.Controls.Image)(target));
                    return;
                case 172:
                    this.LblBattProz = ((System.Windows.Controls.Label)(target));
                    return;
                case 173:
                    this.ImgPower = ((System.Windows.Controls.Image)(target));
                    return;
                case 174:
                    this.ImgTK = ((System.Windows.Controls.Image)(target));
                    return;
                case 175:
                    this.ImgTKW = ((System.Windows.Controls.Image)(target));
                    return;
                case 176:
                    this.LblMwXCnt = ((System.Windows.Controls.Label)(target));
                    return;
                case 177:
                    this.LblMwZCnt = ((System.Windows.Controls.Label)(target));
                    return;
                case 178:
                    this.LblTickCall = ((System.Windows.Controls.Label)(target));
                    return;
                case 179:
                    this.ImgBatt = ((System.Windows.Controls.Image)(target));
                    return;
                case 180:
                    this.RectBattRed = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 181:
                    this.RectBatt = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 182:
                    this.LblDemo = ((System.Windows.Controls.Label)(target));
                    return;
                case 183:
                    this.ImgKZ = ((System.Windows.Controls.Image)(target));
                    return;
                case 184:
                    this.ImgKZR = ((System.Windows.Controls.Image)(target));
                    return;
                case 185:
                    this.ImgKR = ((System.Windows.Controls.Image)(target));
                    return;
                case 186:
                    this.LblTestCnt = ((System.Windows.Controls.Label)(target));
                    return;
                case 187:
                    this.LblNoMax = ((System.Windows.Controls.Label)(target));
                    return;
                case 188:
                    this.LblAblStep = ((System.Windows.Controls.Label)(target));
                    return;
                case 189:
                    this.ImgBattFehlt = ((System.Windows.Controls.Image)(target));
                    return;
                case 190:
                    this.CanvasRechts = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 191:
                    this.ButtonMenü = ((System.Windows.Controls.Button)(target));
                    this.ButtonMenü.Click += new System.Windows.RoutedEventHandler(this.ButtonMenü_Click);
                    return;
                case 192:
                    this.ButtonHelp = ((System.Windows.Controls.Button)(target));
                    this.ButtonHelp.Click += new System.Windows.RoutedEventHandler(this.ButtonHelp_Click);
                    return;
                case 193:
                    this.ButtonNullpunkte = ((System.Windows.Controls.Button)(target));
                    this.ButtonNullpunkte.Click += new System.Windows.RoutedEventHandler(this.ButtonNullpunkte_Click);
                    return;
                case 194:
                    this.ButtonTasterkalibrierung = ((System.Windows.Controls.Button)(target));
                    this.ButtonTasterkalibrierung.Click += new System.Windows.RoutedEventHandler(this.ButtonTasterkalibrierung_Click);
                    return;
                case 195:
                    this.ButtonQuick = ((System.Windows.Controls.Button)(target));
                    this.ButtonQuick.Click += new System.Windows.RoutedEventHandler(this.ButtonQuick_Click);
                    return;
                case 196:
                    this.ButtonDatenübertragung = ((System.Windows.Controls.Button)(target));
                    this.ButtonDatenübertragung.Click += new System.Windows.RoutedEventHandler(this.ButtonDatenübertragung_Click);
                    return;
                case 197:
                    this.LedLifeFeed = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 198:
                    // ButtonAbbruch and ButtonOk are the confirm and cancel pair used with the
                    // message labels above. Their handlers decide what is being confirmed.
                    this.ButtonAbbruch = ((System.Windows.Controls.Button)(target));
                    this.ButtonAbbruch.Click += new System.Windows.RoutedEventHandler(this.ButtonAbbruch_Click);
                    return;
                case 199:
                    this.ButtonOk = ((System.Windows.Controls.Button)(target));
                    this.ButtonOk.Click += new System.Windows.RoutedEventHandler(this.ButtonOk_Click);
                    return;
                case 200:
                    this.CanvasPfeilButtons = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 201:
                    // The arrow buttons each have their own handler, so the right and left steps
                    // can differ.
                    this.ButtonPfeilRechts = ((System.Windows.Controls.Button)(target));
                    this.ButtonPfeilRechts.Click += new System.Windows.RoutedEventHandler(this.ButtonPfeilRechts_Click);
                    return;
                case 202:
                    this.ButtonPfeilLinks = ((System.Windows.Controls.Button)(target));
                    this.ButtonPfeilLinks.Click += new System.Windows.RoutedEventHandler(this.ButtonPfeilLinks_Click);
                    return;
                // Any id not listed above lands here and only marks the content as loaded. An
                // element added to the markup without a matching case is therefore neither stored
                // in a field nor given handlers, and no error is raised.
                default:
                    // Setting this flag marks the component as connected.
                    this._contentLoaded = true;
                    return;
            }
        }

        /// <summary>
        /// When true, a test mode for the battery display is on. It is static, so it is shared by
        /// every MainWindow instance and keeps its value for the whole process.
        /// </summary>
        private static bool BattTest = false;
        /// <summary>
        /// This is the current battery reading used together with BattValMax. It starts at 100
        /// against a maximum of 1000, which is 10 percent if read as a ratio.
        /// </summary>
        private static int BattValAct = 100;
        /// <summary>
        /// This is the full-scale reading the current value is measured against. A percentage is
        /// BattValAct * 100 / BattValMax; for example, 100 * 100 / 1000 = 10.
        /// </summary>
        private static int BattValMax = 1000;
        /// <summary>
        /// This holds the previous help-open state so a change can be detected by comparing it with
        /// the current state. It starts closed.
        /// </summary>
        private static bool HelpOpenAlt = false;
    }
}
