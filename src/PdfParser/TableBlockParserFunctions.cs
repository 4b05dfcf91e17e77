/*
 * Turns the text of each table type into rows. Each parseTableN sets the column names in fields,
 * splits the block on newlines with empty lines dropped, picks the lines that carry data and turns
 * each into a TableRow added to rowData. Most types share one scheme: a line must start with a
 * keyword, its last cellCount[tableType] − 1 space-separated tokens become the value cells, and
 * all earlier tokens are joined with underscores into cell 0. Types 6, 8, 11, 12, 13 and 14 depart
 * from it with labels built from neighbouring lines, fixed category text or a split around a date.
 * TextParser.isNumerical and TextParser.isDate decide which lines qualify in types 6, 12 and 14.
 */
using System;

namespace PdfParser
{
    public partial class TableBlock
	{
        /// <summary>
        /// Keeps lines that start with either keyword. With cellCount 4 the last three tokens are
        /// values. Example: 'Crediti per cassa 10 20 30' has 6 tokens, so cell 0 is
        /// 'Crediti_per_cassa' (tokens 0–2) and cells 1–3 come from tokens 3–5.
        /// </summary>
        public void parseTable0(string tableBlock)
        {
            // Cell 0 holds the row label and is named EMPTY here and in types 1, 2 and 14, so the
            // header line still has one name per cell.
            this.fields = new string[] { "EMPTY", "Accordato", "AccordatoOperativo", "Utilizzato" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            // Consecutive newlines yield no empty entries, so blank lines never reach the loop.
            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "Crediti per cassa", "Crediti di firma" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    // IndexOf returning 0 means the line starts with the keyword. The comparison
                    // is case-sensitive, so a keyword in another case, or later in the line, does
                    // not match.
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                // j reaches svRowDesc.Length only when no keyword matched.
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                // The label takes every token before the last cellCount − 1. A matching line needs
                // at least cellCount − 1 tokens, because with fewer the value index below goes
                // negative and throws.
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    // The index lCount − (cellCount − 1) + k − 1 maps k = 1 to the first value
                    // token and k = cellCount − 1 to the last token of the line.
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                // Each matching line adds exactly one row, in the order the lines appear in the
                // block.
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 3. 'Sofferenze 1.000 500' keeps 'Sofferenze' as cell 0, and
        /// the last two tokens become Utilizzato and ImportoGarantito. With exactly three tokens
        /// the label loop does not run.
        /// </summary>
        public void parseTable1(string tableBlock)
        {
            this.fields = new string[] { "EMPTY", "Utilizzato", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "Sofferenze" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    // Matches only the mixed-case keyword. Lines starting with the uppercase form
                    // that type 7 reads do not match here.
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme as types 0 and 1, keeping lines that start with 'Garanzie ricevute'. On a
        /// line with more than three tokens, everything before the last two is joined into cell 0.
        /// </summary>
        public void parseTable2(string tableBlock)
        {
            this.fields = new string[] { "EMPTY", "ValoreGaranzia", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "Garanzie ricevute" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 15. The last 14 tokens fill Localizzazione through
        /// ImportoGarantito, so each of those columns must be a single token. The leading tokens,
        /// starting with the three keyword words, form Categoria.
        /// </summary>
        public void parseTable3(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "DurataOriginaria",
                "DurataResidua", "Divisa", "ImportExport", "TipoAttivita", "StatoRapporto", "TipoGaranzia",
                "RuoloAffidato", "Accordato", "AccordatoOperativo", "Utilizzato", "SaldoMedio", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "RISCHI A SCADENZA" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    // With 17 tokens the values start at index 17 − 14 = 3, just after the keyword
                    // words, and Categoria is 'RISCHI_A_SCADENZA'.
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 12: the last 11 tokens are values, and the leading ones,
        /// including 'RISCHI A REVOCA', become Categoria. parseTable12 matches the same keyword but
        /// splits those lines another way.
        /// </summary>
        public void parseTable4(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "Divisa", "ImportExport",
                "StatoRapporto", "TipoGaranzia", "RuoloAffidato", "Accordato", "AccordatoOperativo", "Utilizzato", "SaldoMedio", "ImportoGarantito"
            };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "RISCHI A REVOCA" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 8. The keyword is seven tokens, so a line with all seven
        /// values has 14 tokens, and its Categoria is exactly the keyword with underscores.
        /// </summary>
        public void parseTable5(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "Divisa", "ImportExport",
                "StatoRapporto", "Accordato", "AccordatoOperativo", "Utilizzato"
            };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "GARANZIE CONNESSE CON OPERAZIONI DI NATURA COMMERCIALE" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Keeps any line whose last two tokens TextParser.isNumerical accepts, with no keyword
        /// test. A line holding only those two numbers takes its Garante from the lines before and
        /// after it. A longer line keeps its leading tokens as Garante.
        /// </summary>
        public void parseTable6(string tableBlock)
        {
            this.fields = new string[] { "Garante", "ValoreGaranzia", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            // Empty entries are removed, so lines[i − 1] and lines[i + 1] below are the nearest
            // non-empty lines.
            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                // lCount < 2 is tested first, so the later indexing runs only when at least two
                // tokens exist.
                if (lCount < 2 || !TextParser.isNumerical(cells[lCount - 2]) || !TextParser.isNumerical(cells[lCount - 1]))
                    continue;

                TableRow row = new TableRow();

                // Example: lines 'A B', '100 200' and 'C' give Garante 'A_B_C', ValoreGaranzia
                // '100' and ImportoGarantito '200'.
                if (lCount == 2)
                {
                    // A numbers-only line needs a line on both sides, so one that is the first or
                    // last line of the block is skipped.
                    if (!((i - 1) >= 0 && (i + 1) < lines.Length))
                        continue;

                    string descriptionCell =
                        string.Format("{0}_{1}", lines[i - 1].Replace(' ', '_'), lines[i + 1].Replace(' ', '_'));

                    row.setCell(0, descriptionCell);
                    row.setCell(1, cells[0]);
                    row.setCell(2, cells[1]);
                    rowData.Add(row);

                    // The following line was used as the second half of the label, so the loop
                    // steps past it instead of testing it as data.
                    ++i;

                    continue;
                }

                // String concatenation to obtain first description line.
                string firstCell = cells[0];
                // Same tail split as the keyword parsers: with cellCount 3 the last two tokens are
                // the values and all earlier tokens form Garante.
                for (int j = 1; j < lCount - (cellCount[tableType] - 1); j++)
                {
                    firstCell += string.Format("_{0}", cells[j]);
                }

                row.setCell(0, firstCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 6 and the uppercase keyword 'SOFFERENZE'. The last five
        /// tokens fill Localizzazione through ImportoGarantito.
        /// </summary>
        public void parseTable7(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione",
                "StatoRapporto", "TipoGaranzia", "Utilizzato", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "SOFFERENZE" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Reads a fixed layout instead of the generic tail split. Tokens 0–1 are the keyword words
        /// and token 2 is Localizzazione. The tokens from 3 up to the last four form Garantito, and
        /// the last four fill StatoRapporto through ImportoGarantito. Example: 10 tokens give
        /// Garantito from tokens 3–5 and values from tokens 6–9.
        /// </summary>
        public void parseTable8(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "Garantito",
                "StatoRapporto", "TipoGaranzia", "ValoreGaranzia", "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "GARANZIE RICEVUTE" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // Categoria is always GARANZIE_RICEVUTE, built from the keyword rather than taken
                // from the line's tokens.
                row.setCell(0, svRowDesc[0].Replace(" ", "_"));
                row.setCell(1, cells[2]);
                string descriptionCell = cells[3];
                // The loop stops before lCount − 4, so token 3 is kept even when the name is one
                // token. With 8 tokens, Garantito is token 3 alone and the values are tokens 4–7.
                for (int k = 4; k < lCount - 4; k++)
                {
                    descriptionCell += string.Format("_{0}", cells[k]);
                }
                row.setCell(2, descriptionCell);

                for (int k = 3; k < cellCount[tableType]; k++)
                {
                    // k = 3 reads cells[lCount − 4] and k = 6 reads the last token.
                    row.setCell(k, cells[lCount - 4 + k - 3]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 13. Compared with type 3 it has no DurataOriginaria or
        /// SaldoMedio, so a matching line is split at its last 12 tokens.
        /// </summary>
        public void parseTable9(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "DurataResidua", "Divisa", "ImportExport",
                "TipoAttivita", "StatoRapporto", "TipoGaranzia", "RuoloAffidato", "Accordato", "AccordatoOperativo", "Utilizzato",
                "ImportoGarantito" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "RISCHI AUTOLIQUIDANTI" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                int j;
                for (j = 0; j < svRowDesc.Length; j++)
                {
                    if (0 == line.IndexOf(svRowDesc[j]))
                        break;
                }
                if (j == svRowDesc.Length)
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same tail split with cellCount 4, but the keyword may appear anywhere in the line.
        /// IndexOf only has to find it, so any tokens before 'CREDITI SCADUTI' also end up in
        /// Categoria.
        /// </summary>
        public void parseTable10(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "StatoRapporto", "Importo" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string[] svRowDesc = { "CREDITI SCADUTI" };

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (-1 == line.IndexOf(svRowDesc[0]))
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// The keyword line holds only the first part of the category. The data sits on the next
        /// line and the rest of the category on the line after that, so each match uses lines i+1
        /// and i+2, and a keyword on one of the last two lines is not read.
        /// </summary>
        public void parseTable11(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "TipoAttivita", "Cedente",
                "StatoRapporto", "Importo" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            // Empty lines are dropped here, so i + 1 and i + 2 refer to the next two non-empty
            // lines.
            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // The bound keeps lines[i + 2] inside the array for every i the loop visits.
            for (int i = 0; i < lines.Length - 2; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (0 != line.IndexOf("CREDITI ACQUISITI DA CLIENTELA DIVERSA DA"))
                    continue;

                // Split words.
                string[] cells = lines[i + 1].Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // Categoria joins the keyword line and line i + 2 with an underscore, after
                // turning the spaces in each into underscores.
                row.setCell(0, line.Replace(' ', '_') + "_" + lines[i + 2].Replace(' ', '_'));
                // The data line splits into TipoAttivita (token 0), Cedente (tokens 1 to lCount −
                // 3 joined), then StatoRapporto and Importo. Example: 'T N1 N2 S 500' gives T,
                // N1_N2, S and 500.
                row.setCell(1, cells[0]);
                string cell2 = cells[1];
                for (int k = 2; k < lCount - 2; k++)
                {
                    cell2 += string.Format("_{0}", cells[k]);
                }
                row.setCell(2, cell2);
                // StatoRapporto and Importo are always the last two tokens, so any extra middle
                // tokens go into Cedente.
                row.setCell(3, cells[lCount - 2]);
                row.setCell(4, cells[lCount - 1]);

                rowData.Add(row);
            }
        }

        /// <summary>
        /// Reads lines that start with 'RISCHI A REVOCA' around the first token TextParser.isDate
        /// accepts. Tokens 3 up to the date form TipologiaDiFinanziamento, and the date itself is
        /// DataEvento. The tokens after the date, except the last, form TipoEvento, and the last
        /// token is EventoCancellato.
        /// </summary>
        public void parseTable12(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "TipologiaDiFinanziamento",
                "DataEvento", "TipoEvento", "EventoCancellato" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string svRowDesc = "RISCHI A REVOCA";

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (0 != line.IndexOf(svRowDesc))
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                // Scans for the first date token, and its index becomes the split point for the
                // rest of the row.
                int dataCellIndex = 0;
                for (; dataCellIndex < lCount; dataCellIndex++)
                {
                    if (TextParser.isDate(cells[dataCellIndex]))
                        break;
                }

                // Date never found, skip.
                if (dataCellIndex == lCount)
                    continue;

                TableRow row = new TableRow();

                // Categoria is the fixed keyword with underscores, so tokens 0–2, the keyword
                // words, are not reused.
                row.setCell(0, svRowDesc.Replace(' ', '_'));
                string cell1 = cells[3];
                for (int k = 4; k < dataCellIndex; k++)
                    cell1 += string.Format("_{0}", cells[k]);
                row.setCell(1, cell1);
                row.setCell(2, cells[dataCellIndex]);
                // cell1 is reused to build TipoEvento. Example: tokens RISCHI A REVOCA t1 t2 D e1
                // e2 c, with the date D at index 5, give t1_t2, D, e1_e2 and c.
                cell1 = cells[dataCellIndex + 1];
                for (int k = dataCellIndex + 2; k < lCount - 1; k++)
                    cell1 += string.Format("_{0}", cells[k]);
                row.setCell(3, cell1);
                row.setCell(4, cells[lCount - 1]);

                rowData.Add(row);
            }
        }

        /// <summary>
        /// Uses a fixed layout after the four keyword words. Token 4 is Localizzazione, token 5 is
        /// TipoAttivita, and tokens 6 up to the last two are joined as Cessionario.
        /// FenomenoCorrelato and Importo come from the last two tokens. Example: 10 tokens give
        /// Cessionario from tokens 6–7.
        /// </summary>
        public void parseTable13(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione",
                "TipoAttivita", "Cessionario", "FenomenoCorrelato", "Importo" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string svRowDesc = "CREDITI CEDUTI A TERZI";

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (0 != line.IndexOf(svRowDesc))
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // Categoria is always CREDITI_CEDUTI_A_TERZI, taken from the keyword rather than
                // from the line's tokens.
                row.setCell(0, svRowDesc.Replace(' ', '_'));
                row.setCell(1, cells[4]);
                row.setCell(2, cells[5]);
                string cell3 = cells[6];
                // The loop stops before lCount − 2, so the last two tokens stay free for
                // FenomenoCorrelato and Importo.
                for (int k = 7; k < lCount - 2; k++)
                    cell3 += string.Format("_{0}", cells[k]);
                row.setCell(3, cell3);
                row.setCell(4, cells[lCount - 2]);
                row.setCell(5, cells[lCount - 1]);

                rowData.Add(row);
            }
        }

        /// <summary>
        /// Produces at most one row per call, from the start of the block and with no keyword. The
        /// row is either a label split around a numeric middle line, or a label and amount on the
        /// second line.
        /// </summary>
        public void parseTable14(string tableBlock)
        {
            this.fields = new string[] { "EMPTY", "Importo" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Created up front but added only when a branch matches, so a block that fits neither
            // shape adds nothing.
            TableRow row = new TableRow();

            // Example: lines 'A B', '100' and 'C' give label 'A_B_C' and amount '100'. isNumerical
            // is applied to the whole second line, so that line must hold only the number.
            if (lines.Length >= 3 && TextParser.isNumerical(lines[1]))
            {
                row.setCell(0, lines[0].Replace(' ', '_') + "_" + lines[2].Replace(' ', '_'));
                row.setCell(1, lines[1]);

                rowData.Add(row);
            }
            // Caso con solo due righe.
            else if (lines.Length >= 2)
            {
                // Split words.
                string[] cells = lines[1].Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                if (lCount >= 1 && TextParser.isNumerical(cells[lCount - 1]))
                {
                    string firstCell = cells[0];
                    for (int j = 1; j < lCount - 1; j++)
                    {
                        firstCell += string.Format("_{0}", cells[j]);
                    }
                    row.setCell(0, firstCell);
                    row.setCell(1, cells[lCount - 1]);
                    rowData.Add(row);
                }
            }
        }

        /// <summary>
        /// Same tail split as type 5, with TipoGaranzia in place of ImportExport. The last seven
        /// tokens are values and the leading tokens, starting with the seven keyword words, form
        /// Categoria.
        /// </summary>
        public void parseTable15(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "Divisa", "StatoRapporto",
                "TipoGaranzia", "Accordato", "AccordatoOperativo", "Utilizzato" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string svRowDesc = "GARANZIE CONNESSE CON OPERAZIONI DI NATURA FINANZIARIA";

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (0 != line.IndexOf(svRowDesc))
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }

        /// <summary>
        /// Same scheme with cellCount 7 and the keyword 'OPERAZIONI EFFETTUATE PER CONTO TERZI'.
        /// The last six tokens fill Localizzazione through Importo.
        /// </summary>
        public void parseTable16(string tableBlock)
        {
            this.fields = new string[] { "Categoria", "Localizzazione", "DurataResidua",
                "Divisa", "ImportExport", "StatoRapporto", "Importo" };

            char[] newLineSeparatingChars = { '\n' };
            char[] spaceSeparatingChars = { ' ' };

            string[] lines = tableBlock.Split(newLineSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

            // Array of the rows that we want to keep (if they exist)
            string svRowDesc = "OPERAZIONI EFFETTUATE PER CONTO TERZI";

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // If not one of the interesting rows, skip.
                if (0 != line.IndexOf(svRowDesc))
                    continue;

                // Split words.
                string[] cells = line.Split(spaceSeparatingChars, StringSplitOptions.RemoveEmptyEntries);

                int lCount = cells.Length;

                TableRow row = new TableRow();

                // String concatenation to obtain first description line.
                string descriptionCell = cells[0];
                for (int n = 1; n < lCount - (cellCount[tableType] - 1); n++)
                {
                    descriptionCell += string.Format("_{0}", cells[n]);
                }

                row.setCell(0, descriptionCell);

                for (int k = 1; k < cellCount[tableType]; k++)
                {
                    row.setCell(k, cells[lCount - (cellCount[tableType] - 1) + k - 1]);
                }
                rowData.Add(row);
            }
        }
    }
}
