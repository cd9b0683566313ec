/*
 * Exports measurement results (Messwert) from the main window to PDF or text files in
 * D.MessDataPath, and handles the measurement, demo and power buttons. Both exports refuse to save
 * when 500 or more files already exist, take their rows from GetDataGridSelection, and call
 * DeleteOldestFiles afterwards. The PDF path builds pages in Pdf.LstContents through PdfDataGrid,
 * then adds border and footer to each page before saving. The Welle and Bohrung buttons start a
 * measurement on click. A press held past about 1000 ms flips their mode on a worker thread, using
 * the shared MouseDownTick and MouseCancel fields, and posts a window message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WPFMessageBox;
using Microsoft.Win32;
using System.Windows.Automation;
using System.Deployment.Application;
using System.Windows.Threading;
using System.Security.Cryptography.X509Certificates;
using HidDevLib;
using SMCloudServicesSolution;
using System.Web.UI;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using PdfFileWriter;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Interop;
using FT260LIB;
using Color = System.Drawing.Color;

namespace _817_WPF
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region SaveMesswert
        #region PDF
        public void ButtonSavePDF_Click(object sender, RoutedEventArgs e)
        {
            // When D.ShowHelp returns true the click is spent on help and nothing is saved.
            if (D.ShowHelp(sender, e)) return;
            // prüfen ob FileCount < 500
            if (D.FileCount(D.MessDataPath) >= 500)
            {
                // The warning text joins the Content of two window labels, so it shows whatever
                // text those labels currently hold.
                WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgErgListeVoll.Content.ToString() + " " + LblMsgKeinSpeichern.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
            }
            else
            {
                // Selection=true makes the export use the grid selection or the confirmed full
                // list, and DoShow=true opens the file. DeleteOldestFiles runs here even when the
                // user declines the prompt and no PDF is written.
                SaveMesswertListeToPDF(D.MessDataPath + "\\" + D.FileNamePrj("Results", DateTime.Now) + ".pdf", D.LstMesswerte, true, true);
                D.DeleteOldestFiles(D.MessDataPath);
            }
        }
        #endregion
        #region Txt
        private void ButtonSaveTxt_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (D.FileCount(D.MessDataPath) >= 500)
            {
                WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgErgListeVoll.Content.ToString() + " " + LblMsgKeinSpeichern.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
            }
            else
            {
                string FNam = D.MessDataPath + "\\" + D.FileNamePrj("Results", DateTime.Now) + ".txt";
                List<Messwert> DataSendList = new List<Messwert>();
                // Unlike the PDF path, writing, showing and trimming all depend on
                // GetDataGridSelection returning true, so a declined prompt leaves no text file.
                if (GetDataGridSelection(D.LstMesswerte, DataSendList)) {
                    D.ExportLstMesswerte(FNam, DataSendList, false);
                    D.ShowFile(FNam);
                    D.DeleteOldestFiles(D.MessDataPath);
                }
            }
        }
  
        /// <summary>
        /// Appends to LstMwDataSend without clearing it and returns true only when there is
        /// something to export. Selected grid rows win and are taken without a question. With no
        /// selection, the user is asked whether to export the whole LstMw, defaulting to No. With
        /// no selection and an empty LstMw, it returns false without asking. Both branches sort
        /// with Messwert's default comparison.
        /// </summary>
        private bool GetDataGridSelection(List<Messwert> LstMw, List<Messwert> LstMwDataSend)
                {
            // ------ Messergebnisse aus der DataGrid holen und gegebenenfalss nach Artikel sortieren ---------
            MessageBoxResult msgBoxRes = MessageBoxResult.Yes;
            int DataGridCount = DataGrid.SelectedItems.Count;
            if (DataGridCount > 0)
            {
                for (int i = 0; i < DataGridCount; i++)
                {
                    // Every selected item is cast to Messwert, so the grid must hold only Messwert
                    // rows.
                    LstMwDataSend.Add((Messwert)DataGrid.SelectedItems[i]);
                }
                LstMwDataSend.Sort();
            }
            else
            {
                msgBoxRes = MessageBoxResult.No;
                if (LstMw.Count > 0)
                {
                    // All rows are selected only while the question is open and are cleared
                    // afterwards, so the grid's previous empty selection is restored.
                    DataGrid.SelectAll();
                    msgBoxRes = WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgAlleMesswerteExportieren.Content.ToString(),"", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None);
                    DataGrid.UnselectAll();
                }
                if (msgBoxRes == MessageBoxResult.Yes)
                {
                    for (int i = 0; i < LstMw.Count; i++)
                    {
                        LstMwDataSend.Add(LstMw[i]);
                    }
                    LstMwDataSend.Sort();
                }
            }
            return (msgBoxRes == MessageBoxResult.Yes);
        }
        #endregion
        #endregion

        #region SaveMesswert
        #region PDF
        /// <summary>
        /// Keeps ButtonSavePDF disabled for the whole run. With Selection=false the full list is
        /// copied and sorted without any prompt.
        /// </summary>
        public void SaveMesswertListeToPDF(string FileName, List<Messwert> LstMw, bool Selection, bool DoShow)
        {
            ButtonSavePDF.IsEnabled = false;
            bool isSelection = true; List<Messwert> LstMwDataSend = new List<Messwert>();
            if (Selection)
            {   // ------ Messergebnisse aus der DataGrid holen und gegebenenfalss nach Artikel sortieren ---------
                isSelection = GetDataGridSelection(LstMw, LstMwDataSend);
            }
            else
            {
                for (int i = 0; i < LstMw.Count; i++)
                {
                    LstMwDataSend.Add(LstMw[i]);
                }
                LstMwDataSend.Sort();
            }
            // --- PDF ---   
            if (isSelection)
            {
                // A new Pdf each call keeps earlier pages out. LstContents holds one content per
                // page, starting with the page from CreateDocument, and PdfDataGrid may append
                // more.
                Pdf= new Pdf();
                Pdf.LstContents.Clear();
                Pdf.LstContents.Add(Pdf.CreateDocument(false, FileName));
                Pdf.Contents.SaveGraphicsState();
                Pdf.KopfSeite1(LblTxtMesswerte.Content.ToString());      // Kopfzeile 
                Pdf.Contents.RestoreGraphicsState();
                PdfDataGrid(Selection, LstMwDataSend);
                // Pdf.Contents is pointed at page i before RandPlusFussZeile, and the page number
                // passed starts at 1, so the second page gets 2.
                for (int i = 0; i < Pdf.LstContents.Count; i++)
                {
                    Pdf.Contents = Pdf.LstContents[i];
                    Pdf.RandPlusFussZeile(LblTxtMesswerte.Content.ToString(), i + 1);  // Rand und UnterZeile
                }
                Pdf.SaveDocument();
                if (DoShow) D.ShowFile(FileName);
            }
            ButtonSavePDF.IsEnabled = true;
        }

        /// <summary>
        /// Zeile is the vertical position of the current row and falls as rows are drawn. It starts
        /// at 196 on the first page, below the header, and at 274 on later pages. A row uses 12
        /// units, or 14 when it has a second value line. With only 12-unit rows, 16 rows fit the
        /// first page (196 down to 16) and 22 fit each later page.
        /// </summary>
        public void PdfDataGrid(bool Selection, List<Messwert> LstMwDataSend)
        {
            double Zeile = 196; double valY1Extra = 0;
            for (int i = 0; i < LstMwDataSend.Count; i++)
            {
                // The fit test runs before each row, so a row is never split. The new page is
                // added to LstContents so the footer loop reaches it, and it gets a rule and a
                // centered title at its top.
                if (Zeile < 15)
                {   // neue Seite
                    Pdf.LstContents.Add(Pdf.AddPage(false));
                    Pdf.DrawLine(10, 285, 205, 285, 0.2, Color.Black, null);
                    Pdf.DrawText(108.5, 287, 12, Pdf.FontNormal, Color.Black, TextJustify.Center, LblTxtMesswerte.Content.ToString());
                    Zeile = 274;
                }
                // Columns: id at x 13, Image1 at 30, ImageNull at 40.5, first value right-aligned
                // to 80, Image2 at 100, second value right-aligned to 150.
                Pdf.DrawText(13, Zeile + 3, 15, Pdf.FontNormal, Color.Black, TextJustify.Left, LstMwDataSend[i].sId);
                if (LstMwDataSend[i].Image1 != null)
                    {
                    Pdf.DrawImagefromUri(30, Zeile, 10, 10, LstMwDataSend[i].Image1);
                }
                if (LstMwDataSend[i].ImageNull != null)
                {
                    Pdf.DrawImagefromUri(40.5, Zeile, 10, 10, LstMwDataSend[i].ImageNull);
                }
                // When this call returns text, the row takes two lines. At Zeile Z the main value
                // is drawn at Z+5 instead of Z+3, and this text goes at Z-1, below it in the same
                // column.
                string valZero = LstMwDataSend[i].sValue1Func(true, D.tSendDest.PDF, false, true);
                if (valZero != "") valY1Extra = 2; else valY1Extra = 0;
                Pdf.DrawText(80, Zeile + 3 + valY1Extra, 15, Pdf.FontNormal, Color.Black, TextJustify.Right, LstMwDataSend[i].sValue1Func(true, D.tSendDest.PDF, true, false));
                if (LstMwDataSend[i].Image2 != null)
                {
                    Pdf.DrawImagefromUri(100, Zeile, 10, 10, LstMwDataSend[i].Image2);
                }
                string val = LstMwDataSend[i].sValue2Func(D.tSendDest.PDF, out bool Blk);
                // An empty second value draws nothing in that column.
                if (val != "")
                {
                    Pdf.DrawText(150, Zeile + 3, 15, Pdf.FontNormal, Color.Black, TextJustify.Right, val);
                }
                if (valZero != "")
                {
                    Zeile -= 6;
                    Pdf.DrawText(80, Zeile + 3 + valY1Extra, 15, Pdf.FontNormal, Color.Black, TextJustify.Right, valZero);
                }
                else
                {
                    Zeile -= 4;
                }
                // The separator is drawn only if the next row still fits on this page. For
                // example, Zeile 20 here becomes 12 after the step, which is below 15, so no line
                // is drawn above the page break.
                if (Zeile - 8 >= 15)
                Pdf.DrawLine(10, Zeile + 3, 205, Zeile + 3, 0.2, Color.Black, null);
                Zeile -= 8;
            }
        }
        #endregion
        #endregion




        #region Demo und Test-Knöpfe
        private void ButtonDemoAblauf_Click(object sender, RoutedEventArgs e)
        {
            // Starts the demo measurement task through the same StartMessenOrHelp entry as the
            // measurement buttons.
            if (StartMessenOrHelp(ButtonDemoAblauf, Abl.tMessaufgabe.maDemoAblauf))
            {
            }
        }
        private void BtnDemo_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips demo mode and restarts its step count at 0.
            DemoAblaufStep = 0;
            DemoAblauf = !DemoAblauf;
        }
        private void BtnBeeperCtrlOn_Click(object sender, RoutedEventArgs e)
        {
            FT260.SetBeeperControl(true);
        }
        private void BtnBeeperCtrlOff_Click(object sender, RoutedEventArgs e)
        {
            FT260.SetBeeperControl(false);
        }

        private void BtnTest_Click(object sender, RoutedEventArgs e)
        {
            D.WindowsShutDown();
        }
        private void HandleWelleBohrungMessage(int Slct)
        {
        }


        #region Wechsel WelleVonOben, BohrungUnten (Mouse)
        private void ButtonWelleVonObenVonUnten_Click(object sender, RoutedEventArgs e)
        {
            // WelleVonOben picks the measurement task, and a long press flips that flag.
            if (WelleVonOben)
            {
                if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maWelleVonOben)) return;
            }
            else
            {
                if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maWelleVonUnten)) return;
            }
        }

        private void ButtonWelleVonObenVonUnten_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press time identifies this press for the background wait, and MouseCancel is
            // cleared so a previous release doesn't end the new wait.
            MouseDownTick = Environment.TickCount;
            MouseCancel = false;
            Tools.Buttons.ShowButtonAktive(sender as Button, true, true);
            // Not awaited. The handler returns at once and the wait runs on its own.
            WelleMouseWaitAsync();
        }

        public async void WelleMouseWaitAsync()
        {
            await Task.Run(() => WelleMouseWaitAsyncMethod());
        }
        public void WelleMouseWaitAsyncMethod()
        {
            // A later press overwrites MouseDownTick, so this older wait sees a different value,
            // stops and doesn't toggle.
            int Tick = MouseDownTick;
            do 
            {
                // Polls every 100 ms on a worker thread and stops as soon as the mouse is released,
                // a new press takes over or 1000 ms have passed since the press.
                Task.Delay(100).Wait();

            } while (!MouseCancel && MouseDownTick == Tick && Environment.TickCount < MouseDownTick + 1000);
            // Only the same press, held more than 1000 ms, flips the mode. A release at 400 ms
            // ends the loop with TickCount still below press+1000, so nothing changes. Wait
            // argument 1 marks the Welle button; the Bohrung variant posts 2.
            if (MouseDownTick == Tick && Environment.TickCount > MouseDownTick + 1000)
            {
                WelleVonOben = !WelleVonOben;
                D.PostMessage(App.AppWindowHandle, 40205, 1, 0);
            }
        }

        private void ButtonWelleVonObenVonUnten_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Sets the flag that the polling loop checks, so the wait ends within about 100 ms of
            // the release.
            MouseCancel = true;
        }


        private void ButtonBohrungUntenOben_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the Welle button, using BohrungUnten to pick between the lower and upper
            // bore tasks.
            if (BohrungUnten)
            {
                if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maBohrungUnten)) return;
            }
            else
            {
                if (!StartMessenOrHelp(sender as Button, Abl.tMessaufgabe.maBohrungOben)) return;
            }
        }

        private void ButtonBohrungUntenOben_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Shares MouseDownTick and MouseCancel with the Welle button, so a press on one ends
            // the other's pending wait.
            MouseDownTick = Environment.TickCount;
            MouseCancel = false;
            Tools.Buttons.ShowButtonAktive(sender as Button, true, true);
            BohrungMouseWaitAsync();
        }
        public async void BohrungMouseWaitAsync()
        {
            await Task.Run(() => BohrungMouseWaitAsyncMethod());
        }
        public void BohrungMouseWaitAsyncMethod()
        {
            int Tick = MouseDownTick;
            do
            {
                Task.Delay(100).Wait();

            } while (!MouseCancel && MouseDownTick == Tick && Environment.TickCount < MouseDownTick + 1000);
            // Same test as the Welle variant. It flips BohrungUnten and posts the message with
            // argument 2.
            if (MouseDownTick == Tick && Environment.TickCount > MouseDownTick + 1000)
            {
                BohrungUnten = !BohrungUnten;
                D.PostMessage(App.AppWindowHandle, 40205, 2, 0);
            }
        }

        private void ButtonBohrungUntenOben_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            MouseCancel = true;
        }

        #endregion

        #region Ausschalter Menü
        private void BtnAusschalter_Click(object sender, RoutedEventArgs e)
        {
            // The message is posted rather than handled here, so the work runs later in the
            // window's handler for BMC.WM_BMC_GPIO_0.
            D.PostMessage(App.AppWindowHandle, BMC.WM_BMC_GPIO_0, 0, 0);
        }

        #endregion
        #endregion


    }
}
