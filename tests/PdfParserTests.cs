/*
 * Tests the report parser by writing small PDFs with TestPdf, running PdfParser.parsePdf on them
 * and comparing the parse.txt it writes. Parse points the process's current directory at a
 * per-instance temporary folder before each call, since parse.txt is read back from there. One
 * test reaches the private Program.Main through reflection, and another builds TableBlock objects
 * directly to check single table types.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;
using PdfParser;

namespace Tests
{
    public class PdfParserTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder; within one test,
        /// each Parse call overwrites report.pdf and parse.txt.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("report").FullName;

        /// <summary>Writes the report as a PDF, parses it as Program.Main does and returns parse.txt.</summary>
        private string Parse(params string[][] pages)
        {
            string pdf = Path.Combine(dir, "report.pdf");
            TestPdf.Write(pdf, pages);
            // The current directory is process-wide, so it is set right before each parse rather
            // than once.
            Directory.SetCurrentDirectory(dir);
            new PdfParser.PdfParser().parsePdf(pdf);
            // Line endings are normalised so expected strings can use "\n" alone.
            return File.ReadAllText(Path.Combine(dir, "parse.txt")).Replace("\r\n", "\n");
        }

        [Fact]
        public void PersonReport_GivesHeaderMergedMonthsTablesAndLegend()
        {
            string parse = Parse(
                new[]
                {
                    "CENTRALE DEI RISCHI",
                    "Intestatario: MARIO ROSSI",
                    "Via Roma 1 01/02/1970 RSSMRA70 H501",
                    "Data di nascita: 01/02/1970",
                    "Comune: Roma",
                    "Richiesta 10/03/2013",
                    "Intermediario: 0001 BANCA UNO",
                    "Sede: Milano",
                    "DATA CONTABILE: Febbraio 2013",
                    "Intermediario: 0001 BANCA UNO",
                    "Accordato",
                    "Accordato Utilizzato",
                    "Operativo",
                    "Crediti per cassa 100 90 80",
                    "Crediti di firma 10 9 8",
                    "Utilizzato Importo Garantito",
                    "Sofferenze 5 4",
                    "Intermediario: 0002 BANCA DUE",
                    "Stato",
                    "Categoria Localizzazione Importo",
                    "Rapporto",
                    "CREDITI SCADUTI ROMA 1 500",
                },
                new[]
                {
                    "DATA CONTABILE: Febbraio 2013",
                    "Intermediario: 0001 BANCA UNO",
                    "Accordato",
                    "Accordato Utilizzato",
                    "Operativo",
                    "Crediti per cassa 1 2 3",
                    "DATA CONTABILE: Marzo 2013",
                    "Intermediario: 0002 BANCA DUE",
                    "Categoria Tipologia di finanziamento Data Evento Tipo Evento Evento Cancellato",
                    "RISCHI A REVOCA MUTUO CASA 01/03/2013 RICHIESTA NUOVA NO",
                    "LEGENDA",
                    "VARIABILI DI CLASSIFICAZIONE",
                    "Divisa",
                    "Moneta di riferimento dell’operazione",
                    "Codice Descrizione",
                    "1 Euro",
                    "2 Altre valute",
                    "Tipo Attività",
                    "Tipologia dell’operazione",
                    "Codice Descrizione",
                    "Contratto di",
                    "07",
                    "leasing",
                    "CLASSI DI DATO",
                    "Altro testo",
                });

            // Names in the output get underscores for spaces, and multi-line column headers merge,
            // as Stato over Rapporto giving StatoRapporto and "Tipologia di finanziamento" giving
            // TipologiaDiFinanziamento. The page 2 Febbraio block for BANCA UNO joins the first,
            // so its first table has three rows, the third being Crediti_per_cassa 1 2 3. In the
            // legend, the split lines Contratto di, 07 and leasing come out as one row.
            Assert.Equal(string.Join("\n",
                "3",
                "Person", "MARIO_ROSSI", "01/02/1970", "Via_Roma_1", "RSSMRA70", "H501", "Richiesta_10/03/2013",
                "1", "0001_BANCA_UNO", "0",
                "Febbraio_2013", "2",
                "0001_BANCA_UNO", "2",
                "0 4", "EMPTY Accordato AccordatoOperativo Utilizzato", "3",
                "Crediti_per_cassa 100 90 80", "Crediti_di_firma 10 9 8", "Crediti_per_cassa 1 2 3",
                "1 3", "EMPTY Utilizzato ImportoGarantito", "1", "Sofferenze 5 4",
                "0002_BANCA_DUE", "1",
                "10 4", "Categoria Localizzazione StatoRapporto Importo", "1", "CREDITI_SCADUTI ROMA 1 500",
                "Marzo_2013", "1",
                "0002_BANCA_DUE", "1",
                "12 5", "Categoria TipologiaDiFinanziamento DataEvento TipoEvento EventoCancellato", "1",
                "RISCHI_A_REVOCA MUTUO_CASA 01/03/2013 RICHIESTA_NUOVA NO",
                "3", "VARIABILI Codice Descrizione", "3",
                "Divisa 1 Euro", "Divisa 2 Altre_valute", "Tipo_Attività 07 Contratto_di_leasing",
                ""), parse);
        }

        [Fact]
        public void HeaderLayouts_CompanyInSecondLayout_PersonWithoutAddressWords_AndInvalidHeaders()
        {
            // Second layout: the address joins the line after Intestatario with the line after
            // Sede legale, giving Via_Verdi_2_Piano_3, and the header comes out as Company.
            string company = Parse(new[]
            {
                "Intestatario: ACME SPA",
                "Via Verdi 2",
                "X1 12345678901 F205",
                "Sede legale: Milano",
                "Piano 3",
                "Codice: 99",
                "Richiesta 11/04/2014",
                "LEGENDA",
            });
            Assert.StartsWith(string.Join("\n",
                "1", "Company", "ACME_SPA", "Via_Verdi_2_Piano_3", "X1", "12345678901", "F205",
                "Richiesta_11/04/2014", "0", "3"), company);

            // First layout with only date, tax code and census code: the address is empty.
            string person = Parse(new[]
            {
                "Intestatario: MARIO ROSSI", "01/02/1970 RSSMRA70 H501", "Data di nascita: 01/02/1970", "Comune: Roma",
                "Richiesta 10/03/2013", "LEGENDA",
            });
            Assert.StartsWith(string.Join("\n",
                "1", "Person", "MARIO_ROSSI", "01/02/1970", "", "RSSMRA70", "H501", "Richiesta_10/03/2013", "0", "3"), person);

            // With no date and code line the header is just Invalid, and the output goes straight
            // on to the legend block.
            string invalid = Parse(new[] { "Intestatario: NESSUNO", "Via Roma 1", "Roma", "Italia", "Richiesta", "LEGENDA" });
            Assert.StartsWith("1\nInvalid\n3\nVARIABILI Codice Descrizione\n0\n", invalid);
            // The end marker at neither offset from "Intestatario:".
            string unmatched = Parse(new[] { "Intestatario: ACME SPA", "Sede legale: Milano", "Via Verdi 2", "X1 1 F2", "Richiesta", "LEGENDA" });
            Assert.StartsWith("1\nInvalid\n3\n", unmatched);
        }

        [Fact]
        public void Main_WithoutArgument_WritesNoParseFile()
        {
            Directory.SetCurrentDirectory(dir);
            // Main is private and static on Program, so it is reached through reflection.
            MethodInfo main = typeof(PdfParser.PdfParser).Assembly.GetType("PdfParser.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

            main.Invoke(null, new object[] { new string[0] });

            // The folder is fresh for this instance, so any parse.txt here could only come from
            // this call.
            Assert.False(File.Exists(Path.Combine(dir, "parse.txt")));
        }

        /// <summary>
        /// Builds one table of the given type from raw text and joins only the first
        /// cellCount[tableType] cells of each row, the cells that type defines.
        /// </summary>
        private static string[] Rows(int tableType, string text)
        {
            TableBlock table = new TableBlock(text, tableType);
            return table.rowData.ConvertAll(row =>
                string.Join(" ", row.cells, 0, TableBlock.cellCount[tableType])).ToArray();
        }

        [Fact]
        public void TableParsers_SplitDescriptionAndValueCells()
        {
            // Garante: a numbers-only line takes its description from the lines around it.
            Assert.Equal(new[] { "BANCA_GARANTE_SPA 1000 500", "FIDEIUSSORE_ROSSI 200 100" },
                Rows(6, "\nBANCA\n1000 500\nGARANTE SPA\nFIDEIUSSORE ROSSI 200 100\n"));
            // Crediti acquisiti: the data sits on the line after the keyword, the category ends on the next.
            Assert.Equal(new[] { "CREDITI_ACQUISITI_DA_CLIENTELA_DIVERSA_DA_INTERMEDIARI FACTORING ALFA_SRL ATTIVO 300" },
                Rows(11, "\nCREDITI ACQUISITI DA CLIENTELA DIVERSA DA\nFACTORING ALFA SRL ATTIVO 300\nINTERMEDIARI\n"));
            // A keyword on the block's last line, its data on the next page, gives no row here.
            Assert.Empty(Rows(11, "\nCREDITI ACQUISITI DA CLIENTELA DIVERSA DA\n"));
            // Garanzie ricevute: the guarantor's words sit between the place and the last four values.
            Assert.Equal(new[] { "GARANZIE_RICEVUTE MILANO BANCA_TRE_SPA ATTIVO IPOTECA 700 600" },
                Rows(8, "\nGARANZIE RICEVUTE MILANO BANCA TRE SPA ATTIVO IPOTECA 700 600\n"));
            // Crediti ceduti: place and activity first, the assignee up to the last two values.
            Assert.Equal(new[] { "CREDITI_CEDUTI_A_TERZI ROMA 12 BANCA_QUATTRO NO 80" },
                Rows(13, "\nCREDITI CEDUTI A TERZI ROMA 12 BANCA QUATTRO NO 80\n"));
            // Importo: the amount on a line of its own, or at the end of the second line.
            Assert.Equal(new[] { "Totale_esposizione 250" }, Rows(14, "Totale\n250\nesposizione\n"));
            // Here the first line is not part of the row; the amount ending the second line
            // becomes the value.
            Assert.Equal(new[] { "Totale_rischi 90" }, Rows(14, "intestazione\nTotale rischi 90\n"));
        }
    }
}
