// Stand-in for iTextSharp, which the NuGet registry here does not serve: only the members that
// PdfParser and the paper importer call, handing the text extraction on to PdfPig.
using System;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace iTextSharp.text.pdf
{
    public class PdfReader : IDisposable
    {
        internal readonly PdfDocument document;

        public PdfReader(string filename)
        {
            document = PdfDocument.Open(filename);
        }

        public int NumberOfPages
        {
            get { return document.NumberOfPages; }
        }

        public void Close()
        {
            document.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public interface ITextExtractionStrategy
    {
    }

    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
    }

    public static class PdfTextExtractor
    {
        /// <summary>
        /// The page's lines joined by "\n", with spaces between the words of a line.
        /// </summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber)
        {
            return ContentOrderTextExtractor.GetText(reader.document.GetPage(pageNumber));
        }

        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            return GetTextFromPage(reader, pageNumber);
        }
    }
}
