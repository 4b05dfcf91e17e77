/*
 * Turns the closing section of the report text into a flat list of code and description rows, each
 * tagged with the classification variable it belongs to. The constructor picks one part of the
 * section, splits it at each variable name and passes every piece to addVariableBlock.
 * addVariableBlock recognises a piece by its opening phrase and scans its table lines for numeric
 * codes. Rows build up in rowData, and print writes them after a three-column header.
 */
using System;
using System.Collections.Generic;

namespace PdfParser
{
    public class FooterBlock
    {
        /* Delimiting footer block */
        private string[] subBlockSeparatingChars =
        {
            "VARIABILI DI CLASSIFICAZIONE",
            "CLASSI DI DATO"
        };

        /* Delimiting substring */
        private string[] variableBlockSeparatingChars =
        {
            "Divisa",
            "Durata Originaria",
            "Durata Residua",
            "Import/export",
            "Localizzazione",
            "Stato Rapporto",
            "Tipo Attività",
            "Tipo Garanzia"
        };

        /* Interpret the id of each substring */
        private string[] variableBlockIdentificationChars =
        {
            "Moneta di riferimento",       // 0
            "Lasso di tempo fissato",       // 1
            "Lasso di tempo intercorrente", // 2
            "Finalizzazione dell’operazione", // 3
            "Comune italiano o Stato estero", // 4
            "Specifica situazione che interessa", // 5
            "Tipologia dell’operazione", // 6
            "Tipologia della garanzia" // 7
        };

        private string[] tableSeparatingChars =
        {
            "Codice Descrizione"
        };

        private char[] lineSeparatingChars = { '\n' };
        private char[] wordSeparatingChars = { ' ' };

        /// <summary>
        /// Filled only by the constructor; each row holds the variable name in cell 0, the code in
        /// cell 1 and the description in cell 2.
        /// </summary>
        public List<TableRow> rowData = new List<TableRow>();

        public FooterBlock(string footerBlock)
        {
            // Empty pieces are dropped, so index 1 is the second non-empty piece. For "x VARIABILI
            // DI CLASSIFICAZIONE y CLASSI DI DATO z" that is " y ", but text that opens with the
            // first heading yields the piece after the second heading.
            string[] footerChunks = footerBlock.Split(subBlockSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            if(footerChunks.Length > 1)
            {
                // Splitting on the variable names removes them, so each piece starts with the
                // descriptive phrase that addVariableBlock uses to tell which variable it was.
                string[] variableBlocks = footerChunks[1].Split(variableBlockSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

                for(int variableBlockIdx = 0;
                    variableBlockIdx < variableBlocks.Length;
                    variableBlockIdx++)
                {
                    addVariableBlock(variableBlocks[variableBlockIdx]);
                }
            }
        }

        private void addVariableBlock(string variableBlock)
        {
            string typeOfTable = "NULL";
            for(int varBlockIdx = 0; 
                varBlockIdx < variableBlockIdentificationChars.Length; 
                varBlockIdx++)
            {

                // The two arrays are parallel: the phrase at index i identifies the name at index
                // i, so a piece starting with the fourth phrase is labelled "Import/export".
                if(variableBlock.Trim().StartsWith(variableBlockIdentificationChars[varBlockIdx]))
                {
                    typeOfTable = variableBlockSeparatingChars[varBlockIdx];
                }
            }
           
            // Pieces that start with none of the phrases, such as text before the first variable
            // name, produce no rows.
            if(typeOfTable.Equals("NULL"))
                return;

            // Split all the header names
            string[] tableBlocks = variableBlock.Split(
                tableSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // A piece with no "Codice Descrizione" heading, or nothing after it, has no table to
            // read.
            if (tableBlocks.Length < 2)
                return;
 
            // Exclude header line
            string[] lines = tableBlocks[1].Split(
                lineSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // We can have local variable and codes
            for (int lineIdx = 0; lineIdx < lines.Length; lineIdx++)
            {
                string[] words = lines[lineIdx].Split(
                    wordSeparatingChars,
                    StringSplitOptions.RemoveEmptyEntries);

                int wordsLen = words.Length;

                // Only lines whose first word is made of digits and dots count as rows; other
                // lines are skipped here but may still serve as neighbours below.
                if (wordsLen == 0 || !TextParser.isNumerical(words[0]))
                {
                    continue;
                }
                else if(wordsLen > 1)
                {
                    // Create the row separatly
                    TableRow row = new TableRow();
                    row.setCell(0, typeOfTable);
                    row.setCell(1, words[0]);
                    // The remaining words are joined with underscores, so "12 Alpha Beta" gives
                    // code "12" and description "Alpha_Beta".
                    string description = words[1];
                    for (int wordIdx = 2; wordIdx < wordsLen; wordIdx++)
                        description += string.Format("_{0}", words[wordIdx]);

                    row.setCell(2, description);
                    rowData.Add(row);
                }
                else if(lineIdx > 0 && lineIdx < lines.Length - 1)
                {
                    // Create the row (merge adjacent lines)
                    TableRow row = new TableRow();
                    row.setCell(0, typeOfTable);
                    row.setCell(1, words[0]);
                    // Merge previous string and post string
                    string description = lines[lineIdx - 1].Trim() + " " + lines[lineIdx + 1].Trim();
                    row.setCell(2, description);

                    rowData.Add(row);
                }
            }
        }

        public void print(System.IO.StreamWriter sw)
        {
            // The output is the column count, the names on one line, the row count, and then each
            // row, which is given the same column count.
            string[] tableVariables = { "VARIABILI", "Codice", "Descrizione" };
            
            // Print the header
            sw.WriteLine(tableVariables.Length);
            
            for (int headerIdx = 0; headerIdx < tableVariables.Length; headerIdx++)
            {
                sw.Write(string.Format("{0}{1}",
                    headerIdx == 0 ? "" : " ",
                    tableVariables[headerIdx]));
            }
            sw.WriteLine();

            sw.WriteLine(rowData.Count);
            for (int rowIdx = 0; rowIdx < rowData.Count; rowIdx++)
            {
                rowData[rowIdx].print(sw, tableVariables.Length);
            }
        }
    }
}
