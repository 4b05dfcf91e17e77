/*
 * Runs the parser on the path given as the first argument, and does nothing when no argument is
 * given.
 */
using iTextSharp;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace PdfParser
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                return;
            }

            PdfParser pp = new PdfParser();
            pp.parsePdf(args[0]);
        }
    }
}
