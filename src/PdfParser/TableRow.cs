/*
 * Holds up to 15 cells set by index and writes the first cellCount of them on one space-separated
 * line.
 */
using System;
using System.IO;

namespace PdfParser
{
    public class TableRow
    {
        public string[] cells = new string[15];

        public TableRow()
        {
        }

        public void setCell(int index, string value)
        {
            cells[index] = value;
        }

        public void print(StreamWriter sw, int cellCount)
        {
            for (int i = 0; i < cellCount; i++)
            {
                // Spaces become underscores so each cell stays a single output token.
                sw.Write(string.Format("{0}{1}", i == 0 ? "" : " ", cells[i].Replace(" ", "_")));
            }
            sw.WriteLine();
        }
    }
}
