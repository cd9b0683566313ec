using System;
using System.Collections.Generic;
using PdfFileWriter;

namespace _817_WPF
{
    /// <summary>
    /// PDF-Dokument der Messwerte und des Protokollkopfs (Koordinaten in mm, Ursprung unten links).
    /// </summary>
    public class Pdf
    {
        public List<PdfContents> LstContents = new List<PdfContents>();
        public PdfContents Contents;
        public PdfFont FontNormal;

        public PdfContents CreateDocument(bool Querformat, string FileName)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public PdfContents AddPage(bool Querformat)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void KopfSeite1(string Title)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void RandPlusFussZeile(string Title, int Seite)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void DrawLine(double x1, double y1, double x2, double y2, double Width, System.Drawing.Color Color, double[] DashArray)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void DrawText(double x, double y, double Size, PdfFont Font, System.Drawing.Color Color, TextJustify Justify, string Text)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void DrawImagefromUri(double x, double y, double w, double h, string Uri)
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }

        public void SaveDocument()
        {
            throw new NotImplementedException("Measured values: the value list, zero points, calculations, TXT and PDF export, report header");
        }
    }
}
