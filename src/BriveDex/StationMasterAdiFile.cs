/*
 * Reads ADIF log text into records. StationMasterAdiFile.TryParse splits the text at the
 * end-of-header tag, cuts the body into one chunk per contact, pads four-digit time_on values to
 * six digits and passes each chunk to StationMasterAdiContactRecord.TryParse, keeping the records
 * that parse in records2 and logging the rest. StationMasterAdifRecord holds a record's fields in
 * a dictionary keyed by upper-case name, filled by a character-by-character state machine over
 * "<NAME:LEN>value" tags, and ToString writes the fields back in that tag form.
 */
using M0LTE.AdifLib;
using Classes;
using StationMaster.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveDex
{
    public class StationMasterAdiFile : AdifFile
    {
        /// <summary>
        /// Filled only by TryParse, in the order the records appear; a chunk that fails to parse
        /// leaves no entry.
        /// </summary>
        public IList<StationMasterAdiContactRecord> records2;

        /// <summary>
        /// Attempts to parse the supplied ADIF.
        /// </summary>
        public static bool TryParse(string adif, out StationMasterAdiFile adifFile)
        {
            // Empty or blank input throws instead of returning false, so callers must check it
            // first.
            if (string.IsNullOrWhiteSpace(adif))
            {
                throw new ArgumentException("adif is null or empty");
            }

            // Only the all-upper and all-lower spellings of the end-of-header tag are matched.
            // Text with no header, or with a second end-of-header tag, does not give exactly two
            // pieces and so returns false below.
            var morsels = adif.Replace("<EOH>", "<eoh>").Split(new[] { "<eoh>" }, StringSplitOptions.RemoveEmptyEntries);

            if (morsels.Length == 2)
            {
                adifFile = new StationMasterAdiFile();

                adifFile.records2 = new List<StationMasterAdiContactRecord>();

                // Line breaks are removed first, then each upper-case end-of-record tag becomes
                // the lower-case tag plus a line break, so every chunk after such a tag starts
                // with a break; the piece after the last tag is blank when nothing follows it.
                var contactAdifRecs = morsels[1].Replace(Environment.NewLine, "").Replace("<EOR>", "<eor>" + Environment.NewLine).Split("<eor>", StringSplitOptions.None);

                foreach (var contactAdifRec in contactAdifRecs)
                {
                    string adif2 = contactAdifRec;

                    if (adif2.Contains("time_on:4"))
                    {
                        adif2 = adif2.Replace("time_on:4", "time_on:6");

                        // The insert lands after the four digits: "time_on:6" is nine characters,
                        // the '>' is at offset 9 and the digits at 10 to 13, so "<time_on:4>1234"
                        // becomes "<time_on:6>123400". Only lower-case time_on is matched, and
                        // only its first occurrence gets the seconds.
                        adif2 = adif2.Insert(adif2.IndexOf("time_on:6") + 14, "00");
                    }

                    // Blank chunks, such as the one after the last end-of-record tag, are skipped
                    // here.
                    if (!string.IsNullOrWhiteSpace(contactAdifRec))
                    {
                        StationMasterAdiContactRecord rec;
                        string error;
                        // A chunk that fails is logged and left out; the remaining chunks are
                        // still parsed.
                        bool success = StationMasterAdiContactRecord.TryParse(adif2, out rec, out error);
                        if (success)
                            adifFile.records2.Add(rec);
                        else
                            SMDebug.Log($"Error parsing ADIF record in StationMasterAdiFile.TryParse(): {error}");
                    }
                }
                

                // True is returned even when no record parsed.
                return true;
            }
            else
            {
                adifFile = null;
                return false;
            }
        }
    }

    public class StationMasterAdifRecord
    {
        /// <summary>
        /// TryParse stores upper-case keys and keeps the first value of a repeated field, while
        /// SetField stores the name as given and overwrites.
        /// </summary>
        public Dictionary<string, string> Fields { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Not filled in the shown code; ToString writes it after Fields.
        /// </summary>
        public Dictionary<string, string> Fields_extended { get; private set; } = new Dictionary<string, string>();

        internal StationMasterAdifRecord() {}

        protected void SetField(string fieldName, string value)
        {
            Fields[fieldName] = value;
        }

        /// <summary>
        /// The record is created before parsing, so on failure the out value is a partly filled
        /// record, not null. A field cut off by the end of the string is dropped without an error.
        /// </summary>
        internal static bool TryParse(string record, out StationMasterAdifRecord adifRecord, out string error)
        {
            adifRecord = new StationMasterAdifRecord();

            var state = ParseState.LookingForStartOfRecord;

            var fieldName = new List<char>();
            var fieldLen = new List<char>();
            var fieldValue = new List<char>();

            try
            {
                for (int i = 0; i < record.Length; i++)
                {
                    switch (state)
                    {
                        case ParseState.LookingForStartOfRecord:
                            {
                                // Text between tags, such as spaces, is skipped.
                                if (record[i] != '<') continue;

                                state = ParseState.FieldName;

                                break;
                            }
                        case ParseState.FieldName:
                            {
                                if (record[i] == ':')
                                {
                                    state = ParseState.FieldLen;
                                    continue;
                                }

                                fieldName.Add(record[i]);

                                break;
                            }
                        case ParseState.FieldLen:
                            {
                                // A data type after the length stays in the length text and is
                                // stripped when the value is read.
                                if (record[i] == '>')
                                {
                                    state = ParseState.Data;
                                    continue;
                                }

                                fieldLen.Add(record[i]);

                                break;
                            }
                        case ParseState.Data:
                            {
                                // A length that is not a number throws here, and the catch turns
                                // it into a failed parse with the exception text as the error. A
                                // data type after the length, as in "<QSO_DATE:8:D>", is skipped.
                                var targetLength = int.Parse(new string(fieldLen.ToArray()).Split(':')[0]);
                                // The character is added before the check, so the value is stored
                                // as soon as it is full, even at the very end of the record. An
                                // empty value takes no character: this one is read again as what follows.
                                if (fieldValue.Count < targetLength)
                                {
                                    fieldValue.Add(record[i]);
                                }
                                else
                                {
                                    i--;
                                }
                                // Lengths count UTF-16 characters, not bytes.
                                if (fieldValue.Count == targetLength)
                                {
                                    string fname = new string(fieldName.ToArray());
                                    string fvalue = new string(fieldValue.ToArray());

                                    if (!adifRecord.Fields.ContainsKey(fname.ToUpper()))
                                    {
                                        adifRecord.Fields.Add(fname.ToUpper(), fvalue);
                                    }

                                    fieldName.Clear();
                                    fieldLen.Clear();
                                    fieldValue.Clear();

                                    state = ParseState.LookingForStartOfRecord;
                                }

                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error carries the full exception text, stack trace included.
                error = ex.ToString();
                return false;
            }

            error = null;

            return true;
        }

        public string Name { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Each length is recomputed from its value. With one field BAND set to "20m" and no
        /// extended fields this gives "&lt;BAND:3&gt;20m  &lt;eor&gt;", the doubled space coming
        /// from the empty second join.
        /// </summary>
        public override string ToString()
        {
            return
                string.Join(" ", Fields.Select(f => $"<{f.Key}:{f.Value.Length}>{f.Value}")) +
                " " +
                string.Join(" ", Fields_extended.Select(f => $"<{f.Key}:{f.Value.Length}>{f.Value}")) +
                " <eor>";
        }
    }
}
