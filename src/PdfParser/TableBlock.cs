/*
 * Holds one table read from a block of text. The constructor records the table type and passes the
 * text to add, which dispatches to the matching parseTableN method in the other part of the class.
 * Each parser replaces fields with that type's column names and appends TableRow objects to
 * rowData. print then writes the type, the column names, the row count and each row, and
 * cellCount[tableType] decides how many fields and cells it writes. tableType, fields and rowData
 * are the state these calls share.
 */
using System.Collections.Generic;
using System.IO;

namespace PdfParser
{
    public partial class TableBlock
    {
        /// <summary>
        /// Seventeen multi-line header texts, one per table type 0–16 by position. For example,
        /// index 14 holds the Importo header that matches parseTable14's fields, and index 0 holds
        /// the Accordato, Operativo and Utilizzato headers of parseTable0.
        /// </summary>
        public static string[] tableBlockSeparatingChars =
        {
            "Accordato\nAccordato Utilizzato\nOperativo",
            "Utilizzato Importo Garantito",
            "Valore Garanzia Importo Garantito",
            "Localiz Durata Durata Import Tipo Stato Tipo Ruolo Accordato Importo\nCategoria Divisa Accordato Utilizzato Saldo Medio\nzazione Originaria Residua Export Attività Rapporto Garanzia Affidato Operativo Garantito",
            "Localiz Import Stato Tipo Ruolo Accordato Importo\nCategoria Divisa Accordato Utilizzato Saldo Medio\nzazione Export Rapporto Garanzia Affidato Operativo Garantito",
            "Localiz Import Stato Accordato\nCategoria Divisa Accordato Utilizzato\nzazione Export Rapporto Operativo",
            "Valore Importo\nGarante\nGaranzia Garantito",
            "Stato Tipo Importo\nCategoria Localizzazione Utilizzato\nRapporto Garanzia Garantito",
            "Localiz Stato Tipo Valore Garanzia Importo\nCategoria Garantito\nzazione Rapporto Garanzia Garantito",
            "Localiz Durata Import Tipo Stato Tipo Ruolo Accordato Importo\nCategoria Divisa Accordato Utilizzato\nzazione Residua Export Attività Rapporto Garanzia Affidato Operativo Garantito",
            "Stato\nCategoria Localizzazione Importo\nRapporto",
            "Tipo Stato\nCategoria Cedente Importo\nAttività Rapporto",
            "Categoria Tipologia di finanziamento Data Evento Tipo Evento Evento Cancellato",
            "Localiz Tipo Fenomeno\nCategoria Cessionario Importo\nzazione Attività Correlato",
            "\nImporto\n",
            "Localiz Stato Tipo Accordato\nCategoria Divisa Accordato Utilizzato\nzazione Rapporto Garanzia Operativo",
            "Durata Import Stato\nCategoria Localizzazione Divisa Importo\nResidua Export Rapporto"
        };

        /// <summary>
        /// Column count per table type, indexed by tableType. Each value equals the length of the
        /// fields array its parser sets: type 3 has 15 and type 14 has 2. print and the generic
        /// parsers both index by it, so changing a value also changes how that type's lines are
        /// split and how many cells are written.
        /// </summary>
        public static int[] cellCount = { 4, 3, 3, 15, 12, 8, 3, 6, 7, 13, 4, 5, 5, 6, 2, 8, 7 };

        public int tableType;
        /// <summary>
        /// Holds 15 nulls until a parser runs. Every parser replaces it with an array of exactly
        /// cellCount[tableType] names, which print indexes.
        /// </summary>
        public string[] fields = new string[15];
        public List<TableRow> rowData = new List<TableRow>();

        public TableBlock(string tableBlock, int tableType)
        {
            this.tableType = tableType;
            add(tableBlock);
        }

        /// <summary>
        /// Can be called again with more text of the same table. Each call resets fields but
        /// appends to rowData, so rows accumulate across calls. A tableType outside 0–16 matches no
        /// case and adds nothing.
        /// </summary>
        public void add(string tableBlock)
        {
            switch (tableType)
            {
                case 0:
                    parseTable0(tableBlock);
                    break;
                case 1:
                    parseTable1(tableBlock);
                    break;
                case 2:
                    parseTable2(tableBlock);
                    break;
                case 3:
                    parseTable3(tableBlock);
                    break;
                case 4:
                    parseTable4(tableBlock);
                    break;
                case 5:
                    parseTable5(tableBlock);
                    break;
                case 6:
                    parseTable6(tableBlock);
                    break;
                case 7:
                    parseTable7(tableBlock);
                    break;
                case 8:
                    parseTable8(tableBlock);
                    break;
                case 9:
                    parseTable9(tableBlock);
                    break;
                case 10:
                    parseTable10(tableBlock);
                    break;
                case 11:
                    parseTable11(tableBlock);
                    break;
                case 12:
                    parseTable12(tableBlock);
                    break;
                case 13:
                    parseTable13(tableBlock);
                    break;
                case 14:
                    parseTable14(tableBlock);
                    break;
                case 15:
                    parseTable15(tableBlock);
                    break;
                case 16:
                    parseTable16(tableBlock);
                    break;
            }
        }

        /// <summary>
        /// For type 1 with two rows the output is '1 3', then 'EMPTY Utilizzato ImportoGarantito',
        /// then '2', then one line per row. A type outside 0–16 makes the cellCount lookup throw.
        /// </summary>
        public void print(StreamWriter sw)
        {
            sw.WriteLine(string.Format("{0} {1}", tableType, cellCount[tableType]));

            for (int i = 0; i < cellCount[tableType]; i++)
                sw.Write(string.Format("{0}{1}", i == 0 ? "" : " ", fields[i]));
            sw.WriteLine();

            sw.WriteLine(rowData.Count.ToString());

            for (int i = 0; i < rowData.Count; i++)
            {
                this.rowData[i].print(sw, cellCount[tableType]);
            }
        }
    }
}
