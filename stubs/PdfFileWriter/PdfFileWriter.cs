// Stands in for PdfFileWriter (Uzi Granot's PDF library; not available as a package, and
// Windows-only inside). Only the types the program names: TextJustify, PdfContents, PdfFont.
// No PDF engine yet: a later step makes PdfContents and PdfFont wrap PDFsharp 6.2.4.

namespace PdfFileWriter
{
    /// <summary>Horizontal alignment of a text at its x position.</summary>
    public enum TextJustify
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// The drawing contents of one page. SaveGraphicsState/RestoreGraphicsState nest: a restore
    /// without a matching save is ignored.
    /// </summary>
    public class PdfContents
    {
        private int StateDepth = 0;

        public void SaveGraphicsState()
        {
            StateDepth++;
        }

        public void RestoreGraphicsState()
        {
            if (StateDepth > 0) StateDepth--;
        }
    }

    /// <summary>A font used to draw text.</summary>
    public class PdfFont
    {
    }
}
