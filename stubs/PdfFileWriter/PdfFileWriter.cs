// Stands in for PdfFileWriter (Uzi Granot's PDF library; not available as a package, and
// Windows-only inside). Only what the program uses: TextJustify, a document, the contents of one
// page, a font and images, drawn as PdfFileWriter draws them (millimetres, origin bottom-left,
// text on its baseline, font sizes in points, Unicode text). The work is handed on to PDFsharp 6.2.4 (MIT),
// with a font resolver that takes Arial on Windows and DejaVu Sans on Linux.

using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace PdfFileWriter
{
    /// <summary>Horizontal alignment of a text at its x position.</summary>
    public enum TextJustify
    {
        Left,
        Center,
        Right
    }

    /// <summary>A PDF document of equal pages; CreateFile writes it to the file named at the start.</summary>
    public class PdfDocument
    {
        internal readonly PdfSharp.Pdf.PdfDocument Doc = new PdfSharp.Pdf.PdfDocument();
        internal readonly List<PdfContents> Pages = new List<PdfContents>();
        internal readonly List<XImage> Images = new List<XImage>();
        public readonly double WidthMm, HeightMm;
        public readonly string FileName;

        public PdfDocument(double WidthMm, double HeightMm, string FileName)
        {
            this.WidthMm = WidthMm;
            this.HeightMm = HeightMm;
            this.FileName = FileName;
        }

        public void CreateFile()
        {
            foreach (PdfContents c in Pages) c.Gfx.Dispose();
            Doc.Save(FileName);
            foreach (XImage i in Images) i.Dispose();
        }
    }

    /// <summary>
    /// The drawing contents of one new page. SaveGraphicsState/RestoreGraphicsState nest: a restore
    /// without a matching save is ignored.
    /// </summary>
    public class PdfContents
    {
        const double Pt = 72 / 25.4;
        readonly PdfDocument Document;
        internal readonly XGraphics Gfx;
        readonly Stack<XGraphicsState> States = new Stack<XGraphicsState>();

        public PdfContents(PdfDocument Document)
        {
            this.Document = Document;
            PdfSharp.Pdf.PdfPage Page = Document.Doc.AddPage();
            Page.Width = XUnit.FromMillimeter(Document.WidthMm);
            Page.Height = XUnit.FromMillimeter(Document.HeightMm);
            Gfx = XGraphics.FromPdfPage(Page);
            Document.Pages.Add(this);
        }

        double X(double mm) { return mm * Pt; }
        double Y(double mm) { return (Document.HeightMm - mm) * Pt; }

        public void SaveGraphicsState()
        {
            States.Push(Gfx.Save());
        }

        public void RestoreGraphicsState()
        {
            if (States.Count > 0) Gfx.Restore(States.Pop());
        }

        public void DrawLine(double x1, double y1, double x2, double y2, double WidthMm, System.Drawing.Color Color)
        {
            Gfx.DrawLine(new XPen(XColor.FromArgb(Color.A, Color.R, Color.G, Color.B), WidthMm * Pt), X(x1), Y(y1), X(x2), Y(y2));
        }

        /// <summary>Text with its baseline at y; x is its left end, centre or right end.</summary>
        public void DrawText(PdfFont Font, double SizePt, double x, double y, TextJustify Justify, System.Drawing.Color Color, string Text)
        {
            XStringFormat f = Justify == TextJustify.Center ? XStringFormats.BaseLineCenter : Justify == TextJustify.Right ? XStringFormats.BaseLineRight : XStringFormats.BaseLineLeft;
            Gfx.DrawString(Text, Font.XFont(SizePt), new XSolidBrush(XColor.FromArgb(Color.A, Color.R, Color.G, Color.B)), X(x), Y(y), f);
        }

        /// <summary>An image file (BMP, PNG, JPEG) in the box whose bottom-left corner is (x, y).</summary>
        public void DrawImage(string FileName, double x, double y, double w, double h)
        {
            XImage i = XImage.FromFile(FileName);
            Document.Images.Add(i);
            Gfx.DrawImage(i, X(x), Y(y + h), w * Pt, h * Pt);
        }
    }

    /// <summary>A font family, regular or bold; the size is given with each text.</summary>
    public class PdfFont
    {
        readonly string Family;
        readonly bool Bold;

        static PdfFont()
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new ArialResolver();
        }

        public PdfFont(string Family, bool Bold)
        {
            this.Family = Family;
            this.Bold = Bold;
        }

        internal XFont XFont(double SizePt)
        {
            return new XFont(Family, SizePt, Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular, new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode));
        }
    }

    /// <summary>Every family is drawn with Arial from the Windows font folder, or else DejaVu Sans.</summary>
    class ArialResolver : IFontResolver
    {
        static readonly string Win = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
        const string Dejavu = "/usr/share/fonts/truetype/dejavu/";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "Arial Bold" : "Arial", false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            bool Bold = faceName == "Arial Bold";
            foreach (string f in new[] { Path.Combine(Win, Bold ? "arialbd.ttf" : "arial.ttf"), Dejavu + (Bold ? "DejaVuSans-Bold.ttf" : "DejaVuSans.ttf") })
                if (File.Exists(f)) return File.ReadAllBytes(f);
            throw new FileNotFoundException("No Arial or DejaVu Sans font found for " + faceName);
        }
    }
}
