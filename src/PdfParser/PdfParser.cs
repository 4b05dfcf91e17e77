/*
 * Reads a PDF's text with iTextSharp and cuts it into a header, month sections and a closing
 * section. It then writes the parsed structure to "parse.txt". parsePdf runs extraction, then
 * parseContent, which builds MonthBlock objects, merging sections that repeat a month, and a
 * FooterBlock, and prints them in that order. TextParser supplies the string helpers the block
 * classes use.
 */
using System;
using System.Collections.Generic;

using iTextSharp;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

namespace PdfParser
{
    /// <summary>
    /// PdfParser class. Parse a PDF report.
    /// </summary>
    public class PdfParser
    {
        public PdfParser()
        {

        }

        /// <summary>
        /// Entry point for parsing.
        /// Extracts the text, parses it and writes the result to file.
        /// </summary>
        /// <param name="pdfFilePath"></param>
        /// <returns>Complete PDF text content</returns>
        public string parsePdf(string pdfFilePath)
        {
            // An unreadable or missing file throws here, before parseContent runs.
            string plainText = extractPlainText(pdfFilePath);
            
            // Parsing writes the output file as a side effect; the caller gets back only the raw
            // text.
            parseContent(plainText);

            return plainText;
        }

        /// <summary>
        /// Extract all the text contained in the PDF page by page.
        /// </summary>
        /// <param name="pdfFilePath"></param>
        /// <returns>Complete PDF text content</returns>
        private string extractPlainText(string pdfFilePath)
        {
            string plainText = "";

            // The catch rethrows unchanged, so any read error reaches the caller, and the using
            // block disposes the reader either way.
            try
            {
                using (PdfReader reader = new PdfReader(pdfFilePath))
                {
                    // iTextSharp numbers pages from 1, so the loop runs through NumberOfPages
                    // inclusive. The newline after each page keeps one page's last line apart from
                    // the next page's first.
                    for (int page = 1; page <= reader.NumberOfPages; page++)
                    {
                        plainText += PdfTextExtractor.GetTextFromPage(reader, page) + "\n";
                    }
                }
            }
            catch (Exception) { throw; }

            return plainText;
        }

        private void parseContent(string plainText)
        {
            List<MonthBlock> monthDatas = new List<MonthBlock>();

            // The pieces stay in order: for [H, M1, M2, F], H is the header, M1 and M2 are month
            // sections and F is the closing section. With a single piece, that piece serves as
            // both header and closing section.
            string[] monthBlocks = plainText.Split(
                MonthBlock.monthBlockSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // First block: header
            monthDatas.Add(new MonthBlock(monthBlocks[0], true));

            // Middle blocks: data
            for(int iBlock = 1; iBlock < monthBlocks.Length - 1; iBlock++)
            {
                string nextMonthYear = 
                    TextParser.getFirstLineOfText(monthBlocks[iBlock]);

                // The search starts at 1 because entry 0 is the header, whose monthYear is never
                // set; a section whose first line matches an earlier month is appended to it.
                int monthIdx = 1;
                // No header
                for (; monthIdx < monthDatas.Count; monthIdx++)
                {
                    if (monthDatas[monthIdx].monthYear.Equals(nextMonthYear))
                        break;
                }

                // Add new month
                if (monthIdx == monthDatas.Count)
                {
                    monthDatas.Add(new MonthBlock(monthBlocks[iBlock]));
                }
                else
                {
                    monthDatas[monthIdx].add(monthBlocks[iBlock]);
                }
            }
            
            // Last Block: footer
            FooterBlock footerBlock = new FooterBlock(
                monthBlocks[monthBlocks.Length - 1]);

            // Done, print it!
            System.IO.StreamWriter sw = new System.IO.StreamWriter("parse.txt");
            
            // Write number of sets
            sw.WriteLine(monthDatas.Count);
            
            // Write half-filled data
            for (int setIdx = 0; setIdx < monthDatas.Count; setIdx++)
            {
                // The output holds the section count, header included, then each section, then the
                // closing rows.
                monthDatas[setIdx].print(sw);
            }
           
            // Write footer info
            footerBlock.print(sw);

            // Close flushes the buffered text; the file is created in the current directory and
            // replaced on each run.
            sw.Close();
        }

    }

    public class TextParser
    {
        public static string getFirstLineOfText(string text)
        {
            char[] lineSeparatingChars = { '\n' };
            string[] textLines = text.Split(
                lineSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // Returns the first non-empty line, trimmed; text with no non-empty line gives an
            // empty array, and indexing it throws.
            return textLines[0].Trim();
        }

        public static string getFirstWordOfLine(string line)
        {
            char[] wordSeparatingChars = { ' ' };
            string[] lineTokens = line.Split(
                wordSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            return lineTokens[0].Trim();
        }

        /// <summary>
        /// True when every character is a digit or a dot, so "1.2.3" passes, and an empty string
        /// also returns true.
        /// </summary>
        public static bool isNumerical(string value)
        {
            for(int valueIdx = 0; valueIdx < value.Length; valueIdx++)
            {
                if (Char.IsDigit(value[valueIdx]) || 
                    value[valueIdx] == '.')
                    continue;
                
                return false;
            }

            return true;
        }

        public static bool isDate(string value)
        {
            char[] dateSeparatingChars = { '/' };
            // Empty parts are dropped, so "12//31/2013" still splits into three parts and passes.
            string[] dateValues = value.Split(
                dateSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // MM/DD/YYYY
            if (dateValues.Length != 3)
                return false;

            for(int valueIdx = 0; valueIdx < dateValues.Length; valueIdx++)
            {
                if (!isNumerical(dateValues[valueIdx]))
                    return false;
            }

            return true;
        }
    }
}
