/*
 * Groups the tables found under one intermediary heading, and merges tables of the same type that
 * appear again in later text for that intermediary. The first line of the text becomes the
 * intermediary's name. add records which separator starts each table and hands every table piece
 * to an existing TableBlock of that type or to a new one. print writes the name, the table count
 * and each table in the order they were created.
 */
using System;
using System.Collections.Generic;

namespace PdfParser
{
    public class IntermediaryBlock
    {
        public string intermediary;
        public List<TableBlock> tableData = new List<TableBlock>();

        public IntermediaryBlock(string intermediaryBlock)
        {
            this.intermediary = 
                TextParser.getFirstLineOfText(intermediaryBlock);

            add(intermediaryBlock);
        }

        public void add(string intermediaryBlock)
        {
            /* Find the possible table types */
            List<int> tableTypes = new List<int>();
            // The -1 stands for the piece before the first separator, so that tableTypes[k] lines
            // up with tableBlocks[k] after the split below.
            tableTypes.Add(-1);

            // For each char, look for a table separator
            for (int charIdx = 0; charIdx < intermediaryBlock.Length; charIdx++)
            {
                for(int tableCharsIdx = 0; tableCharsIdx < TableBlock.tableBlockSeparatingChars.Length; tableCharsIdx++)
                {
                    // IndexOf returning 0 on the substring means the separator begins exactly at
                    // charIdx.
                    if(intermediaryBlock.Substring(charIdx).IndexOf(TableBlock.tableBlockSeparatingChars[tableCharsIdx]) == 0)
                    {
                        tableTypes.Add(tableCharsIdx);
                        charIdx += TableBlock.tableBlockSeparatingChars.Length;

                        break;
                    }
                }
            }

            // Parse all the tables (also local variables)
            string[] tableBlocks = intermediaryBlock.Split(
                TableBlock.tableBlockSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // From 1 because 0 is header
            for (int blockIdx = 1; blockIdx < tableBlocks.Length; blockIdx++)
            {
                int tableBlockIdx = 0;
                for (; tableBlockIdx < tableData.Count; tableBlockIdx++)
                {
                    // Matching on type merges every later table of a type into the first
                    // TableBlock created for it.
                    if (tableData[tableBlockIdx].tableType == tableTypes[blockIdx])
                        break;
                }

                if (tableBlockIdx == tableData.Count)
                {
                    tableData.Add(new TableBlock(
                        tableBlocks[blockIdx],
                        tableTypes[blockIdx]));
                }
                else
                {
                    tableData[tableBlockIdx].add(tableBlocks[blockIdx]);
                }
            }
        }

        public void print(System.IO.StreamWriter sw)
        {
            // Write intermediary
            sw.WriteLine(intermediary.Replace(" ", "_"));

            // Write tables info
            sw.WriteLine(tableData.Count.ToString());

            // Write tables
            for (int tableIdx = 0; tableIdx < tableData.Count; tableIdx++)
            {
                tableData[tableIdx].print(sw);
            }
        }

        /// <summary>
        /// MonthBlock.add splits a section at this marker into per-intermediary pieces.
        /// </summary>
        public static string[] intermediaryBlockSeparatingChars =
            {
                "Intermediario:"
            };
    }
}
