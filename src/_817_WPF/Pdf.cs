/*
 * Builds the PDF report with PdfFileWriter. CreateDocument opens an A4 document and its first
 * page, AddPage adds further pages, and every Draw method paints on whichever page Contents holds
 * at the time. The caller collects the returned pages in LstContents and draws the first-page
 * header and the body. It then points Contents at each page in turn to draw the frame and footer,
 * because the footer shows the total page count. SaveDocument writes the file last. CreateDocument
 * must run before any drawing, since Document and Contents start out null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PdfFileWriter;
using Color = System.Drawing.Color;

namespace _817_WPF
{
    /// <summary>
    /// PDF-Dokument der Messwerte und des Protokollkopfs (A4, Koordinaten in mm, Ursprung unten links).
    /// Gezeichnet wird auf Contents, die Seite, die CreateDocument oder AddPage zuletzt angelegt hat
    /// oder die der Aufrufer gewählt hat.
    /// </summary>
    public class Pdf
    {
        /// <summary>
        /// Filled by the caller, not by CreateDocument or AddPage. Its Count is the total in the
        /// footer, so every page must be added before RandPlusFussZeile runs.
        /// </summary>
        public List<PdfContents> LstContents = new List<PdfContents>();
        public PdfContents Contents;
        public PdfFont FontNormal = new PdfFont("Arial", false);
        public PdfFont FontFett = new PdfFont("Arial", true);
        /// <summary>
        /// Set only by CreateDocument; AddPage and SaveDocument depend on it.
        /// </summary>
        PdfDocument Document;
        /// <summary>
        /// Creation time taken in CreateDocument; the header date field and the footer both show
        /// this value.
        /// </summary>
        DateTime Erstellt;
        // Beschriftungen des Protokollkopfs
        public static string[] aKopfLabel = { "Artikel:", "Bezeichnung:", "Datum:" };

        public PdfContents CreateDocument(bool Querformat, string FileName)
        {
            // Portrait is 210 wide by 297 high; landscape swaps the two values.
            Document = Querformat ? new PdfDocument(297, 210, FileName) : new PdfDocument(210, 297, FileName);
            Erstellt = DateTime.Now;
            return Contents = new PdfContents(Document);
        }

        public PdfContents AddPage(bool Querformat)
        {
            // The new page belongs to the same Document and becomes the drawing target, but it is
            // not added to LstContents here.
            return Contents = new PdfContents(Document);
        }

        /// <summary>Kopf der ersten Seite: Logo, Kopfzeilen, Titel und die Felder des Protokollkopfs (bis y = 204).</summary>
        public void KopfSeite1(string Title)
        {
            // The logo is drawn only when a path is set and the file exists; its lower left corner
            // is at (13, 262) in a 40 × 20 box.
            if (D.ProtLogo != "" && File.Exists(D.ProtLogo)) DrawImagefromUri(13, 262, 40, 20, D.ProtLogo);
            string[] aHeader = { D.ProtHeader1, D.ProtHeader2, D.ProtHeader3 };
            // Three right-aligned lines ending at x = 203, each 6 lower: y = 280, 274, 268.
            for (int i = 0; i < aHeader.Length; i++) DrawText(203, 280 - 6 * i, 12, FontNormal, Color.Black, TextJustify.Right, aHeader[i]);
            DrawText(108.5, 255, 15, FontFett, Color.Black, TextJustify.Center, Title);
            // Values are paired with aKopfLabel by index. Labels are drawn at x = 13 and values at
            // x = 50, at y = 246, 240 and 234.
            string[] aWert = { D.ProtArtikel, D.ProtBezeichnung, Erstellt.ToString("dd.MM.yyyy HH:mm") };
            for (int i = 0; i < aWert.Length; i++)
            {
                DrawText(13, 246 - 6 * i, 12, FontNormal, Color.Black, TextJustify.Left, aKopfLabel[i]);
                DrawText(50, 246 - 6 * i, 12, FontNormal, Color.Black, TextJustify.Left, aWert[i]);
            }
            DrawText(13, 228, 12, FontNormal, Color.Black, TextJustify.Left, D.ProtText1);
            DrawText(13, 222, 12, FontNormal, Color.Black, TextJustify.Left, D.ProtText2);
            // Carriage returns are removed so that Windows line breaks split on '\n' alone. At
            // most three lines are drawn, at 10 pt and 5 apart (y = 216, 211, 206), which keeps
            // them just above the rule at 204.
            string[] aKommentar = D.ProtKommentar.Replace("\r", "").Split('\n');
            for (int i = 0; i < aKommentar.Length && i < 3; i++) DrawText(13, 216 - 5 * i, 10, FontNormal, Color.Black, TextJustify.Left, aKommentar[i]);
            DrawLine(10, 204, 205, 204, 0.4, Color.Black, null);
        }

        /// <summary>Rand und Fußzeile: Datum, Titel und "Seite/Seiten".</summary>
        public void RandPlusFussZeile(string Title, int Seite)
        {
            // These four lines draw the page frame from (8, 5) to (207, 292).
            DrawLine(8, 5, 207, 5, 0.3, Color.Black, null);
            DrawLine(207, 5, 207, 292, 0.3, Color.Black, null);
            DrawLine(207, 292, 8, 292, 0.3, Color.Black, null);
            DrawLine(8, 292, 8, 5, 0.3, Color.Black, null);
            // Rule that separates the footer strip; the footer text sits at y = 8 between it and
            // the frame.
            DrawLine(8, 13, 207, 13, 0.2, Color.Black, null);
            DrawText(12, 8, 10, FontNormal, Color.Black, TextJustify.Left, Erstellt.ToString("dd.MM.yyyy HH:mm"));
            DrawText(108.5, 8, 10, FontNormal, Color.Black, TextJustify.Center, Title);
            // Page of total, e.g. page 2 of three pages gives "2/3".
            DrawText(203, 8, 10, FontNormal, Color.Black, TextJustify.Right, Seite + "/" + LstContents.Count);
        }

        public void DrawLine(double x1, double y1, double x2, double y2, double Width, Color Color, double[] DashArray)
        {
            Contents.DrawLine(x1, y1, x2, y2, Width, Color);
        }

        public void DrawText(double x, double y, double Size, PdfFont Font, Color Color, TextJustify Justify, string Text)
        {
            // Null or empty text draws nothing, so unset fields leave a gap instead of failing.
            if (!string.IsNullOrEmpty(Text)) Contents.DrawText(Font, Size, x, y, Justify, Color, Text);
        }

        /// <summary>Bild (x, y: untere linke Ecke); ein Symbolname ohne Pfad liegt in D.PrintPath, leer zeichnet nichts.</summary>
        public void DrawImagefromUri(double x, double y, double w, double h, string Uri)
        {
            string f = D.SymbolPfad(Uri);
            // Draws only when the resolved path is non-empty and the file exists.
            if (!string.IsNullOrEmpty(f) && File.Exists(f)) Contents.DrawImage(f, x, y, w, h);
        }

        public void SaveDocument()
        {
            // Writes the file; all pages, bodies and footers must already be drawn.
            Document.CreateFile();
        }
    }
}
