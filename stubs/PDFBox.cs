// Stand-in for PDFBox (org.apache.pdfbox), which the NuGet registry here does not serve: only the
// members that the paper importer calls, handing the text extraction on to PdfPig.
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace org.apache.pdfbox.pdmodel
{
    public class PDDocument
    {
        internal readonly PdfDocument document;

        private PDDocument(PdfDocument document)
        {
            this.document = document;
        }

        public static PDDocument load(string filename)
        {
            return new PDDocument(PdfDocument.Open(filename));
        }
    }
}

namespace org.apache.pdfbox.util
{
    using org.apache.pdfbox.pdmodel;

    public class PDFTextStripper
    {
        /// <summary>
        /// The whole document's text, page after page, each page ending in "\n".
        /// </summary>
        public string getText(PDDocument doc)
        {
            StringBuilder text = new StringBuilder();
            foreach (Page page in doc.document.GetPages())
            {
                text.Append(ContentOrderTextExtractor.GetText(page)).Append('\n');
            }
            return text.ToString();
        }
    }
}
