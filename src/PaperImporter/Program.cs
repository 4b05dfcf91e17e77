/*
 * Imports papers listed per tag into a MySQL database and a shared folder. Main reads the tag list
 * and folder paths from the application config and walks each tag folder's info file. For each
 * listed paper it calls populateDatabase, which records the paper, its authors and its tag links,
 * then returns the new paper id, or an empty string when the title already exists. Only new papers
 * are copied as {id}.pdf, given a jpg by an external converter, and passed to pushPdf, which
 * stores their text via readPdf. Each tag folder is emptied once its lines are done.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using System.IO;
using System.Configuration;

namespace pdfParser
{
    class Program
    {
        /// <summary>
        /// Tries PDFBox first and falls back to iText if that throws. If both throw, it returns the
        /// empty string, so pushPdf still inserts a row.
        /// </summary>
        private static String readPdf(String file)
        {
            String pdf = string.Empty;
            try
            {
                pdf = ParsePDF.readPdfPdfBox(file);
            }
            catch (Exception)
            {
                try
                {
                    Console.WriteLine("readPdf :" + file + " could not be parsed by pdfbox");
                    pdf = ParsePDF.readPdfiText(file);
                }
                catch (Exception)
                {
                    Console.WriteLine("readPdf : Not Parsed");
                    pdf = "";
                }
            }
            return pdf;
        }


        /// <summary>
        /// Stores the extracted text of the PDF at path in paper_contents, keyed by fileN, which
        /// Main passes as the paper id. The first column is given NULL. An insert failure is
        /// written to the console and not rethrown.
        /// </summary>
        static void pushPdf(string path, string title, string fileN)
        {
            
            String pdf = readPdf(path);

            MySqlConnection conn = new MySqlConnection("SERVER=localhost;DATABASE=acadse;UID=root;");
            try
            {
                conn.Open();
            }
            catch(Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            String myInsertQuery = "INSERT INTO paper_contents VALUES(NULL, @fileN, @title, @pdf)";
            
            MySqlCommand myCommand = new MySqlCommand(myInsertQuery, conn);
            myCommand.Parameters.AddWithValue("@fileN", fileN);
            myCommand.Parameters.AddWithValue("@title", title);
            myCommand.Parameters.AddWithValue("@pdf", pdf);
            try
            {
            
                myCommand.ExecuteNonQuery();
            }
            catch(Exception)
            {
                Console.WriteLine("PushPdf : Document \""+title+"\" could not be inserted into database");
            }
            conn.Close();
        }

        /// <summary>
        /// Records one paper and returns its new Id_ppr as a string. If a paper with this title
        /// already exists, it only adds the missing paper/tag link and returns "". A single command
        /// object is reused for every query: all seven parameters are added up front, and their
        /// values are filled in as ids become known.
        /// </summary>
        static String populateDatabase(String title, String authors, String year, String tag)
        {
            
            using MySqlConnection conn = new MySqlConnection("SERVER=localhost;DATABASE=acadse;UID=root;");
            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            MySqlDataReader rdr = null;
            String myQuery = "SELECT EXISTS(SELECT * FROM papers WHERE name=@title LIMIT 1)";
            MySqlCommand myCommand = new MySqlCommand(myQuery, conn);
            myCommand.Parameters.AddWithValue("@title", title);
            myCommand.Parameters.AddWithValue("@year", year);
            myCommand.Parameters.AddWithValue("@tag", tag);
            myCommand.Parameters.AddWithValue("@author", String.Empty);
            myCommand.Parameters.AddWithValue("@paperId", String.Empty);
            myCommand.Parameters.AddWithValue("@tagId", String.Empty);
            myCommand.Parameters.AddWithValue("@authId", String.Empty);
            // EXISTS yields 0 or 1. Appending "" turns the scalar into a string for int.Parse, so
            // 0 means the title is new.
            bool isNew = int.Parse(myCommand.ExecuteScalar() + "") == 0;
            if (!isNew)
            {
                myQuery = "SELECT * FROM papers WHERE name=@title LIMIT 1";
                myCommand.CommandText = myQuery;
                rdr = myCommand.ExecuteReader();
                rdr.Read();
                String paperID = rdr["Id_ppr"] + "";
                rdr.Close();
                
                // Nothing in this program inserts into tags, so the tag must already have a row;
                // reading Id_tag after Read depends on that.
                myQuery = "SELECT * FROM tags WHERE name=@tag LIMIT 1";
                myCommand.CommandText = myQuery;
                rdr = myCommand.ExecuteReader();
                rdr.Read();
                String tagID = rdr["Id_tag"] + "";
                rdr.Close();

                myCommand.Parameters["@tagId"].Value = tagID;
                myCommand.Parameters["@paperId"].Value = paperID;
                myQuery = "SELECT EXISTS(SELECT * FROM paper_tag WHERE Id_tag=@tagId AND Id_ppr=@paperId LIMIT 1)";
                myCommand.CommandText = myQuery;
                isNew = int.Parse(myCommand.ExecuteScalar() + "") == 0;
                if (!isNew)
                {
                    Console.Write("Paper On This Tag Already Exists");
                }
                else
                {
                    myQuery = "INSERT INTO paper_tag VALUES(@tagId,@paperId)";
                    myCommand.CommandText = myQuery;
                    myCommand.ExecuteNonQuery();
                }

                // Returning "" tells Main to skip copying, conversion and text storage for a paper
                // that is already stored.
                conn.Close();
                return "";
            }
            
            // The paper row must exist before the author links are made, because its new Id_ppr is
            // read back by title below.
            myQuery = "INSERT INTO papers VALUES(NULL,@title,@year)";
            myCommand.CommandText = myQuery;
            myCommand.ExecuteNonQuery();
            
            
            // Names are split on commas, then each is trimmed and cleaned like PDF text; for
            // example, " José Smith" becomes "Jos Smith". An empty authors string yields one empty
            // name.
            String[] aut = authors.Split(',');            
            for(int i=0;i<aut.Length;i++)
            {
                String auth = aut[i];
                String newAuthor = Regex.Replace(Regex.Replace(auth.Trim(), @"[\u0001-\u0006\u000B\u000C\u000E-\u001F\u0022\u0027]", String.Empty),
                                         @"[^\u0000-\u007F]",
                                         String.Empty);
                myCommand.Parameters["@author"].Value = newAuthor;
                myQuery = "SELECT EXISTS(SELECT * FROM authors WHERE name=@author LIMIT 1)";
                myCommand.CommandText = myQuery;
                // Authors already in the table get no new row here but are still linked in the
                // next loop.
                isNew = int.Parse(myCommand.ExecuteScalar()+"") == 0;
                if (!isNew)
                {
                    Console.WriteLine(auth + " already exists");
                    continue;
                }
                myQuery = "INSERT INTO authors VALUES(NULL,@author)";
                myCommand.CommandText = myQuery;
                myCommand.ExecuteNonQuery();
            }

            
            myQuery = "SELECT * FROM papers WHERE name=@title LIMIT 1";
            myCommand.CommandText = myQuery;
            rdr = myCommand.ExecuteReader();
            rdr.Read();
            String paperId = rdr["Id_ppr"] + "";
            rdr.Close();
            myCommand.Parameters["@paperId"].Value = paperId;

            
            // Names are cleaned the same way again so each lookup matches the row inserted or
            // found above. A name repeated in the list gets one authors row but one link per
            // occurrence.
            foreach(String auth in aut)
            {
                String newAuthor = Regex.Replace(Regex.Replace(auth.Trim(), @"[\u0001-\u0006\u000B\u000C\u000E-\u001F\u0022\u0027]", String.Empty),
                         @"[^\u0000-\u007F]",
                         String.Empty);
                myCommand.Parameters["@author"].Value = newAuthor;
                myQuery = "SELECT * FROM authors WHERE name=@author LIMIT 1" ;
                myCommand.CommandText = myQuery;
                rdr = myCommand.ExecuteReader();
                rdr.Read();
                String authId = rdr["Id_aut"] + "";
                rdr.Close();

                myCommand.Parameters["@authId"].Value = authId;
                myQuery = "INSERT INTO paper_author VALUES(@authId,@paperId)";
                myCommand.CommandText = myQuery;
                myCommand.ExecuteNonQuery();
            }

            myQuery = "SELECT * FROM tags WHERE name=@tag";
            myCommand.CommandText = myQuery;
            rdr = myCommand.ExecuteReader();
            rdr.Read();
            String idTag = rdr["Id_tag"] + "";
            rdr.Close();

            myCommand.Parameters["@tagId"].Value = idTag;
            myQuery = "INSERT INTO paper_tag VALUES(@tagId,@paperId)";
            myCommand.CommandText = myQuery;
            myCommand.ExecuteNonQuery();
            conn.Close();
            
            return paperId;
        }

        
        static void Main(string[] args)
        {
            // Paths are built by plain concatenation, so the configured destinationPath needs a
            // trailing separator. Its DatabasePapers subfolder receives the copied PDFs and
            // images.
            String startPath = ConfigurationManager.AppSettings["destinationPath"];
            String destPath = startPath + "DatabasePapers" + Path.DirectorySeparatorChar;
            Console.WriteLine(startPath);
            // Each comma-separated tag names a subfolder of startPath that holds that tag's PDFs
            // and info file.
            String[] tags = ConfigurationManager.AppSettings["tags"].Split(',');
            String infoFilename = ConfigurationManager.AppSettings["infoFile"];
            
            foreach(String tag in tags)
            {
                Console.WriteLine("Starting " + tag + "\n");            
                String path = startPath + tag + Path.DirectorySeparatorChar;

                if (!File.Exists(path + infoFilename))
                    continue;

                String[] lines = File.ReadAllLines(path + infoFilename);
                foreach (String line in lines)
                {
                    // year stays "1980" when a line has fewer than four fields.
                    String pdfFile = String.Empty, title = String.Empty, authors = String.Empty, year = "1980";
                    String[] fields = line.Split('~');
                    
                    int length = fields.Length,i = 1;

                    // i counts up from 1, so each field is read only if the line has that many
                    // fields. Example: "p12~Some Title" has length 2, giving pdfFile "p12", title
                    // "Some Title", empty authors and year 1980.
                    if (i++<=length) pdfFile = fields[0].Trim();
                    if (i++ <= length) title = fields[1].Trim();
                    if (i++ <= length) authors = fields[2].Trim();
                    if (i++ <= length) year = fields[3].Trim();
                    // Lines with fewer than two fields are skipped before any database work. This
                    // includes blank lines, which split into one empty field.
                    if (fields.Length < 2)
                        continue;

                    
                    String file = path + pdfFile + ".pdf";

                    Console.WriteLine("\nTITLE: " + title);
                    String paperId = populateDatabase(title, authors, year, tag);


                    String dest = destPath + paperId + ".pdf";
                    // An empty id means the title was already stored, so nothing is copied,
                    // converted or inserted for it.
                    if (!paperId.Equals(String.Empty))
                    {
                        
                        // The copy overwrites any earlier {id}.pdf in DatabasePapers.
                        File.Copy(file, dest, true);
                        
                            Process pdfToJpg = new Process();
                            pdfToJpg.StartInfo.WorkingDirectory = ConfigurationManager.AppSettings["converterPath"];
                            pdfToJpg.StartInfo.UseShellExecute = false;
                            pdfToJpg.StartInfo.FileName = Path.Combine(ConfigurationManager.AppSettings["converterPath"], "pdftojpg");
                            // The converter writes the image to the folder given as its second
                            // argument, destPath, where it is read below.
                            pdfToJpg.StartInfo.Arguments = "\"" + dest + "\"" + " " + destPath;
                            pdfToJpg.StartInfo.CreateNoWindow = true;
                            pdfToJpg.Start();

                            // The image exists once the converter has finished.
                            pdfToJpg.WaitForExit();

                            pdfToJpg.Close();

                            // The code expects the converter's image under this name, with
                            // "-001-001" after the id, and renames it to {id}.jpg.
                            String srcImgLoc = destPath + paperId + "-001-001.jpg";
                            // Drops "pdf" but keeps the dot. For example,
                            // "…/DatabasePapers/42.pdf" becomes "…/DatabasePapers/42.jpg".
                            String destImgLoc = dest.Substring(0, dest.Length - 3) + "jpg";

                            File.Copy(srcImgLoc, destImgLoc);

                            File.Delete(srcImgLoc);
                        // The text is read from the original file in the tag folder, which has to
                        // happen before that folder is emptied below.
                        pushPdf(file, title, paperId);
                    }
                }


                // Every file and subfolder is deleted, including the info file, so a later run
                // skips this tag until new files are placed there.
                DirectoryInfo di = new DirectoryInfo(path);

                foreach (FileInfo file in di.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo dir in di.GetDirectories())
                {
                    
                    dir.Delete(true);
                }
                
            }
        }
    }
}
