/*
 * Extracts a PDF's text as plain ASCII, capped at MAX_LENGTH characters, using one of two
 * libraries: readPdfPdfBox uses PDFBox on the whole document, and readPdfiText uses iTextSharp
 * page by page. Both apply the same two regex passes. The first removes most control characters
 * plus both quote marks, and the second removes every character outside ASCII.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.util;
using System;
using System.Text.RegularExpressions;

namespace pdfParser
{
    static class ParsePDF
    {
        /// <summary>
        /// Character cap that both readers apply to what they return.
        /// </summary>
        private static int MAX_LENGTH = 10000;

        public static string readPdfPdfBox(String file)
        {
        	// Parse using pdf box API
            String pdf = parseUsingPDFBox(file);
            // Here truncation comes before cleaning, so the result can be shorter than 10000 once
            // characters are removed. readPdfiText cleans each page first and truncates last.
            pdf = pdf.Substring(0,Math.Min(MAX_LENGTH,pdf.Length));

            // Remove non-unicode characters
            String result = Regex.Replace(Regex.Replace(pdf, @"[\u0001-\u0006\u000B\u000C\u000E-\u001F\u0022\u0027]", String.Empty),
                                         @"[^\u0000-\u007F]",
                                         String.Empty);

            return result;
        }

        private static String parseUsingPDFBox(String input)
        {
            PDDocument doc = PDDocument.load(input);
            PDFTextStripper textStripper = new PDFTextStripper();

            String pdfText = textStripper.getText(doc);

            return pdfText;
        }


        public static String readPdfiText(String file)
        {

            using PdfReader pdfReader = new PdfReader(file);
            String output = string.Empty;

            // iText numbers pages from 1, so the loop runs from 1 through NumberOfPages inclusive.
            for (int page = 1; page <= pdfReader.NumberOfPages; page++)
            {
                ITextExtractionStrategy strategy = new SimpleTextExtractionStrategy();
                using PdfReader pageReader = new PdfReader(file);
                String currentText = PdfTextExtractor.GetTextFromPage(pageReader, page, strategy);
                // Example: a page reading "O'Brien café" becomes "OBrien caf". Tabs, line feeds
                // and carriage returns survive both passes.
                currentText = Regex.Replace(Regex.Replace(currentText, @"[\u0001-\u0006\u000B\u000C\u000E-\u001F\u0022\u0027]", String.Empty),
                                         @"[^\u0000-\u007F]",
                                         String.Empty);
                output += currentText;
                pageReader.Close();
            }
            pdfReader.Close();
            return output.Substring(0, Math.Min(MAX_LENGTH, output.Length));
        }
    }
}
