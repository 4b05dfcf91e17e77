using System.IO;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace Tests
{
    /// <summary>
    /// Writes a PDF whose pages hold the given lines, one text line each, in DejaVu Sans (for à and ’).
    /// </summary>
    static class TestPdf
    {
        public static void Write(string path, params string[][] pages)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddTrueTypeFont(
                File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"));
            foreach (string[] lines in pages)
            {
                PdfPageBuilder page = builder.AddPage(595, 842);
                double y = 800;
                foreach (string line in lines)
                {
                    page.AddText(line, 8, new PdfPoint(40, y), font);
                    y -= 12;
                }
            }
            File.WriteAllBytes(path, builder.Build());
        }
    }
}
