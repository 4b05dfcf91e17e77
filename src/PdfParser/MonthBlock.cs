/*
 * Holds one section of the report: either the leading header, from which the holder's details are
 * read, or a month section named by its first line. Either way the text is split at each
 * "Intermediario:" marker. Each piece is merged into an IntermediaryBlock keyed by its first line,
 * so a repeated intermediary shares one entry. PdfParser creates one instance per distinct section
 * and calls add for later text of the same month. print writes the header fields or the month
 * name, followed by the intermediaries.
 */
using System;
using System.Collections.Generic;

namespace PdfParser
{
    public class MonthBlock
    {
        /* Header fields */
        public bool isHeader;
        /// <summary>
        /// Set to "Company" when the header text contains "Sede legale:", to "Person" when it
        /// contains "Data di nascita:", and to "Invalid" otherwise; print can also replace it with
        /// "Invalid".
        /// </summary>
        public string headerType;
        public string candidate;
        public string property1;
        public string property2;
        public string taxCode;
        public string censusCode;
        public string requestData;

        /* Body fields */
        public string monthYear; // Es: February 2013
        public List<IntermediaryBlock> intermediaryData = new List<IntermediaryBlock>();

        /* Delimiting month block */
        public static string[] monthBlockSeparatingChars = 
            {
                "DATA CONTABILE:",
                "LEGENDA"
            };

        /// <summary>
        /// Header and month sections both end in add, so intermediaries listed inside the header
        /// text are collected as well.
        /// </summary>
        public MonthBlock(string monthBlock, bool isHeader = false)
        {
            this.isHeader = isHeader;
            
            if(isHeader)
            {
                char[] lineSeparatingChars = { '\n' };
                string[] headerLines = monthBlock.Split(
                    lineSeparatingChars,
                    StringSplitOptions.RemoveEmptyEntries);

                for (int lineIdx = 0; lineIdx < headerLines.Length; lineIdx++)
                {
                    string candidateIdentifier = "Intestatario:";
                    string personHeaderEndIdentifier = "Data di nascita:";
                    string companyHeaderEndIdentifier = "Sede legale:";
                    
                    // The type depends on the whole block, not on the current line, so each pass
                    // sets the same value; the company marker wins when both markers are present.
                    if (monthBlock.Contains(companyHeaderEndIdentifier))
                    {
                        headerType = "Company";
                    }
                    else if (monthBlock.Contains(personHeaderEndIdentifier))
                    {
                        headerType = "Person";
                    }
                    else
                    {
                        headerType = "Invalid";
                    }

                    // Only the first line holding the holder marker is used, because the loop
                    // breaks after handling it.
                    if (headerLines[lineIdx].Contains(candidateIdentifier))
                    {
                        // An end marker two lines below the holder line selects a layout whose
                        // next line ends in three tokens. For "A B C D E", property1 is "A B",
                        // property2 "C", taxCode "D" and censusCode "E", and requestData is four
                        // lines down.
                        if (headerLines[lineIdx + 2].Contains(companyHeaderEndIdentifier) ||
                            headerLines[lineIdx + 2].Contains(personHeaderEndIdentifier))
                        {
                            // Candidate name
                            candidate = 
                                headerLines[lineIdx].Substring(
                                candidateIdentifier.Length).Trim();
                            // Property1 is an address (more words possible)
                            char[] wordSeparatingChars = { ' ' };
                            string[] words = headerLines[lineIdx + 1].Split(
                                wordSeparatingChars,
                                StringSplitOptions.RemoveEmptyEntries);

                            int wordCount = words.Length;
                            // With only three words, property1 stays empty, and the indexes
                            // below go out of range when there are fewer than three.
                            property1 = "";
                            for (int i = 0; i < wordCount - 3; i++)
                            {
                                property1 +=
                                    (i == 0 ? "" : " ") +
                                    words[i];
                            }

                            //Property2 = Date of birth (if person)
                            property2 = words[wordCount - 3];

                            // Codice tributario 
                            taxCode = words[wordCount - 2];

                            // Codice censuario
                            censusCode = words[wordCount - 1];

                            // Dati richiesta
                            requestData = headerLines[lineIdx + 4].Trim();
                        }

                        // An end marker three lines below selects a layout where property1 joins
                        // the next line with the one four lines down. The three values are the
                        // first words two lines down, and requestData is six lines down. If both
                        // checks match, this one overwrites the first.
                        if (headerLines[lineIdx + 3].Contains(companyHeaderEndIdentifier) ||
                            headerLines[lineIdx + 3].Contains(personHeaderEndIdentifier))
                        {
                            // Candidate name
                            candidate =
                                headerLines[lineIdx].Substring(
                                candidateIdentifier.Length).Trim();

                            // Property 1
                            property1 = 
                                headerLines[lineIdx + 1] + 
                                " " +
                                headerLines[lineIdx + 4];

                            // Property2 + Tax code + Census code
                            char[] wordSeparatingChars = { ' ' };
                            string[] words = headerLines[lineIdx + 2].Split(
                                wordSeparatingChars,
                                StringSplitOptions.RemoveEmptyEntries);

                            property2 = words[0];
                            taxCode = words[1];
                            censusCode = words[2];

                            // Dati richiesta
                            requestData = headerLines[lineIdx + 6].Trim();
                        }

                        // swap the properties if Person
                        if(headerType.Equals("Person"))
                        {
                            // For a person the two are swapped, so in the first layout property1
                            // ends up as "C" and property2 as "A B".
                            string oldProperty = property1;
                            property1 = property2;
                            property2 = oldProperty;
                        }

                        break;
                    }
                }
            }
            else // Block with information
            {
                // Get the date: February 2013
                monthYear = TextParser.getFirstLineOfText(monthBlock);
            }

            add(monthBlock);
        }

        /// <summary>
        /// Piece 0, the text before the first marker, is skipped; each later piece starts with the
        /// intermediary name.
        /// </summary>
        public void add(string monthBlock)
        {
            // Divide into intermediary blocks
            string[] intermediaryBlocks = monthBlock.Split(
                IntermediaryBlock.intermediaryBlockSeparatingChars,
                StringSplitOptions.RemoveEmptyEntries);

            // From 1 because 0 is header
            for (int intermediaryIdx = 1; intermediaryIdx < intermediaryBlocks.Length; intermediaryIdx++)
            {
                // Collect the next intermediary key
                string nextIntermediaryKey =
                    TextParser.getFirstLineOfText(intermediaryBlocks[intermediaryIdx]);

                // This is a linear search on the exact trimmed first line. IntermediaryBlock
                // stores its name from that same line, so a repeated intermediary is extended
                // rather than added twice.
                int intermediaryBlockIdx = 0;
                for (; intermediaryBlockIdx < intermediaryData.Count; intermediaryBlockIdx++)
                {
                    if(intermediaryData[intermediaryBlockIdx].intermediary.Equals(nextIntermediaryKey))
                        break;
                }

                if(intermediaryBlockIdx == intermediaryData.Count)
                {
                    intermediaryData.Add(new IntermediaryBlock(intermediaryBlocks[intermediaryIdx]));
                }
                else
                {
                    intermediaryData[intermediaryBlockIdx].add(intermediaryBlocks[intermediaryIdx]);
                }
            }
        }

        public void print(System.IO.StreamWriter sw)
        {
            if (isHeader)
            {
                // A header block with no lines never sets headerType, and one with no
                // "Intestatario:" line or a marker at neither offset never sets the fields.
                if (headerType == null || candidate == null)
                    headerType = "Invalid";

                // The type line comes first so a reader can tell whether header fields follow; an
                // "Invalid" header writes nothing more.
                sw.WriteLine(headerType.Replace(" ", "_"));
                if(headerType.Equals("Invalid"))
                    return;

                // Write header
                sw.WriteLine(candidate.Replace(" ", "_"));
                // Every field has its spaces turned into underscores, keeping each value a single
                // token on its own line.
                sw.WriteLine(property1.Replace(" ", "_"));
                sw.WriteLine(property2.Replace(" ", "_"));
                sw.WriteLine(taxCode.Replace(" ", "_"));
                sw.WriteLine(censusCode.Replace(" ", "_"));
                sw.WriteLine(requestData.Replace(" ", "_"));

                // Write intermediary info
                sw.WriteLine(intermediaryData.Count.ToString());
                for (int intermediaryIdx = 0;
                    intermediaryIdx < intermediaryData.Count;
                    intermediaryIdx++)
                {
                    intermediaryData[intermediaryIdx].print(sw);
                }
            }
            else
            {
                // Write month year
                sw.WriteLine(monthYear.Replace(" ", "_"));

                // Write intermediary info
                sw.WriteLine(intermediaryData.Count.ToString());

                // A month section writes its name, the intermediary count and each intermediary,
                // the same layout the header uses after its fields.
                for (int intermediaryIdx = 0; intermediaryIdx < intermediaryData.Count; intermediaryIdx++)
                {                    
                    intermediaryData[intermediaryIdx].print(sw);
                }
            }
        }
    }
}
