/*
 * Runs the built importer once as a separate process against a local MySQL database and temporary
 * folders, then checks the tables and files it leaves behind. ImportRun does all the setup and the
 * run in its constructor, and xUnit's class fixture builds it once and hands the same instance to
 * each test, so the tests only read the outcome and must not change it. The constructor's order
 * matters: the database is reset, the folders are filled and the config is written before the
 * importer starts. Query flattens each result row into one string so tests compare plain string
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built importer once, with its config pointed at a temporary folder, over three
    /// categories: Networks (two new papers sharing an author, and a line with one field),
    /// Databases (a title that Networks already brought) and Missing (no info file). The converter
    /// takes more than five seconds for each preview.
    /// </summary>
    public class ImportRun
    {
        /// <summary>
        /// Connects as root with no password to a local acadse database; each run truncates the
        /// tables listed below, so whatever they hold is wiped.
        /// </summary>
        public const string Connection = "SERVER=localhost;DATABASE=acadse;UID=root;";
        /// <summary>
        /// A fresh temporary folder per fixture; the trailing slash lets the paths below be built
        /// by plain concatenation, as in Root + "Networks/info.txt".
        /// </summary>
        public readonly string Root = Directory.CreateTempSubdirectory("papers").FullName + "/";
        /// <summary>
        /// The source mesh.pdf bytes are read before the import, since the importer empties the
        /// category folders; a later test compares the copied 1.pdf against them.
        /// </summary>
        public readonly byte[] MeshPdf;

        public ImportRun()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection))
            {
                conn.Open();
                // TRUNCATE resets the auto-increment counters, which is what lets the tests expect
                // paper and author ids starting at 1.
                foreach (string table in new[] { "papers", "authors", "tags", "paper_tag", "paper_author", "paper_contents" })
                    new MySqlCommand("TRUNCATE TABLE " + table, conn).ExecuteNonQuery();
                // Only Networks and Databases get tag rows, in that order, so they get ids 1 and 2
                // for the paper_tag queries to filter on; Missing has a folder and a config entry
                // but no tag row.
                foreach (string tag in new[] { "Networks", "Databases" })
                {
                    MySqlCommand insert = new MySqlCommand("INSERT INTO tags (name) VALUES (@tag)", conn);
                    insert.Parameters.AddWithValue("@tag", tag);
                    insert.ExecuteNonQuery();
                }
            }

            Directory.CreateDirectory(Root + "DatabasePapers");
            foreach (string tag in new[] { "Networks", "Databases", "Missing" })
                Directory.CreateDirectory(Root + tag);
            // Lines read file~title~authors~year; the second has no year and the third only a file
            // name, and the tests expect Sensor Grids with year 1980 and no paper with an empty
            // name.
            File.WriteAllLines(Root + "Networks/info.txt", new[]
            {
                "mesh~Mesh Routing~Ada Lovelace, Alan Turing~2001",
                "sensor~Sensor Grids~Alan Turing",
                "lonely",
            });
            // The apostrophe and the é let a test check that stored text loses quotes and
            // non-ASCII characters.
            TestPdf.Write(Root + "Networks/mesh.pdf", new[] { "Mesh routing by O'Brien café" });
            TestPdf.Write(Root + "Networks/sensor.pdf", new[] { "Sensor grids" });
            TestPdf.Write(Root + "Networks/lonely.pdf", new[] { "Alone" });
            MeshPdf = File.ReadAllBytes(Root + "Networks/mesh.pdf");
            // Same title as mesh but under Databases, which the tests expect to add only a
            // paper_tag link, not a second paper.
            File.WriteAllLines(Root + "Databases/info.txt", new[] { "again~Mesh Routing~Ada Lovelace~2001" });
            TestPdf.Write(Root + "Databases/again.pdf", new[] { "Mesh routing again" });
            // Missing has a PDF but no info.txt, so its folder is expected to stay untouched.
            TestPdf.Write(Root + "Missing/notes.pdf", new[] { "Notes" });

            string repo = AppContext.BaseDirectory;
            // Walks up from the test binaries folder to the first ancestor that holds
            // stubs/pdftojpg.
            while (!File.Exists(Path.Combine(repo, "stubs", "pdftojpg")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            string converter = Directory.CreateTempSubdirectory("converter").FullName;
            // The wrapper sleeps six seconds and then execs the found converter with all
            // arguments, which gives the slow preview the fixture describes.
            File.WriteAllText(Path.Combine(converter, "pdftojpg"),
                "#!/bin/sh\nsleep 6\nexec \"" + Path.Combine(repo, "stubs", "pdftojpg") + "\" \"$@\"\n");
            // Without the execute bit the importer could not run the wrapper script.
            File.SetUnixFileMode(Path.Combine(converter, "pdftojpg"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Written next to PaperImporter.dll, whose config it is, so the run uses the temporary
            // Root, the three categories and the slow converter.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "PaperImporter.dll.config"),
                "<configuration><appSettings>" +
                "<add key=\"destinationPath\" value=\"" + Root + "\" />" +
                "<add key=\"tags\" value=\"Networks,Databases,Missing\" />" +
                "<add key=\"infoFile\" value=\"info.txt\" />" +
                "<add key=\"converterPath\" value=\"" + converter + "\" />" +
                "</appSettings></configuration>");

            // The working directory is the test binaries folder and the wait has no timeout; a
            // nonzero exit code fails the fixture and with it each test in the class.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "PaperImporter.dll");
            start.WorkingDirectory = AppContext.BaseDirectory;
            using (Process importer = Process.Start(start))
            {
                importer.WaitForExit();
                Assert.Equal(0, importer.ExitCode);
            }
        }

        /// <summary>
        /// Opens a fresh connection per call; each row becomes its values joined by "|", so a
        /// papers row reads "1|Mesh Routing|2001".
        /// </summary>
        public static List<string> Query(string sql)
        {
            List<string> rows = new List<string>();
            using (MySqlConnection conn = new MySqlConnection(Connection))
            {
                conn.Open();
                using (MySqlDataReader reader = new MySqlCommand(sql, conn).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(string.Join("|", values));
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit pass the one shared ImportRun into each test's constructor.
    /// </summary>
    public class PaperImporterTests : IClassFixture<ImportRun>
    {
        private readonly ImportRun run;

        public PaperImporterTests(ImportRun run)
        {
            this.run = run;
        }

        [Fact]
        public void NewPapers_AreInsertedWithAuthorsOnceAndTheirLinks()
        {
            // Sensor Grids had no year in its info line, so 1980 is the value the importer is
            // expected to fill in.
            Assert.Equal(new[] { "1|Mesh Routing|2001", "2|Sensor Grids|1980" },
                ImportRun.Query("SELECT * FROM papers ORDER BY Id_ppr"));
            Assert.Equal(new[] { "1|Ada Lovelace", "2|Alan Turing" },
                ImportRun.Query("SELECT * FROM authors ORDER BY Id_aut"));
            // Rows read author id then paper id: Ada (1) on paper 1, Alan (2) on papers 1 and 2,
            // and Alan is stored once in authors.
            Assert.Equal(new[] { "1|1", "2|1", "2|2" },
                ImportRun.Query("SELECT * FROM paper_author ORDER BY Id_ppr, Id_aut"));
            // Rows read tag id then paper id: both Networks papers link to tag 1.
            Assert.Equal(new[] { "1|1", "1|2" },
                ImportRun.Query("SELECT * FROM paper_tag WHERE Id_tag = 1 ORDER BY Id_ppr"));
        }

        [Fact]
        public void KnownTitle_InAnotherCategory_GetsOnlyTheTagLink()
        {
            // Tag 2 (Databases) links to paper 1, the existing Mesh Routing, while the paper count
            // stays at two.
            Assert.Equal(new[] { "2|1" }, ImportRun.Query("SELECT * FROM paper_tag WHERE Id_tag = 2"));
            Assert.Equal(new[] { "2" }, ImportRun.Query("SELECT COUNT(*) FROM papers"));
            // Contents rows and DatabasePapers files cover only ids 1 and 2, so again.pdf was
            // neither stored nor copied.
            Assert.Equal(new[] { "1", "2" }, ImportRun.Query("SELECT file_name FROM paper_contents ORDER BY id"));
            Assert.Equal(new[] { "1.jpg", "1.pdf", "2.jpg", "2.pdf" }, Files(run.Root + "DatabasePapers"));
        }

        [Fact]
        public void NewPaper_IsCopiedWithItsFirstPageAsJpg()
        {
            Assert.Equal(run.MeshPdf, File.ReadAllBytes(run.Root + "DatabasePapers/1.pdf"));
            byte[] jpg = File.ReadAllBytes(run.Root + "DatabasePapers/1.jpg");
            // 0xFF 0xD8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg[..2]);
            Assert.False(File.Exists(run.Root + "DatabasePapers/1-001-001.jpg"));
        }

        [Fact]
        public void NewPaper_TextIsStoredWithoutQuotesAndNonAscii()
        {
            // O'Brien loses its apostrophe and café loses é, leaving caf; each text ends in the
            // newline that page extraction appends.
            Assert.Equal(new[] { "1|1|Mesh Routing|Mesh routing by OBrien caf\n", "2|2|Sensor Grids|Sensor grids\n" },
                ImportRun.Query("SELECT * FROM paper_contents ORDER BY id"));
        }

        [Fact]
        public void CategoryFolders_AreEmptied_UnlessTheyHaveNoInfoFile()
        {
            // Processed category folders end empty while Missing keeps notes.pdf; the last check
            // rejects a paper made from the one-field lonely line.
            Assert.Empty(Files(run.Root + "Networks"));
            Assert.Empty(Files(run.Root + "Databases"));
            Assert.Equal(new[] { "notes.pdf" }, Files(run.Root + "Missing"));
            Assert.DoesNotContain("", ImportRun.Query("SELECT name FROM papers"));
        }

        private static string[] Files(string folder)
        {
            // Entries include subfolders; ordinal sorting keeps the expected arrays independent of
            // culture and filesystem order.
            string[] names = Array.ConvertAll(Directory.GetFileSystemEntries(folder), Path.GetFileName);
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }
    }
}
