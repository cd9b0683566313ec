/*
 * A WPF page for editing eight protocol texts held in static members of D (three headers, Artikel,
 * Bezeichnung, two texts and a comment) and for viewing a header PDF. Each field button opens an
 * input canvas through Tools.Edit.StartEdit with the current value and the field's label. Enter or
 * OK copies the text box into that D member, while Cancel only closes the input. The D values are
 * snapshotted when the page is created, so CloseCancel can restore them and CloseOk keeps them.
 * HandleOk and HandleCancel let the host window send its OK and Cancel to an open input first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;

namespace _817_WPF
{
    public partial class PageMenüProtokoll : Page
    {
        /// <summary>
        /// Stays null until the first edit starts, and TextBoxEnterDelegate then matches no field
        /// and writes nothing to D.
        /// </summary>
        private Button EditButton = null; // Button, welches das Editieren eingeschaltet hat

        // Alte Werte merken (falls Eingabe abgebrochen wird)
        private string ProtHeader1Mem = D.ProtHeader1;
        /// <summary>
        /// These field initializers run before the constructor body, so the snapshot reflects D as
        /// it was when the page object was created, not when it is shown.
        /// </summary>
        private string ProtHeader2Mem = D.ProtHeader2;
        private string ProtHeader3Mem = D.ProtHeader3;
        private string ProtArtikelMem = D.ProtArtikel;
        private string ProtBezeichnungMem = D.ProtBezeichnung;
        private string ProtText1Mem = D.ProtText1;
        private string ProtText2Mem = D.ProtText2;
        private string ProtKommentarMem = D.ProtKommentar;

        #region Init

        public PageMenüProtokoll()
        {
            InitializeComponent();

            // The canvas starts hidden, and its Visibility is the only "editing in progress" flag
            // that HandleOk and HandleCancel test.
            CanvasEingabe.Visibility = Visibility.Hidden;
            Thickness m = CanvasEingabe.Margin;
            m.Top = 0;
            CanvasEingabe.Margin = m;
            LabelEingabeText.Content = "Hallo";    
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this, 0);
        }

        #endregion

        #region IBaseInterface
        /// <summary>
        /// During editing, Cancel goes through EndEdit, which never copies the text box, so the
        /// typed text is discarded.
        /// </summary>
        public bool HandleCancel()
        {
            if (CanvasEingabe.Visibility == Visibility.Visible)
            {
                EndEdit();
                return false; // Cancel wurde verarbeitet
            }

            return true;  // Cancel muss noch verarbeitet werden
        }

        /// <summary>
        /// During editing, OK takes the same path as Enter, so the value is committed to D.
        /// </summary>
        public bool HandleOk()
        {
            if (CanvasEingabe.Visibility == Visibility.Visible)
            {
                HandleEditingOk();
                return false;  // Okay wurde verarbeitet
            }

            return true; // Okay muss noch verarbeitet werden
        }
        #endregion

        #region Gemeinsame Routinen

        private void EndEdit()
        {
            // Eingabecanvas ausbleden und Zustand für Programm merken
            CanvasEingabe.Visibility = Visibility.Hidden;
            Tools.Edit.HideTastatur();

            // Clearing this ends the focus lock in TextBoxPr_PreviewLostKeyboardFocus, and
            // EnabButtons(true) re-enables the field buttons.
            D.PreventFocusLost = false;
            EnabButtons(true); // Alle Buttons freigeben
        }

        private void HandleEditingOk()
        {
            // Eingabe beenden und übernehmen (wird in "TextBoxEnterDelegate" gemacht)
            TextBoxEnterDelegate();
        }

        // Verlassen -> Alles beim alten lassen
        // Muss von außen aufgerufen werden
        public void CloseCancel()
        {
            // Restores the construction-time snapshot, which also discards values already
            // committed with OK while on this page.
            D.ProtHeader1 = ProtHeader1Mem;
            D.ProtHeader2 = ProtHeader2Mem;
            D.ProtHeader3 = ProtHeader3Mem;
            D.ProtArtikel = ProtArtikelMem;
            D.ProtBezeichnung = ProtBezeichnungMem;
            D.ProtText1 = ProtText1Mem;
            D.ProtText2 = ProtText2Mem;
            D.ProtKommentar = ProtKommentarMem;
        }

        // Verlassen -> Eingaben übernehmen (nichts machen, Werte sind bereits gesetzt)
        public void CloseOk()
        {
        }

        public void EnabButtons(bool Enab)
        {
            // Alle Buttons aus/einschalten
            // Genutzt von "ButtonStartEingabe" und "EndEdit"

            ButtonHeader1.IsEnabled = Enab;
            ButtonHeader2.IsEnabled = Enab;
            ButtonHeader3.IsEnabled = Enab;
            ButtonArtikel.IsEnabled = Enab;
            ButtonBezeichnung.IsEnabled = Enab;
            ButtonText1.IsEnabled = Enab;
            ButtonText2.IsEnabled = Enab;
            ButtonKommentar.IsEnabled = Enab;
        }

        /// <summary>
        /// Setting Handled to true in the preview event cancels the keyboard focus move, so the
        /// text box keeps focus while editing.
        /// </summary>
        private void TextBoxPr_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focuswechsel unterbinden, wenn Tastatur eingeblendet ist
            // "D.PreventFocusLost" wird in "EndEdit" gelöscht
            e.Handled = D.PreventFocusLost;
        }

        #endregion

        #region Eingaben

        // Eingabe: Aufruf einer Eingabe
        private void ButtonStartEingabe(object sender, RoutedEventArgs e)
        {
            // In help mode ShowHelp consumes the click, and no input is opened.
            if (D.ShowHelp(sender, e))
                return;
               
            CanvasEingabe.Visibility = Visibility.Visible;

            // Editieren Button speichern
            EditButton = sender as Button;

            int y;
            // The boolean passed to StartEdit is true only for the comment button, matching
            // AcceptsReturn below, so only the comment accepts line breaks.
            y = 435;
            Tools.Edit.StartEdit(App.AppWindow, App.AppWindow.ButtonOk, 0, y, sender as Button, TextBox, EditButton == ButtonKommentar,
                                        TextBoxEnterDelegate, TextBoxCancelDelegate);

            if (EditButton == ButtonKommentar)
                TextBox.AcceptsReturn = true;
            else
                TextBox.AcceptsReturn = false;

            //Übergeben
            if (EditButton == ButtonHeader1) TextBox.Text = D.ProtHeader1;
            if (EditButton == ButtonHeader2) TextBox.Text = D.ProtHeader2;
            if (EditButton == ButtonHeader3) TextBox.Text = D.ProtHeader3;
            if (EditButton == ButtonArtikel) TextBox.Text = D.ProtArtikel;
            if (EditButton == ButtonBezeichnung) TextBox.Text = D.ProtBezeichnung;
            if (EditButton == ButtonText1) TextBox.Text = D.ProtText1;
            if (EditButton == ButtonText2) TextBox.Text = D.ProtText2;
            if (EditButton == ButtonKommentar) TextBox.Text = D.ProtKommentar;

            // The label is reset first so that a sender matching none of the buttons still shows a
            // defined text.
            LabelEingabeText.Content = "Hallo";
            if (EditButton == ButtonHeader1) LabelEingabeText.Content = LabelHeader1.Content;
            if (EditButton == ButtonHeader2) LabelEingabeText.Content = LabelHeader2.Content;
            if (EditButton == ButtonHeader3) LabelEingabeText.Content = LabelHeader3.Content;
            if (EditButton == ButtonArtikel) LabelEingabeText.Content = LabelArtikel.Content;
            if (EditButton == ButtonBezeichnung) LabelEingabeText.Content = LabelBezeichnung.Content;
            if (EditButton == ButtonText1) LabelEingabeText.Content = LabelText1.Content;
            if (EditButton == ButtonText2) LabelEingabeText.Content = LabelText2.Content;
            if (EditButton == ButtonKommentar) LabelEingabeText.Content = LabelKommentar.Content;

            // Invoking an empty delegate synchronously at Background priority makes the dispatcher
            // first finish pending higher-priority work such as layout and rendering, so the label
            // and canvas are drawn before the method continues.
            Action EmptyDelegate = delegate () { };
            LabelEingabeText.Dispatcher.Invoke(EmptyDelegate, DispatcherPriority.Background);

            // With every field button disabled, no second field can be opened until EndEdit runs.
            EnabButtons(false); // Buttons aus
        }

        // OK
        public bool TextBoxEnterDelegate()
        {
            // EndEdit hides the input first. After that, at most one comparison below matches
            // EditButton, and only that D member receives the text box contents.
            EndEdit();

            string s = Tools.Edit.T.TB.Text;
            //Übernehmen
            if (EditButton == ButtonHeader1) D.ProtHeader1 = TextBox.Text;
            if (EditButton == ButtonHeader2) D.ProtHeader2 = TextBox.Text;
            if (EditButton == ButtonHeader3) D.ProtHeader3 = TextBox.Text;
            if (EditButton == ButtonArtikel) D.ProtArtikel = TextBox.Text;
            if (EditButton == ButtonBezeichnung) D.ProtBezeichnung = TextBox.Text;
            if (EditButton == ButtonText1) D.ProtText1 = TextBox.Text;
            if (EditButton == ButtonText2) D.ProtText2 = TextBox.Text;
            if (EditButton == ButtonKommentar) D.ProtKommentar = TextBox.Text;

            return true;
        }

        // Abbruch
        public bool TextBoxCancelDelegate()
        {
            // Closes the input without writing anything to D.
            EndEdit();
            return true;
        }

        #endregion

        #region Anzeigen

        // Kopf-Pdf  -> anzeigen
        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e))
                return;

            DateTime dt = DateTime.Now;
            String sdt = dt.ToString("yyMMdd-HHmm");
            // The PDF goes to the same fixed file name under CommonDataPath on every click.
            String f = D.CommonDataPath + "\\Kopf.pdf";

            D.LogDebug("1");
            Pdf pdfCreator = new Pdf();
            D.LogDebug("2");

            pdfCreator.LstContents.Clear();
            D.LogDebug(f);
            // The page list is emptied and then gets one freshly created page before the header
            // content is drawn.
            pdfCreator.LstContents.Add(pdfCreator.CreateDocument(false, f));

            D.LogDebug("3");
            pdfCreator.Contents.SaveGraphicsState();
            D.LogDebug("4");

            pdfCreator.KopfSeite1(LblTxtMessaufgabe.Content.ToString());

            D.LogDebug("5");
            // The loop reads Count after KopfSeite1, so any pages it added also get border and
            // footer; with two entries the footers are numbered 1 and 2.
            for (int iSeite = 0; iSeite < pdfCreator.LstContents.Count; iSeite++)
            {
                // Contents is switched to each page in turn because RandPlusFussZeile draws into
                // the current Contents.
                pdfCreator.Contents = pdfCreator.LstContents[iSeite];
                pdfCreator.RandPlusFussZeile(LblTxtMessaufgabe.Content.ToString(), iSeite + 1);
            }

            D.LogDebug("6");
            pdfCreator.SaveDocument();

            D.LogDebug("7");
            // The file is opened for viewing only after SaveDocument has written it.
            D.ShowFile(f);

            D.LogDebug("8");
        }
        #endregion

        #region Hilfe

        /// <summary>
        /// Clicks on the grid serve only help mode, and the handler has no other effect.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e))
                return;
        }
        #endregion
    }
}
