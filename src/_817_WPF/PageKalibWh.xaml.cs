/*
 * Runs a probe calibration as a fixed sequence of steps, with each probing value written into
 * D.LstKalibWh and the results written to a text file. KalibTypStep selects the step, and
 * ActivateKalibStep enables and blinks the one button that belongs to it. A click calls MessStart
 * to prepare the screen and set Measuring, and then hands a task to Abl.NextMessaufgabe. Each
 * result comes back through NeuMesswert into RefreshKalibStep, which fills the entry at index 0,
 * requests the next probing after a delay, or moves to the next step. The diameter steps first
 * need a nominal value typed on the keypad and accepted by EnterDelegate. HandleCancel unwinds one
 * level at a time, and MessAbbrüche lets a delayed request see that its step was cancelled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tools;

namespace _817_WPF
{
  /// <summary>
  /// Interaction logic for PageKalibWh.xaml
  /// </summary>
  public partial class PageKalibWh : System.Windows.Controls.Page
  {
    /// <summary>
    /// Taken when the page is built; HandleCancel and HandleOk write it back to D.CallMenü when the
    /// page is left.
    /// </summary>
    private D.tMenü CallMenü = D.CallMenü;
    public System.Windows.Media.Brush LblStdColor;
    /// <summary>
    /// Set by Init: true starts a new run on an emptied list, false only shows the existing
    /// results.
    /// </summary>
    public bool Durchführen = false;
    /// <summary>
    /// While true, TimerSek_Tick swaps the probe hint and the instruction on each tick; MessStart
    /// clears it once the first step begins.
    /// </summary>
    public bool TasterKalibMsgShow = true;
    /// <summary>
    /// True from MessStart until a step's last value or a cancel; RefreshKalibStep drops values
    /// while it is false, and the step buttons ignore clicks while it is true.
    /// </summary>
    public bool Measuring = false;
    /// <summary>
    /// Counts cancelled steps, so a wait begun before a cancel is seen as stale.
    /// </summary>
    int MessAbbrüche = 0;
    /// <summary>
    /// Set by EnterDelegate once a nominal diameter is accepted; in the diameter steps it decides
    /// whether MessStart measures or opens the input.
    /// </summary>
    public bool SollEdited = false;
    public int NullVal = 0;
    /// <summary>
    /// Both snapshots are taken at construction, before Init changes the globals, and CloseOk and
    /// CloseCancel restore them.
    /// </summary>
    public D.tAuflösung AuflösungMem = D.Auflösung;
    public D.tAnwenderKorrektur AnwenderKorrekturMem = D.AnwenderKorrektur;
    public bool AbwZuGross = false;
    /// <summary>
    /// Its int value indexes aKalibTypPars, and the checks that use &lt; ksBohrung rely on every
    /// probing step coming before the diameter steps in tKalibTyp.
    /// </summary>
    public tKalibTyp KalibTypStep = tKalibTyp.ksAntastVonOben;
    /// <summary>
    /// Counts the probings done in the current step; 0 means this step has not yet inserted its own
    /// list entry.
    /// </summary>
    public int MessIdx = 0;
    public bool IsNewListEntry = false;
    public System.Windows.Controls.TextBox LastChangedTextBox;
    public struct sKalibTypPars
    {
      public Abl.tMessaufgabe Messaufgabe;
      public string sAnweisung;
      public string sImage;
    }
    /// <summary>
    /// Indexed by (int)KalibTypStep, so the entry order must follow tKalibTyp, and Page_Loaded
    /// indexes it with every enum value. Messaufgabe is the task requested again for each repeated
    /// probing of a step.
    /// </summary>
    public sKalibTypPars[] aKalibTypPars = { 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maAntastenUnten, sAnweisung = "S~Wiederholbarkeit Ebene", sImage = "Antastung_von_oben_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maAntastenOben, sAnweisung = "S~Wiederholbarkeit Ebene", sImage = "Antastung_von_unten_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maBohrungUnten, sAnweisung = "S~Wiederholbarkeit Bohrung", sImage = "Bohrung_unten_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maBohrungOben, sAnweisung = "S~Wiederholbarkeit Bohrung", sImage = "Bohrung_oben_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maWelleVonOben, sAnweisung = "S~Wiederholbarkeit Welle", sImage = "Welle_von_oben_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maWelleVonUnten, sAnweisung = "S~Wiederholbarkeit Welle", sImage = "Welle_von_unten_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maBohrungDurchm, sAnweisung = "S~Abweichung Bohrung", sImage = "Bohrung_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maWelle, sAnweisung = "S~Abweichung Welle", sImage = "Welle_100.bmp" }, 
      new sKalibTypPars() { Messaufgabe = Abl.tMessaufgabe.maNone, sAnweisung = "", sImage = "" }
    };
    /// <summary>
    /// Hides the input and measuring canvases and moves them down, and keeps OK disabled until
    /// CtrlOkEnabled finds enough results.
    /// </summary>
    public PageKalibWh()
    {
      InitializeComponent();
      this.DataGrid.EnableColumnVirtualization = true;
      this.DataGrid.EnableRowVirtualization = true;
      SetNorm();
      CanvasTexte.Visibility = System.Windows.Visibility.Hidden;
      this.CanvasEingabe.Visibility = System.Windows.Visibility.Hidden;
      System.Windows.Thickness ThickNess = this.CanvasEingabe.Margin;
      ThickNess.Top = 160;
      this.CanvasEingabe.Margin = ThickNess;
      this.CanvasMessen.Visibility = System.Windows.Visibility.Hidden;
      ThickNess = this.CanvasMessen.Margin;
      ThickNess.Top = 160;
      this.CanvasMessen.Margin = ThickNess;
      this.DataGrid.CanUserAddRows = false;
      App.AppWindow.ButtonOk.IsEnabled = false;
      // Keeps the label's starting foreground brush.
      LblStdColor = this.LblTextOben.Foreground;
      ThickNess = this.BorderTasterEinmessen.Margin;
      ThickNess.Top = 82;
      this.BorderTasterEinmessen.Margin = ThickNess;
      App.AppWindow.ButtonTasterkalibrierung.IsEnabled = true;
      this.BorderTasterEinmessen.Visibility = System.Windows.Visibility.Hidden;
    }
    /// <summary>
    /// Translation runs on load, so instructions set later by ActivateKalibStep show in the current
    /// language.
    /// </summary>
    private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
      Tools.Translate.TranslateChildControls(this, 0);
      foreach (tKalibTyp KalibTyp in Enum.GetValues(typeof(tKalibTyp)))
      {
        // Passing the field of an array element by ref changes the struct stored in the array; a
        // local copy would leave aKalibTypPars untranslated.
        Tools.Translate.TranslateString(ref aKalibTypPars[(int)KalibTyp].sAnweisung);
      }
    }
    /// <summary>
    /// Mirrors D.KalibDAkkS on the two standard buttons: 1 marks DAkkS active and 0 marks the
    /// factory standard active; any other value leaves both inactive.
    /// </summary>
    public void SetNorm()
    {
      if (D.KalibDAkkS == 1)
        Tools.Buttons.ShowButtonAktive(ButtonDAkkS, true, false);
      else
        Tools.Buttons.ShowButtonAktive(ButtonDAkkS, false, false);
      if (D.KalibDAkkS == 0)
        Tools.Buttons.ShowButtonAktive(ButtonWN, true, false);
      else
        Tools.Buttons.ShowButtonAktive(ButtonWN, false, false);
    }
    /// <summary>
    /// Puts the symbol area back to the probing images of the first two steps, hides the text and
    /// result labels, and unlocks both standard buttons for a new run.
    /// </summary>
    public void ResetAblauf()
    {
      ImgButtonSymbolOben.Visibility = System.Windows.Visibility.Visible;
      ImgButtonSymbolUnten.Visibility = System.Windows.Visibility.Visible;
      LblTextOben.Visibility = System.Windows.Visibility.Hidden;
      LblTextUnten.Visibility = System.Windows.Visibility.Hidden;
      ButtonWN.IsEnabled = true;
      ButtonDAkkS.IsEnabled = true;
      ImgButtonSymbolOben.Source = ImgAntastenUnten.Source;
      ImgButtonSymbolOben.Visibility = System.Windows.Visibility.Visible;
      LblValOben.Visibility = System.Windows.Visibility.Hidden;
      ImgButtonSymbolUnten.Source = ImgAntastenOben.Source;
      ImgButtonSymbolUnten.Visibility = System.Windows.Visibility.Visible;
      LblValUnten.Visibility = System.Windows.Visibility.Hidden;
    }
    /// <summary>
    /// Each step starts with MessIdx at 0, and only the button of the current step is enabled and
    /// blinking. The standard buttons are enabled again only in the first step, so the standard
    /// cannot change in the middle of a run.
    /// </summary>
    public void ActivateKalibStep()
    {
      MessIdx = 0;
      LblAnweisung.Content = aKalibTypPars[(int)KalibTypStep].sAnweisung;
      App.AppWindow.ButtonTasterkalibrierung.IsEnabled = true;
      switch (KalibTypStep)
      {
        case tKalibTyp.ksAntastVonOben:
          ButtonWN.IsEnabled = true;
          ButtonDAkkS.IsEnabled = true;
          ButtonAntastungUnten.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonAntastungUnten);
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksAntastVonUnten:
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonAntastungOben);
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksBohrungUnten:
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonBohrungUnten);
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksBohrungOben:
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonBohrungOben);
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksWelleVonOben:
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonWelleVonOben);
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksWelleVonUnten:
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonWelleVonUnten);
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksBohrung:
          SollEdited = false;
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonBohrung);
          ButtonWelle.IsEnabled = false;
          break;
        case tKalibTyp.ksWelle:
          SollEdited = false;
          ButtonAntastungUnten.IsEnabled = false;
          ButtonAntastungOben.IsEnabled = false;
          ButtonBohrungUnten.IsEnabled = false;
          ButtonBohrungOben.IsEnabled = false;
          ButtonWelleVonOben.IsEnabled = false;
          ButtonWelleVonUnten.IsEnabled = false;
          ButtonBohrung.IsEnabled = false;
          ButtonWelle.IsEnabled = true;
          Tools.Buttons.SetBlinkButton(ButtonWelle);
          break;
      }
    }
    /// <summary>
    /// Asks before deleting existing results when the first step starts again; answering No returns
    /// with Measuring still false, so the caller can tell the step did not start.
    /// </summary>
    private void MessStart()
    {
      if (KalibTypStep == tKalibTyp.ksAntastVonOben && D.LstKalibWh.Count > 0)
      {
        System.Windows.MessageBoxResult result = WPFMessageBox.MessageBox.Show(Translate.ButtonContents, LblMsgNeustart.Content.ToString(), LblMsgDelKalib.Content.ToString(), WPFMessageBox.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No, System.Windows.MessageBoxOptions.None);
        if (result == System.Windows.MessageBoxResult.Yes)
        {
          D.LstKalibWh.Clear();
          DataGridRefresh();
        }
        else
          return;
      }

      // Only the first step of each image pair swaps the symbols; the second step of the pair
      // keeps them, so its result label appears beside the first step's result.
      switch (KalibTypStep)
      {
        case tKalibTyp.ksAntastVonOben:
          ResetAblauf();
          break;
        case tKalibTyp.ksAntastVonUnten:
          break;
        case tKalibTyp.ksBohrungUnten:
          ImgButtonSymbolOben.Source = ImgBohrungUnten.Source;
          ImgButtonSymbolOben.Visibility = System.Windows.Visibility.Visible;
          LblValOben.Visibility = System.Windows.Visibility.Hidden;
          ImgButtonSymbolUnten.Source = ImgBohrungOben.Source;
          ImgButtonSymbolUnten.Visibility = System.Windows.Visibility.Visible;
          LblValUnten.Visibility = System.Windows.Visibility.Hidden;
          break;
        case tKalibTyp.ksBohrungOben:
          break;
        case tKalibTyp.ksWelleVonOben:
          ImgButtonSymbolOben.Source = ImgWelleVonOben.Source;
          ImgButtonSymbolOben.Visibility = System.Windows.Visibility.Visible;
          LblValOben.Visibility = System.Windows.Visibility.Hidden;
          ImgButtonSymbolUnten.Source = ImgWelleVonUnten.Source;
          ImgButtonSymbolUnten.Visibility = System.Windows.Visibility.Visible;
          LblValUnten.Visibility = System.Windows.Visibility.Hidden;
          break;
        case tKalibTyp.ksWelleVonUnten:
          ButtonAntastungUnten.IsEnabled = false;
          break;
        case tKalibTyp.ksBohrung:
          // Two clicks make up a diameter step: the first opens the nominal input, and after
          // EnterDelegate sets SollEdited the second click requests the measurement.
          if (SollEdited)
          {
            Tools.Buttons.ResetBlinkButton();
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maBohrungDurchm;
            Measuring = true;
          }
          else
          {
            ImgButtonSymbolOben.Visibility = System.Windows.Visibility.Hidden;
            ImgButtonSymbolUnten.Visibility = System.Windows.Visibility.Hidden;
            LblTextOben.Visibility = System.Windows.Visibility.Visible;
            LblTextUnten.Visibility = System.Windows.Visibility.Visible;
            LblValOben.Visibility = System.Windows.Visibility.Hidden;
            LblValUnten.Visibility = System.Windows.Visibility.Hidden;
            SollEdited = false;
            this.CanvasEingabe.Visibility = System.Windows.Visibility.Visible;
            TextBox.Text = DM.RohToUnitString(D.KalibDurchmBohrung);
            // With this set, both PreviewLostKeyboardFocus handlers swallow focus changes, so
            // focus stays in the TextBox while the keypad is shown.
            D.PreventFocusLost = true;
            Edit.ShowNumTast(App.AppWindow, 150, 450, false, TextBox);
            // The keypad's Enter now runs EnterDelegate, which stores the typed nominal value.
            Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(EnterDelegate));
          }
          break;
        case tKalibTyp.ksWelle:
          if (SollEdited)
          {
            Tools.Buttons.ResetBlinkButton();
            Abl.NextMessaufgabe = Abl.tMessaufgabe.maWelle;
            Measuring = true;
          }
          else
          {
            LblValOben.Visibility = System.Windows.Visibility.Hidden;
            LblValUnten.Visibility = System.Windows.Visibility.Hidden;
            SollEdited = false;
            this.CanvasEingabe.Visibility = System.Windows.Visibility.Visible;
            TextBox.Text = DM.RohToUnitString(D.KalibDurchmWelle);
            D.PreventFocusLost = true;
            Edit.ShowNumTast(App.AppWindow, 150, 450, false, TextBox);
            Edit.NT.SetEnterDelegate(new Tools.NumTastatur.NumTastEnterDelegate(EnterDelegate));
          }
          break;
      }
      // Probing steps always start measuring here; diameter steps start measuring only in the
      // SollEdited branch above.
      if (KalibTypStep < tKalibTyp.ksBohrung) Measuring = true;
      if (KalibTypStep < tKalibTyp.ksBohrung) this.CanvasMessen.Visibility = System.Windows.Visibility.Visible;
      TasterKalibMsgShow = false;
      // This also stops the blink when only the input was opened; EnterDelegate starts it again
      // for the second click.
      Tools.Buttons.ResetBlinkButton();
      // Locks in the chosen standard by disabling the other button, so the count and end of the
      // run cannot change mid-sequence.
      if (Tools.Buttons.IsButtonActive(ButtonDAkkS))
        ButtonWN.IsEnabled = false;
      else
        ButtonDAkkS.IsEnabled = false;
      App.AppWindow.ButtonTasterkalibrierung.IsEnabled = false;
    }
    /// <summary>
    /// The delay gives the probe time to lift before the next probing is requested. The Measuring
    /// and MessAbbrüche checks prevent a cancel made during the wait, even if a step is started
    /// again before it ends, from starting another probing.
    /// </summary>
    private async void WaitAndSetNextMessaufgabe(Abl.tMessaufgabe Ma)
    {
      int Abbrüche = MessAbbrüche;
      // The wait does not block the UI thread, and Abl.NextMessaufgabe is written on it afterwards.
      await Task.Delay(2000);
      if (Measuring && Abbrüche == MessAbbrüche)
        Abl.NextMessaufgabe = Ma;
    }
    /// <summary>
    /// Returns the largest iId plus one, so ids 3, 7 and 5 give 8 and an empty list gives 1.
    /// Removing the entry with the highest id lets that id be used again.
    /// </summary>
    public int NextMesswertId()
    {
      int i, Max = 0;
      for (i = 0; i < D.LstKalibWh.Count; i++)
      {
        if (D.LstKalibWh[i].iId > Max)
          Max = D.LstKalibWh[i].iId;
      }
      return Max + 1;
    }
    /// <summary>
    /// Probing steps store RohVal in the newest entry. The first value inserts a KalWert at index 0
    /// and later values pass MessIdx and RohVal to that same entry. Diameter steps ignore RohVal
    /// and store the span between the two probing positions in the entry that EnterDelegate
    /// created.
    /// </summary>
    public void RefreshKalibStep(int RohVal)
    {
      if (!Measuring)
        return;
      bool Stop = false;
      if (KalibTypStep < tKalibTyp.ksBohrung)
      {
        if (MessIdx == 0)
        {
          D.LstKalibWh.Insert(0, new KalWert() { KalibTyp = KalibTypStep, NullpunktTyp = D.NullpunktTyp(), ImageNull = D.ImageNull(), iId = NextMesswertId(), KalibValIdx = 0, KalibEinzelMessValsRoh = RohVal, Image1 = D.PrintPath + aKalibTypPars[(int)KalibTypStep].sImage });
        }
        else
        {
          D.LstKalibWh[0].KalibValIdx = MessIdx;
          D.LstKalibWh[0].KalibEinzelMessValsRoh = RohVal;
        }
      }
      else
      {
        // For example, positions 12500 and 2500 store 10000, and the order of the two positions
        // does not matter because of Math.Abs.
        D.LstKalibWh[0].iValue2 = Math.Abs(Abl.aAntastPos[1] - Abl.aAntastPos[0]);
      }
      DataGridRefresh();
      MessIdx++;
      // The number of probings per step depends on the standard: the factory standard takes
      // D.KalibMwCnt (test parameters), DAkkS D.KalibWhMwCnt[1]. Diameter steps
      // always end after one result.
      if (KalibTypStep < tKalibTyp.ksBohrung && MessIdx < (D.KalibDAkkS == 0 ? D.KalibMwCnt : D.KalibWhMwCnt[1]))
      {
        // Not awaited, so this call returns at once, and the next value arrives through
        // NeuMesswert after the delayed request.
        WaitAndSetNextMessaufgabe(aKalibTypPars[(int)KalibTypStep].Messaufgabe);
      }
      else
      {
        this.CanvasMessen.Visibility = System.Windows.Visibility.Hidden;
        Measuring = false;
        // The first step of each image pair shows its result in the upper label and the second
        // step in the lower one; diameter results go to the lower label because the upper one
        // holds the nominal value.
        switch (KalibTypStep)
        {
          case tKalibTyp.ksAntastVonOben:
          case tKalibTyp.ksBohrungUnten:
          case tKalibTyp.ksWelleVonOben:
            LblValOben.Visibility = System.Windows.Visibility.Visible;
            LblValOben.Content = D.LstKalibWh[0].sValue2Erg;
            break;
          case tKalibTyp.ksAntastVonUnten:
          case tKalibTyp.ksBohrungOben:
          case tKalibTyp.ksWelleVonUnten:
            LblValUnten.Visibility = System.Windows.Visibility.Visible;
            LblValUnten.Content = D.LstKalibWh[0].sValue2Erg;
            break;
          case tKalibTyp.ksBohrung:
          case tKalibTyp.ksWelle:
            LblValUnten.Visibility = System.Windows.Visibility.Visible;
            LblValUnten.Content = D.LstKalibWh[0].sValue2Erg;
            break;
        }
        // Moves to the next enum value, which assumes that tKalibTyp values are consecutive.
        KalibTypStep = KalibTypStep + 1;
        // DAkkS runs every step up to EnumCount, diameter steps included, while the factory
        // standard ends after ksWelleVonUnten. After the end message the sequence returns to the
        // first step.
        if (D.KalibDAkkS == 1)
        {
          if (KalibTypStep == tKalibTyp.EnumCount)
          //Ende
          {
            Stop = true;
          }
        }
        else
        {
          if (KalibTypStep > tKalibTyp.ksWelleVonUnten)
          //Ende
          {
            Stop = true;
          }
        }
        if (Stop)
        {
          WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgEnde.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
          KalibTypStep = tKalibTyp.ksAntastVonOben;
        }
        ActivateKalibStep();
      }
    }
    /// <summary>
    /// Shows the current position as unit text in LblInVal.
    /// </summary>
    public void NewZVal()
    {
      LblInVal.Content = DM.RohPosToUnitString(true, Abl.AktPos, Abl.FährtAufwärts, D.NullpunktTyp());
    }
    /// <summary>
    /// Stores the value, then loops on D.DoEvents until Abl.AbhebenReady() returns true, so the
    /// grid and OK state are updated only after that. The loop keeps this method from returning
    /// while it waits.
    /// </summary>
    public void NeuMesswert(int AntastPos)
    {
      RefreshKalibStep(AntastPos);
      do { D.DoEvents(); } while (!Abl.AbhebenReady());
      DataGrid.Items.Refresh();
      CtrlOkEnabled();
    }
    public void SetBlinkButtonWelle()
    {
      Tools.Buttons.SetBlinkButton(ButtonWelle);
    }
    /// <summary>
    /// The Uid of the border serves as a toggle, "" or "X", so each tick flips between the probe
    /// hint and the instruction and the hint blinks every two ticks. Once TasterKalibMsgShow is
    /// false the instruction stays visible.
    /// </summary>
    public void TimerSek_Tick()
    {
      if (TasterKalibMsgShow)
      {
        if (BorderTasterEinmessen.Uid == "")
        {
          BorderTasterEinmessen.Uid = "X";
          BorderTasterEinmessen.Visibility = System.Windows.Visibility.Visible;
          BorderAnweisung.Visibility = System.Windows.Visibility.Hidden;
        }
        else
        {
          BorderTasterEinmessen.Uid = "";
          BorderTasterEinmessen.Visibility = System.Windows.Visibility.Hidden;
          BorderAnweisung.Visibility = System.Windows.Visibility.Visible;
        }
      }
      else
      {
        BorderTasterEinmessen.Visibility = System.Windows.Visibility.Hidden;
        BorderAnweisung.Visibility = System.Windows.Visibility.Visible;
      }
    }
    /// <summary>
    /// The resolution is forced to a0001 for the page. The user correction, restored from the
    /// snapshot, loses its Z part: akZ becomes akNone and akZX becomes akX.
    /// </summary>
    public void Init(bool durchführen)
    {
      Durchführen = durchführen;
      D.Auflösung = D.tAuflösung.a0001;
      D.AnwenderKorrektur = AnwenderKorrekturMem;
      if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akZ)
        D.AnwenderKorrektur = D.tAnwenderKorrektur.akNone;
      if (D.AnwenderKorrektur == D.tAnwenderKorrektur.akZX)
        D.AnwenderKorrektur = D.tAnwenderKorrektur.akX;
      if (Durchführen)
      {
        TasterKalibMsgShow = true;
        D.LstKalibWh.Clear();
        App.AppWindow.ButtonTasterkalibrierung.IsEnabled = true;
        // Coming from the probe calibration menu hides the instruction border at first, and
        // TimerSek_Tick shows it again on its ticks.
        if (D.CallMenü == D.tMenü.mTasterKalib)
        {
          this.BorderAnweisung.Visibility = System.Windows.Visibility.Hidden;
          if (D.LstKalibWh.Count > 0)
          {
            DataGrid.ScrollIntoView(DataGrid.Items[0]);
            DataGrid.SelectedIndex = 0;
          }
        }
        else
        {
          this.BorderAnweisung.Visibility = System.Windows.Visibility.Visible;
        }
        ResetAblauf();
        MessIdx = 0;
        ActivateKalibStep();
        CtrlOkEnabled();
        DataGridRefresh();
      }
      else
      {
        // View-only mode keeps the first step's buttons and the calibration button disabled and
        // only shows the existing list.
        TasterKalibMsgShow = false;
        App.AppWindow.ButtonTasterkalibrierung.IsEnabled = false;
        ButtonAntastungOben.IsEnabled = false;
        ButtonAntastungUnten.IsEnabled = false;
        DataGridRefresh();
      }
    }
    /// <summary>
    /// Each call undoes one level and returns false while there is something to undo. It first
    /// closes the input, then aborts the current step, and only after that returns true so the page
    /// can be left.
    /// </summary>
    public bool HandleCancel()
    {
      if (this.CanvasEingabe.Visibility == System.Windows.Visibility.Visible)
      {
        this.CanvasEingabe.Visibility = System.Windows.Visibility.Hidden;
        Edit.HideNumTast();
        return false;
      }
      else if (Measuring || SollEdited)
      {
        this.CanvasMessen.Visibility = System.Windows.Visibility.Hidden;
        Measuring = false;
        // Any WaitAndSetNextMessaufgabe still waiting sees the changed count and does not request
        // another probing.
        MessAbbrüche++;
        SollEdited = false;
        // Only probing steps raise MessIdx, so a partial probing entry is removed here. The entry
        // a diameter step made in EnterDelegate stays, and EnterDelegate only updates it next
        // time.
        if (MessIdx > 0)
        {
          D.LstKalibWh.RemoveAt(0);
          MessIdx = 0;
          DataGridRefresh();

        }
        ActivateKalibStep();
        return false;
      }
      else
      {
        D.CallMenü = CallMenü;
        return true;
      }
    }
    /// <summary>
    /// With the input open, OK accepts the typed value as Enter would and keeps the page open;
    /// otherwise it returns true to leave.
    /// </summary>
    public bool HandleOk()
    {
      if (this.CanvasEingabe.Visibility == System.Windows.Visibility.Visible)
      {
        Edit.HideNumTast();
        EnterDelegate();
        return false;
      }
      else
      {
        D.CallMenü = CallMenü;
        return true;
      }
    }
    public void CloseCancel()
    {
      D.Auflösung = AuflösungMem;
      D.AnwenderKorrektur = AnwenderKorrekturMem;
    }
    /// <summary>
    /// The file is written before the snapshots are restored.
    /// </summary>
    public void CloseOk()
    {
      ExportKalibTxtFile();
      D.Auflösung = AuflösungMem;
      D.AnwenderKorrektur = AnwenderKorrekturMem;
    }
    /// <summary>
    /// A run needs at least two results before OK is offered; one result keeps OK disabled unless
    /// D.Demo is set.
    /// </summary>
    private void CtrlOkEnabled()
    {
      App.AppWindow.ButtonOk.IsEnabled = D.LstKalibWh.Count>1||D.Demo;
    }

    /// <summary>
    /// Rebinds and refreshes so that inserts and removals in D.LstKalibWh show in the grid. The
    /// fixed widths are applied again each time, which needs at least six columns.
    /// </summary>
    public void DataGridRefresh()
    {
      this.DataGrid.ItemsSource = D.LstKalibWh;
      this.DataGrid.Items.Refresh();
      this.DataGrid.Columns[0].Width = 34;
      this.DataGrid.Columns[1].Width = 25;
      this.DataGrid.Columns[2].Width = 25;
      this.DataGrid.Columns[3].Width = 118;
      this.DataGrid.Columns[4].Width = 25;
      this.DataGrid.Columns[5].Width = 118;
    }
    /// <summary>
    /// Clearing each selection keeps rows from staying highlighted.
    /// </summary>
    private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      DataGrid.UnselectAll();
    }

    /// <summary>
    /// Writes to D.CommonDataPath joined with D.KalibWhFileName plus ".txt"; StreamWriter replaces
    /// an existing file with that name.
    /// </summary>
    public void ExportKalibTxtFile()
    {
      string s;
      string Fn = D.KalibWhFileName + ".txt";
      System.IO.StreamWriter SW = new System.IO.StreamWriter(D.CommonDataPath + @"\" + Fn);
      s = "Calibration Range";
      SW.WriteLine(s);
      if(D.KalibDAkkS==1)
        s = "Standard: DAkkS";
      else
        s = "Factory-standard";
      SW.WriteLine(s);
      // Zero-padded to eight digits, so 1234 is written as 00001234.
      s = "Serial number:\t" + D.SerialNo.ToString("00000000");
      SW.WriteLine(s);
      s = "Article number:\t" + D.aArticleNo[(int)D.ArticleNo].uiNumber.ToString("0000000");
      SW.WriteLine(s);
      s = "Date:\t" + D.DateStrInFile(System.DateTime.Now);
      SW.WriteLine(s);
      // New entries are inserted at index 0, so walking backwards writes the results in the order
      // they were measured.
      for (int ResIdx = D.LstKalibWh.Count - 1; ResIdx >= 0; ResIdx--)
      {
        SW.WriteLine("");
        SW.WriteLine(D.LstKalibWh[ResIdx].sExportTitle1);
        SW.WriteLine(D.LstKalibWh[ResIdx].sExportTitle2);
        SW.WriteLine(D.LstKalibWh[ResIdx].sExportErg);
      }
      SW.Close();
    }

    /// <summary>
    /// Marking the event handled stops the window from being moved when a touch scroll reaches the
    /// end of the grid.
    /// </summary>
    private void DataGrid_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
    {
      e.Handled = true;
    }

    private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
    {
    }

    /// <summary>
    /// A cell that gets focus goes straight into edit mode instead of waiting for a second click.
    /// </summary>
    private void DataGrid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.DataGridCell))
      {
        System.Windows.Controls.DataGrid SenderDataGrid = (System.Windows.Controls.DataGrid)sender;
        SenderDataGrid.BeginEdit(e);
      }
    }
    /// <summary>
    /// Returns early when D.ShowHelp takes the click, as every button handler here does, and
    /// ignores the click while the input is open.
    /// </summary>
    private void ButtonEdit_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (this.CanvasEingabe.Visibility == System.Windows.Visibility.Hidden)
      {
        IsNewListEntry = false;
        StartEdit();
      }
    }
    private void StartEdit()
    {
    }
    private void Page_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
      e.Handled = D.PreventFocusLost;
    }
    private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      // Filtering uses the flag for the current unit and the decimal places of the current
      // resolution in that unit, which Init set to a0001.
      e.Handled = Edit.PositionEditKeyDownHandled((System.Windows.Controls.TextBox)sender, e.Key, D.bVkEinheit[(int)D.Einheit], D.aAuflösung[(int)D.Auflösung].aAuflösungUnit[(int)D.Einheit].Nk);
    }
    private void TextBox_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
      e.Handled = D.PreventFocusLost;
    }
    private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      // Makes the keypad type into this TextBox.
      Edit.NT.TB = ((System.Windows.Controls.TextBox)sender);
    }
    private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
    {
    }
    private void DataGrid_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
    }
    /// <summary>
    /// OK follows the input text: it is enabled while the text is not empty, and the next
    /// CtrlOkEnabled call replaces this state.
    /// </summary>
    private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      string NewText = TextBox.Text;
      App.AppWindow.ButtonOk.IsEnabled = NewText.Length > 0;
    }

    /// <summary>
    /// The standard chosen here sets the probing count in RefreshKalibStep and whether the diameter
    /// steps follow.
    /// </summary>
    private void ButtonWN_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;

      D.KalibDAkkS = 0;
      SetNorm();
  }
    private void ButtonDAkkS_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;

      D.KalibDAkkS = 1;
      SetNorm();
    }
    /// <summary>
    /// The button of the first step; the Measuring guard keeps a running step from being started
    /// again.
    /// </summary>
    public void ButtonAntastungUnten_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      MessStart();
      // No to the restart question leaves MessStart without starting the step.
      if (Measuring)
        Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenUnten;
    }
    public void ButtonAntastungOben_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      // MessStart asks its restart question only in the first step, so here it always starts
      // measuring and the task can be requested right away.
      MessStart();
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maAntastenOben;
    }
    /// <summary>
    /// Ignored while the input is open, so a click cannot start a step that has no nominal value
    /// yet.
    /// </summary>
    private void ButtonBohrung_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      if (this.CanvasEingabe.Visibility == System.Windows.Visibility.Visible)
        return;
      MessStart();
    }
private void ButtonWelle_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      // During the shaft measurement, a click while Abl.MessaufgabeStepWait is set clears that
      // flag and marks the button active instead of starting a new step; help mode skips this.
      if (Measuring)
      {
        if (Abl.AktMessaufgabe == Abl.tMessaufgabe.maWelle && !D.HelpActive)
        {
          if (Abl.MessaufgabeStepWait)
          {
            Abl.MessaufgabeStepWait = false;
            Tools.Buttons.ResetBlinkButton();
            Buttons.ShowButtonAktive(ButtonWelle, true, true);
          }
        }
      }
      else
      {
        if (this.CanvasEingabe.Visibility == System.Windows.Visibility.Visible)
          return;
        MessStart();
      }
    }
    /// <summary>
    /// The text is parsed in the display unit and converted to raw units, then stored as the
    /// nominal value for the step. The same conversion shows it in the upper label, and the method
    /// always returns true.
    /// </summary>
    public bool EnterDelegate()
    {
      string InStr = TextBox.Text;
      int InVal = DM.UnitToRoh(D.StrToDouble(InStr));
      if (KalibTypStep == tKalibTyp.ksBohrung)
        D.KalibDurchmBohrung = InVal;
      else
        D.KalibDurchmWelle = InVal;
      LblValOben.Content = DM.RohToUnitString(InVal);
      LblValOben.Visibility = System.Windows.Visibility.Visible;
      this.CanvasEingabe.Visibility = System.Windows.Visibility.Hidden;
      // When the list holds no more entries than the step's index, that is one per earlier step, a
      // new entry is inserted. Otherwise this step's entry already sits at index 0, left there by
      // a cancel, and only its nominal value is replaced.
      if (D.LstKalibWh.Count <= (int)KalibTypStep)
      {
        D.LstKalibWh.Insert(0, new KalWert() { KalibTyp = KalibTypStep, NullpunktTyp = D.NullpunktTyp(), ImageNull = D.ImageNull(), iId = NextMesswertId(), Image1 = D.PrintPath + aKalibTypPars[(int)KalibTypStep].sImage, iValue1 = InVal });
      }
      else
      {
        D.LstKalibWh[0].iValue1 = InVal;
      }
      DataGridRefresh();
      SollEdited = true;
      // The step button blinks again to call for the second click that measures.
      if (KalibTypStep == tKalibTyp.ksBohrung)
      {
        ButtonBohrung.IsEnabled = true;
        Tools.Buttons.SetBlinkButton(ButtonBohrung);
      }
      if (KalibTypStep == tKalibTyp.ksWelle)
      {
        ButtonWelle.IsEnabled = true;
        Tools.Buttons.SetBlinkButton(ButtonWelle);
      }
      return true;
    }

    /// <summary>
    /// The rest of the step buttons follow one pattern: start the step, then request its task.
    /// </summary>
    private void ButtonBohrungOben_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      MessStart();
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maBohrungOben;
    }

    private void ButtonBohrungUnten_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      MessStart();
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maBohrungUnten;
    }

    private void ButtonWelleVonUnten_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      MessStart();
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maWelleVonUnten;
    }

    private void ButtonWelleVonOben_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      if (D.ShowHelp(sender, e))
        return;
      if (Measuring)
        return;
      MessStart();
      Abl.NextMessaufgabe = Abl.tMessaufgabe.maWelleVonOben;
    }
  }
}
