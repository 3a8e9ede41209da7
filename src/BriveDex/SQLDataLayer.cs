/*
 * Stores and reads amateur-radio contacts in a single SQLite table, dx_log, kept in a per-callsign
 * folder under the user's AppData. Each instance opens its own connection in the constructor, and
 * InitiateDatabase creates or extends the table that every other query relies on. New contacts
 * enter through DxlogNewContact, which normalises mode, band, position and timestamp, inserts the
 * row, reads the stored ID back and can forward the stored row as ADIF or N1MM-style XML. Imported
 * ADIF records go through addRecordIfNew, which rejects a contact already logged with the same
 * call and band within a minute. Writes set Program.refreshGeneralLogFlag so the shared log view
 * knows to reload. Frequencies are kept in kHz in the table: imports multiply MHz by 1000, and
 * exports divide by 1000.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using AmateurBandLib;
using StationMaster.Classes;
using StationMaster.Interfaces;

namespace BriveDex
{
    /// <summary>
    /// Data access for the dx_log table. The static fields fix a single database path for the
    /// process, and each instance holds its own open connection.
    /// </summary>
    class SQLDataLayer : ISQLData
    {
        /// <summary>
        /// Read once when the class is first used, so a change of active callsign during the run
        /// does not move the database. It must stay above LogFolder, because static fields are
        /// initialised in textual order and LogFolder reads it.
        /// </summary>
        static string _active_call = RegistrySettings.get_active_callsign();
        /// <summary>
        /// Database file name from the registry, with "dx_log.db" used when the setting is absent.
        /// </summary>
        internal static string log_file_name = (RegistrySettings.GetSetting(RegistrySettings.SettingName.log_file_name) ?? "dx_log.db").ToString();
        /// <summary>
        /// Folder is "Station Master\Databases\" when no callsign is active, otherwise the callsign
        /// with '/' replaced by '_' plus "_Databases". For example, "W1AW/P" gives "Station
        /// Master\W1AW_P_Databases\". The slash would otherwise be read as a path separator.
        /// </summary>
        internal static string LogFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master\\" + (string.IsNullOrEmpty(_active_call) ? "Databases" : _active_call.Replace("/", "_") + "_Databases") + "\\";
        static string SQLiteFile = LogFolder + log_file_name;
        /// <summary>
        /// DateTimeKind=Utc makes System.Data.SQLite mark DateTime values it reads as UTC, which
        /// matches the UtcNow values written by DxlogNewContact and Dxlog.
        /// </summary>
        static string SQLiteConnString = "DateTimeKind=Utc;Data Source=" + SQLiteFile + ";";
        /// <summary>
        /// Each SQLDataLayer gets its own connection. It is opened in the constructor and used by
        /// every command in the class.
        /// </summary>
        SQLiteConnection? _conn = new SQLiteConnection(SQLiteConnString, true);

        /// <summary>
        /// Same pattern as the literal used in ConvertLogToDict. Used to format timestamps in the
        /// XML export.
        /// </summary>
        public static readonly string SQLiteDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The folder name passed here follows the same rule as LogFolder, so the directory created
        /// matches the path in SQLiteFile. Creation has to come before Open, because SQLite creates
        /// a missing database file on open but not its parent folders.
        /// </summary>
        public SQLDataLayer()
        {
            if (!string.IsNullOrEmpty(_active_call))
            {
                CreateAppFolder(_active_call.Replace("/", "_") + "_Databases");
            }
            else
            {
                CreateAppFolder("Databases");
            }
            _conn.Open();
        }

        /// <summary>
        /// Create the required AppData Database folder structure
        /// </summary>
        private void CreateAppFolder(string folder)
        {
            // Folders are only checked when the database file itself is missing. Once the file
            // exists, this does nothing. The parent "Station Master" folder is created before the
            // per-callsign subfolder inside it.
            if (!System.IO.File.Exists(SQLiteFile))
            {
                if (!System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master"))
                {
                    System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master");
                }

                if (!System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master\\" + folder))
                {
                    System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master\\" + folder);
                }
            }
        }

        /// <summary>
        /// Loads the whole log through a new instance's Dxlog() and scans it in memory, stopping at
        /// the first match. An empty band means any band counts.
        /// </summary>
        public static bool StationWorked(string call, string band)
        {
            var tbl = new SQLDataLayer().Dxlog().Rows;
            foreach (DataRow _r in tbl)
            {
                // Only the stored call is upper-cased and trimmed. The call argument is compared
                // as given, so it must already be upper case and trimmed to match.
                if (_r["Call"].ToString().ToUpper().Trim() == call)
                {
                    // Stored bands are reduced to their number before comparing: "70CM" loses "CM"
                    // to become "70", and "20M" loses "M" to become "20". So band must be passed
                    // as a bare number like "20". "CM" is removed before "M" so that "70CM" does
                    // not end up as "70C".
                    if (string.IsNullOrEmpty(band) || _r["Band"].ToString().ToUpper().Replace("CM", "").Replace("M", "") == band)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes a frequency in kHz and returns a band name, or null when nothing matches.
        /// </summary>
        static string GetBandFromFreq(double _freq)
        {
            // kHz times 1000 gives whole Hz for the AmateurBand lookup. For example, 14074.5 kHz
            // gives 14074500 Hz. The ?. leaves _band null when no band is found.
            string _band = AmateurBand.FromHz((long)Math.Floor(_freq * 1000))?.Name;
            // These two ranges override whatever the lookup returned. 27185 kHz becomes "11m", and
            // 14074 kHz becomes "20m", regardless of the library's answer.
            if (_freq > 25000 && _freq < 28000)
                _band = "11m";
            if (_freq > 14000 && _freq < 14351)
                _band = "20m";
            return _band;
        }

        /// <summary>
        /// Flattens a Contact into column-style keys for consumers of a field map. cloud_id is
        /// written under both "APP_STATIONMASTER_ID" and "cloud_id", and mode under both "Mode" and
        /// "radio_mode". Every key must stay distinct, or the collection initializer throws on the
        /// duplicate Add.
        /// </summary>
        public static Dictionary<string, string> ConvertLogToDict(Contact log)
        {
            return new Dictionary<string, string>
            {
                { "TS", log.TS.ToString("yyyy-MM-dd HH:mm:ss") },
                { "Band", log.band },
                {"APP_STATIONMASTER_ID", log.cloud_id},
                {"cloud_id", log.cloud_id },
                { "Call", log.call },
                { "Comment", log.comment },
                { "Freq", log.freq },
                { "Mode", log.mode },
                { "SubMode", log.sub_mode },
                { "Name", log.name },
                { "RCV", log.rcv },
                { "SNT", log.snt },
                { "LAT", log.Lat },
                { "LON", log.Lon },
                { "ContestName", log.contest_id },
                { "SentNr", log.SentNr },
                { "Exchange1", log.contest_recieved },
                { "MiscText", log.MiscText },
                { "radio_mode", log.mode },
                { "Power", log.power },
                { "GridSquare", log.GridSquare },
                { "MygridSquare", log.myGridSquare },
                { "station_callsign",  log.station_callsign },
                {"dxcc", log.dxcc },
                {"country", log.country }
            };
        }



        /// <summary>
        /// Inserts one contact and returns the ID of the row it inserted. On a failure of the
        /// insert it returns null, with the error in the debug log. The log object is changed in place: its mode,
        /// band, Lat and Lon may be rewritten.
        /// </summary>
        public async Task<string> DxlogNewContact(Contact log, bool broadcast = true)
        {

            // Sideband modes are stored as SSB. For example, "USB" or "LSB-D" become "SSB". The
            // change is written back into the caller's Contact.
            if (log.mode.Contains("USB") || log.mode.Contains("LSB"))
            {
                log.mode = "SSB";
            }



            // A locator longer than two characters is converted to latitude and longitude and
            // overwrites Lat and Lon. If the conversion throws, the exception is discarded and the
            // existing Lat and Lon are kept.
            if (log.GridSquare != null && log.GridSquare.Length > 2)
            {
                try
                {
                    var ll = Classes.MaidenheadLocator.LocatorToLatLng(log.GridSquare);
                    log.Lat = ll.Lat.ToString();
                    log.Lon = ll.Long.ToString();
                }
                catch(Exception e)
                {

                }
            }

            try
            {
                // The insert is written as INSERT ... SELECT so the ID can be chosen in SQL. A
                // non-empty @ID is kept, for example an ID carried over from an import. An empty
                // one gets 16 random bytes as 32 lower-case hex characters.
                using (var SQLcommand = new SQLiteCommand("insert into dx_log (ID, TS, Band, Freq, Call, SNT, RCV, Name, Comment, Run1Run2, Power, Operator , Mode ,SubMode, Exchange1 , SentNr, ContestName, MiscText, GridSquare, Lat, Lon, cloud_id, dxcc, country ) select (case when @ID != '' then @ID else LOWER(HEX(RANDOMBLOB(16))) end), @TS, @Band, @Freq, @Call, @SNT, @RCV, @Name, @Comment, @Run1Run2, @Power, @Operator, @Mode, @SubMode, @Exchange1, @SentNr, @ContestName, @MiscText, @GridSquare, @Lat, @Lon, @cloud_id, @dxcc, @country ", _conn))
                {

                    if (log.DateIsSet)
                    {
                        SQLcommand.Parameters.AddWithValue("TS", log.TS);
                    }
                    else
                    {
                        // The current UTC time goes through text and back, which drops fractional
                        // seconds. Stored "now" timestamps are therefore whole seconds.
                        SQLcommand.Parameters.AddWithValue("TS", DateTime.Parse(DateTime.UtcNow.ToUniversalTime().ToString()));
                    }


                    // A missing band is derived from the kHz frequency. If GetBandFromFreq finds
                    // nothing, band stays null, the Trim below throws, and the catch makes the
                    // method return null.
                    if (log.band == null)
                    {
                        log.band = GetBandFromFreq(double.Parse(log.freq));
                    }
                    // Bands are stored with an "m" suffix. For example, "20" becomes "20m", while
                    // "20m" and "70CM" are left unchanged because the check is case-insensitive on
                    // the last character.
                    if (!log.band.Trim().ToUpper().EndsWith("M"))
                    {
                        log.band = log.band + "m";
                    }
                    // Passing "" instead of null lets the SQL CASE above generate a fresh random
                    // ID.
                    SQLcommand.Parameters.AddWithValue("ID", log.ID ?? "");
                    SQLcommand.Parameters.AddWithValue("Band", log.band);
                    SQLcommand.Parameters.AddWithValue("Freq", log.freq);
                    SQLcommand.Parameters.AddWithValue("Call", log.call);
                    SQLcommand.Parameters.AddWithValue("SNT", log.snt);
                    SQLcommand.Parameters.AddWithValue("RCV", log.rcv);
                    SQLcommand.Parameters.AddWithValue("Name", log.name);
                    SQLcommand.Parameters.AddWithValue("Comment", log.comment);
                    SQLcommand.Parameters.AddWithValue("Run1Run2", 0);
                    SQLcommand.Parameters.AddWithValue("Power", log.power);
                    SQLcommand.Parameters.AddWithValue("Operator", log.operatorName);
                    SQLcommand.Parameters.AddWithValue("Mode", log.mode);
                    SQLcommand.Parameters.AddWithValue("SubMode", log.sub_mode);
                    SQLcommand.Parameters.AddWithValue("Exchange1", log.contest_recieved ?? "");
                    SQLcommand.Parameters.AddWithValue("SentNr", log.SentNr);
                    // Contacts with no contest are recorded under the contest name "DX".
                    SQLcommand.Parameters.AddWithValue("ContestName", log.contest_id ?? "DX");
                    SQLcommand.Parameters.AddWithValue("MiscText", log.MiscText ?? "");
                    SQLcommand.Parameters.AddWithValue("GridSquare", log.GridSquare ?? "");
                    SQLcommand.Parameters.AddWithValue("Lat", log.Lat ?? "");
                    SQLcommand.Parameters.AddWithValue("Lon", log.Lon ?? "");
                    SQLcommand.Parameters.AddWithValue("cloud_id", log.cloud_id ?? "");
                    SQLcommand.Parameters.AddWithValue("dxcc", log.dxcc ?? "");
                    SQLcommand.Parameters.AddWithValue("country", log.country ?? "");

                    // The insert must finish before the follow-up select, which relies on
                    // last_insert_rowid() for this same connection.
                    await SQLcommand.ExecuteNonQueryAsync();

                    // The ID is re-read from the row just inserted.
                    using (var SQLcommand2 = new SQLiteCommand("select ID from dx_log where ROWID = last_insert_rowid()", _conn))
                    {
                        // Reads back the ID actually stored, whether it was supplied or generated.
                        // This value is what the method returns and what the forwarders look up.
                        string _output = (string)await SQLcommand2.ExecuteScalarAsync();
                        // Set once the row exists, before any forwarding, so a failure while
                        // forwarding still leaves the log view marked for refresh.
                        Program.refreshGeneralLogFlag = true;
                        if (broadcast)
                        {
                            // Each forwarder runs only when broadcast is true and its registry
                            // switch parses as true. A missing setting counts as "False". The ADIF
                            // text is rebuilt from the stored row, not from the in-memory Contact.
                            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.enable_adif_forwarder) ?? "False").ToString()))
                            {
                                ADIFBroadcaster.send(GetAdiItemFromLog(_output));
                            }
                        }
                        if (broadcast)
                        {
                            // The XML forwarder uses the same gating as the ADIF one, with its own
                            // registry switch. Its message is built through GetXmlItemFromLog from
                            // the stored row.
                            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.enable_xml_forwarder) ?? "False").ToString()))
                            {
                                StationMaster.Classes.XMLBroadcaster.send(GetXmlItemFromLog(_output));
                            }
                        }
                        return _output;
                    }
                }
            }
            catch (System.InvalidOperationException e) { SMDebug.Log("Error adding a contact: " + e.Message); }
            catch (Exception e) { SMDebug.Log("Error adding a contact: " + e.Message); }

            // Reached only when one of the catches above ran. Callers such as addRecordIfNew treat
            // null as "not stored".
            return null;
        }
        /// <summary>
        /// Sets the cloud ID of the row with this ID. No matching row is not an error. SQL failures
        /// are shown to the user in a message box rather than thrown.
        /// </summary>
        public void SetCloudId(string ID, string cloud_id)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set cloud_id = @cloud_id where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.Parameters.AddWithValue("cloud_id", cloud_id);
                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }

        /// <summary>
        /// Overwrites the stored Lat and Lon text for one contact. Errors are reported in a message
        /// box.
        /// </summary>
        public void SetLatLon(string ID, string lat, string lon)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set Lat = @Lat, Lon = @Lon where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("Lat", lat);
                    SQLcommand.Parameters.AddWithValue("Lon", lon);
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }



        /// <summary>
        /// Rewrites the editable columns of an existing contact by ID. Band, ContestName, Lat and
        /// Lon are not part of this update and keep their stored values.
        /// </summary>
        public void UpdateContact(string ID, Contact log)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set TS = @TS, dxcc=@dxcc, country=@country, GridSquare = @GridSquare, Call = @Call, Freq = @Freq,  Mode = @Mode, SubMode = @SubMode, SNT = @SNT, RCV = @RCV, Name = @Name, Comment = @Comment, Power = @Power   where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.Parameters.AddWithValue("TS", log.TS);
                    SQLcommand.Parameters.AddWithValue("Call", log.call);
                    SQLcommand.Parameters.AddWithValue("Freq", log.freq);
                    SQLcommand.Parameters.AddWithValue("Mode", log.mode);
                    SQLcommand.Parameters.AddWithValue("SubMode", log.sub_mode);
                    SQLcommand.Parameters.AddWithValue("SNT", log.snt);
                    SQLcommand.Parameters.AddWithValue("RCV", log.rcv);
                    SQLcommand.Parameters.AddWithValue("Name", log.name);
                    SQLcommand.Parameters.AddWithValue("Comment", log.comment);
                    SQLcommand.Parameters.AddWithValue("Power", log.power);
                    SQLcommand.Parameters.AddWithValue("GridSquare", log.GridSquare);
                    SQLcommand.Parameters.AddWithValue("dxcc", log.dxcc);
                    SQLcommand.Parameters.AddWithValue("country", log.country);

                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);

            }
            // Set after the try and catches, so the refresh flag is raised whether the update
            // succeeded or not.
            Program.refreshGeneralLogFlag = true;
        }

        /// <summary>
        /// Returns the number of rows in dx_log. count(*) comes back as a 64-bit integer, which the
        /// cast relies on.
        /// </summary>
        internal long LogCount()
        {
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    adapter.SelectCommand = new SQLiteCommand("select count(*) total from dx_log;", _conn);
                    adapter.Fill(dt);
                    return (long)dt.Rows[0][0];
                }
            }
        }

        /// <summary>
        /// Creates dx_log, the ID trigger and the unique ID index if they are missing, then tries
        /// to add columns that older databases may lack. Every error is swallowed, so callers get
        /// no signal of failure.
        /// </summary>
        public void InitiateDatabase()
        {
            try
            {
                // SQLite runs this batch statement by statement, and an ALTER that adds a column
                // which already exists raises an error that ends the batch. So the column
                // additions only run until the first one already present. On a table made by the
                // CREATE above, dxcc already exists, so the first ALTER stops the rest. The
                // trigger fills in an ID only when a row is inserted with ID NULL.
                using(var SQLcommand = new SQLiteCommand("CREATE TABLE IF NOT EXISTS dx_log( `ID` TEXT(16) NOT NULL DEFAULT '0000000000000000',  `TS` DATETIME NOT NULL,  `Call` VARCHAR(15) NOT NULL,  `Freq` DOUBLE NULL,  `QSXFreq` DOUBLE NULL DEFAULT 0,  `Mode` VARCHAR(6),  `SubMode` VARCHAR(6),  `ContestName` VARCHAR(10) DEFAULT 'NORMAL',  `SNT` VARCHAR(10),  `RCV` VARCHAR(15), `Lat` TEXT NULL, `Lon` TEXT NULL, `CountryPrefix` VARCHAR(8) DEFAULT '',  `StationPrefix` VARCHAR(15) DEFAULT '',  `QTH` VARCHAR(25) DEFAULT '',  `Name` VARCHAR(20) DEFAULT '',  `Comment` VARCHAR(60) DEFAULT '',  `NR` INTEGER DEFAULT 0,  `Sect` VARCHAR(8) DEFAULT '',  `Prec` VARCHAR(1) DEFAULT '',  `CK` TINYINT DEFAULT 0,  `ZN` TINYINT DEFAULT 0,  `SentNr` INTEGER DEFAULT 0,  `Points` INTEGER DEFAULT 0,  `IsMultiplier1` TINYINT DEFAULT 0,  `IsMultiplier2` INTEGER DEFAULT 0,  `Power` VARCHAR(8),  `Band` VARCHAR(8) DEFAULT '',  `WPXPrefix` VARCHAR(8),  `Exchange1` VARCHAR(20),  `RadioNR` TINYINT DEFAULT 1,  `ContestNR` INTEGER,  `isMultiplier3` INTEGER,  `MiscText` VARCHAR(20),  `IsRunQSO` TINYINT(1) DEFAULT 0,  `ContactType` VARCHAR(1),  `Run1Run2` TINYINT NOT NULL,  `GridSquare` VARCHAR(6),  `Operator` VARCHAR(20),  `Continent` VARCHAR(2),  `RoverLocation` VARCHAR(10),  `RadioInterfaced` INTEGER,  `NetworkedCompNr` INTEGER,  `NetBiosName` varchar(255),  `IsOriginal` Boolean , `CLAIMEDQSO` INTEGER DEFAULT 1 , `cloud_id` BIGINT NULL, `qrz_id` BIGINT NULL, `nolatlon` INTEGER DEFAULT 0, `EQSL_QSL_SENT` char(1) DEFAULT 'N',  `country` TEXT DEFAULT NULL,  `dxcc` INTEGER DEFAULT NULL ); CREATE TRIGGER IF NOT EXISTS AUTOGENERATE_ID  AFTER INSERT ON[dx_log] FOR EACH ROW WHEN(NEW.ID IS NULL) BEGIN    UPDATE[dx_log] SET ID = LOWER(HEX(RANDOMBLOB(16)))    WHERE[dx_log].ROWID = NEW.ROWID;  END; CREATE UNIQUE INDEX IF NOT EXISTS [ID_INDEX] ON [dx_log]([ID] COLLATE[BINARY] ASC);   /* fix pre ixisting databses that dont have below field */  ALTER TABLE dx_log ADD COLUMN `dxcc` INTEGER NULL; ALTER TABLE dx_log ADD COLUMN `country` TEXT NULL; ALTER TABLE dx_log ADD COLUMN `EQSL_QSL_SENT` CHAR(1) NULL; ALTER TABLE dx_log ADD COLUMN `SubMode` VARCHAR(6) NULL; ALTER TABLE dx_log ADD COLUMN `qrz_id` BIGINT NULL; ALTER TABLE dx_log ADD COLUMN `nolatlon` INTEGER DEFAULT 0; ALTER TABLE dx_log ADD COLUMN `Lat` TEXT NULL; ALTER TABLE dx_log ADD COLUMN `Lon` TEXT NULL; ALTER TABLE dx_log ADD COLUMN `cloud_id` BIGINT NULL;", _conn))
                {
                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (InvalidOperationException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }




        /// <summary>
        /// Returns the newest contact by TS as a DataRow, or null when the log is empty. TS is
        /// exposed under the name TimeStamp.
        /// </summary>
        public DataRow GetLatestContact()
        {
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    adapter.SelectCommand = new SQLiteCommand("select TS as TimeStamp, Band, cloud_id, Freq, Mode, SubMode, Power, Call, SNT, RCV, Name, Comment,  Exchange1 , SentNr, MiscText, ContestName, ID, Lat, Lon, GridSquare, nolatlon, country, dxcc from dx_log order by TS desc limit 1", _conn);
                    adapter.Fill(dt);
                    if (dt.Rows.Count == 0)
                    {
                        return null;
                    }
                    return dt.Rows[0];
                }
            }
        }

        /// <summary>
        /// Returns at most one row, the newest contact with exactly this call. The comparison uses
        /// SQLite's default case-sensitive matching, and the table is empty when nothing matches.
        /// </summary>
        public DataTable GetLatestContactWith(string call)
        {
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    adapter.SelectCommand = new SQLiteCommand("select TS as TimeStamp, Band, cloud_id, Freq, Mode, SubMode, Power, Call, SNT, RCV, Name, Comment,  Exchange1 , SentNr, MiscText, ContestName, ID, Lat, Lon, GridSquare, nolatlon, country, dxcc from dx_log where Call = @call order by TS desc limit 1", _conn);
                    adapter.SelectCommand.Parameters.AddWithValue("call", call);
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Counts contacts with one call, grouped by band and a mode family.
        /// </summary>
        public DataTable GetContactStats(string call)
        {
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    // Modes map to DIGITAL, PHONE or CW. Any mode not listed, including a
                    // different letter case, falls into a group whose MODE is null. For example,
                    // three FT8 and two FT4 contacts on 20m give a single row: 5, 20m, DIGITAL.
                    adapter.SelectCommand = new SQLiteCommand("select count(*) QSOs, band, case when mode in ('DYNAMIC','FT8','MFSK','PSK','SSTV','FT4') then 'DIGITAL' when mode in ('SSB','USB','LSB','DIGITALVOICE','FM','AM') then 'PHONE' when mode in ('CW') then 'CW' else null end as `MODE` from dx_log where `call` = @call group by band, MODE", _conn);
                    adapter.SelectCommand.Parameters.AddWithValue("call", call);
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Returns the log newest first, with TS renamed to TimeStamp. limit caps the row count. A
        /// positive backHours keeps only contacts newer than that many hours before the current UTC
        /// time; zero or a negative value means no time filter.
        /// </summary>
        public DataTable Dxlog(int? limit = null, double backHours = 0d)
        {
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    if (backHours > 0d)
                    {
                        adapter.SelectCommand = new SQLiteCommand("select TS as TimeStamp, Call, Band, Freq, Mode, SubMode, SNT, RCV, Name, Comment,  country, dxcc, Power, Exchange1, SentNr, MiscText, ContestName, ID, Lat, Lon, GridSquare, nolatlon, qrz_id, cloud_id, EQSL_QSL_SENT from dx_log where TS > @from_date order by TS desc " + (limit.HasValue ? (" limit " + limit.ToString()) : ""), _conn);
                        // For example, backHours 24 keeps contacts with TS later than UtcNow minus
                        // 24 hours.
                        adapter.SelectCommand.Parameters.AddWithValue("@from_date",DateTime.UtcNow.AddHours(-backHours));
                    }
                    else
                    {
                        // limit is an int?, so only digits are appended to the SQL. Without a
                        // limit, the whole table is returned.
                        adapter.SelectCommand = new SQLiteCommand("select TS as TimeStamp, Call, Band, Freq, Mode, SubMode, SNT, RCV, Name, Comment, country, dxcc, Power, Exchange1, SentNr, MiscText, ContestName, ID, Lat, Lon, GridSquare, nolatlon, qrz_id, cloud_id, EQSL_QSL_SENT from dx_log order by TS desc " + (limit.HasValue ? (" limit " + limit.ToString()) : ""), _conn);
                    }
                    
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Calls the synchronous search directly, so the query runs on the caller's thread and the
        /// returned task is already complete.
        /// </summary>
        public async Task<DataTable> DxlogSearchAsync(string callsign, bool searching=false)
        {
            return DxlogSearch(callsign, searching);
        }

        /// <summary>
        /// Has two modes. With searching true, it returns one summary row per matching call: the
        /// call, the number of contacts as Worked, and the greatest Name. With searching false, it
        /// returns every contact with exactly this call, newest first.
        /// </summary>
        public DataTable DxlogSearch(string callsign, bool searching = false)
        {

            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    SQLiteCommand SQLcommand = new SQLiteCommand();
                    if (searching)
                    {
                        SQLcommand = new SQLiteCommand("select distinct Call, count(*) Worked, max(Name) Name from dx_log where call like @query group by Call order by count(*) desc ", _conn);
                        // '?' acts as a wildcard, and a pattern with no '?' becomes a prefix
                        // match. For example, "K1?B" becomes "K1%B", and "K1" becomes "K1%".
                        // SQLite's LIKE ignores ASCII case.
                        SQLcommand.Parameters.AddWithValue("query", callsign.Replace("?", "%") + (!callsign.Contains('?') ? "%" : ""));
                    }
                    else
                    {
                        // Exact match on Call, so the callsign must be written the same way it is
                        // stored.
                        SQLcommand = new SQLiteCommand("select TS as TimeStamp, Call, Band, Freq, Mode, SubMode, SNT, RCV, Name, Comment,  country, dxcc, Power, Exchange1, SentNr, MiscText, ContestName, ID, Lat, Lon, GridSquare, nolatlon, qrz_id, cloud_id, EQSL_QSL_SENT from dx_log where call = @query order by TS desc", _conn);
                        SQLcommand.Parameters.AddWithValue("query", callsign);
                    }

                    adapter.SelectCommand = SQLcommand;
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }
        /// <summary>
        /// Finds contacts with the record's call and band within one minute of its start time.
        /// Returns null when the time window cannot be built. It also fills in record.Band when the
        /// record has none.
        /// </summary>
        public DataTable? DxlogSearchForExistingRecord(Classes.StationMasterAdiContactRecord record)
        {
           
            if(record.Band == null)
            {
                // FreqMHz is parsed with the invariant culture and multiplied by 1000 to give the
                // kHz that GetBandFromFreq expects. For example, "14.074" becomes 14074 and then
                // "20m".
                record.Band = GetBandFromFreq(double.Parse(record.FreqMHz, CultureInfo.InvariantCulture)*1000);
            }
            using (var dt = new DataTable())
            {
                using (var adapter = new SQLiteDataAdapter("", _conn))
                {
                    SQLiteCommand SQLcommand = 
                        new SQLiteCommand("select TS as TimeStamp, Band, Freq, Mode, SubMode, Call, SNT, RCV, Name, Comment, Exchange1, SentNr, MiscText, ContestName, ID, nolatlon, country, dxcc from dx_log where " +
                        "call=@call and band=@band and TS between @startdate and @enddate ;", _conn);

                    SQLcommand.Parameters.AddWithValue("call", record.Call);
                    SQLcommand.Parameters.AddWithValue("band", record.Band);
                    try
                    {
                        // The window is inclusive on both ends. A QSO starting at 12:00:30 matches
                        // stored times from 11:59:30 to 12:01:30.
                        SQLcommand.Parameters.AddWithValue("startdate", record.QsoStart.AddMinutes(-1));
                        SQLcommand.Parameters.AddWithValue("enddate", record.QsoStart.AddMinutes(1));
                    }
                    catch (Exception _e)
                    {
                        // AddMinutes throws when the result would fall outside the DateTime range.
                        // Returning null here makes addRecordIfNew report the record as invalid.
                        return null;
                    }

                    adapter.SelectCommand = SQLcommand;
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// Deletes the contact with this ID and marks the log for refresh. Errors are swallowed,
        /// and the flag is only set when the delete ran without throwing.
        /// </summary>
        public void DeleteFromGeneralLog(string ID)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand("delete from dx_log where ID = @ID", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.ExecuteNonQuery();
                    Program.refreshGeneralLogFlag = true;
                }
            }
            catch (InvalidOperationException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Builds an ADIF record from a stored contact. Returns null when the ID is not found or
        /// the contact is on band 11 or 11m, which are excluded by the query.
        /// </summary>
        public string GetAdiItemFromLog(string ID)
        {
            using (var SQLcommand = new SQLiteCommand("select TS as TimeStamp, Band, Freq, Mode, SubMode, Power, Call, SNT, RCV, Name, Comment,  Exchange1 , SentNr, MiscText, ContestName, ID, cloud_id, GridSquare, Lat, Lon, nolatlon, country, dxcc from dx_log where ID=@ID and band not in('11','11m') ", _conn))
            {
                SQLcommand.Parameters.AddWithValue("ID", ID);
                using (var data = SQLcommand.ExecuteReader())
                {
                    if (data.Read())
                    {
                        // The stored time is parsed from its text form and marked UTC.
                        DateTime qsoStart = DateTime.SpecifyKind(DateTime.Parse(data["TimeStamp"].ToString()), DateTimeKind.Utc);

                        // The end time is the start time plus a fixed 5 seconds.
                        DateTime qsoEnd = qsoStart.AddSeconds(5);

                        var adiRec = new Classes.StationMasterAdiContactRecord
                        {
                            StationCallsign = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? ""),
                            QsoStart = qsoStart,
                            QsoEnd = qsoEnd,
                            RstSent = data["SNT"].ToString(),
                            RstReceived = data["RCV"].ToString(),
                            Band = data["Band"].ToString(),
                            Call = data["Call"].ToString(),
                            Mode = data["Mode"].ToString().Length>0 ? data["Mode"].ToString() : "SSB",
                            FreqMHz = (double.Parse(data["Freq"].ToString()) / 1000d).ToString(CultureInfo.InvariantCulture),
                            TxPower = data["Power"].ToString(),
                            GridSquare = data["GridSquare"].ToString(),
                            MyGridSquare = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_gridsquare) ?? ""),

                        };
                        // Adds the "m" suffix if the stored band lacks it. For example, "40"
                        // becomes "40m".
                        if(!adiRec.Band.ToUpper().EndsWith("M"))
                            adiRec.Band = adiRec.Band + "m";

                        // Extra ADIF fields. Comment is sent both as comment and as QSLMSG. SentNr
                        // feeds both STX and STX_STRING, and Exchange1 feeds both SRX and
                        // SRX_STRING. The row's ID goes out as APP_STATIONMASTER_ID, which
                        // addRecordIfNew reads back into cloud_id and qrz_id on import.
                        adiRec.Fields_extended.Add("SubMode", data["SubMode"].ToString());
                        adiRec.Fields_extended.Add("Lat", data["Lat"].ToString());
                        adiRec.Fields_extended.Add("Lon", data["Lon"].ToString());
                        adiRec.Fields_extended.Add("Name", data["Name"].ToString());
                        adiRec.Fields_extended.Add("comment", data["Comment"].ToString());
                        adiRec.Fields_extended.Add("QSLMSG", data["Comment"].ToString());
                        adiRec.Fields_extended.Add("CONTEST_ID", data["ContestName"].ToString());
                        adiRec.Fields_extended.Add("Contest", data["ContestName"].ToString());
                        adiRec.Fields_extended.Add("QSO_COMPLETE", "Y");
                        adiRec.Fields_extended.Add("cloud_id", data["cloud_id"].ToString());
                        adiRec.Fields_extended.Add("MiscText", data["MiscText"].ToString());
                        adiRec.Fields_extended.Add("Exchange", data["Exchange1"].ToString());
                        adiRec.Fields_extended.Add("STX", data["SentNr"].ToString());
                        adiRec.Fields_extended.Add("STX_STRING", data["SentNr"].ToString());
                        adiRec.Fields_extended.Add("SRX", data["Exchange1"].ToString());
                        adiRec.Fields_extended.Add("SRX_STRING", data["Exchange1"].ToString());
                        adiRec.Fields_extended.Add("APP_STATIONMASTER_ID", data["ID"].ToString());
                        adiRec.Fields_extended.Add("APP_N1MM_CLAIMEDQSO", "1");
                        adiRec.Fields_extended.Add("APP_STATIONMASTER_VERSION", "Station Master Desktop by ELSAVAN");

                        return adiRec.ToString();
                    }

                    // No row matched the ID and band filter.
                    return null;
                }
            }
        }
        /// <summary>
        /// Builds the N1MM contactinfo XML that UDPListenerN1MM reads: txfreq in tens of Hz, band
        /// in whole MHz. Returns null when the ID is not found.
        /// </summary>
        public string GetXmlItemFromLog(string ID)
        {
            Contact log = GetLogItem(ID);
            if (log == null)
            {
                return null;
            }
            // Freq is in kHz. For example, 14074.5 kHz gives band "14" (floor of 14.0745) and
            // txfreq "1407450".
            double kHz = double.Parse(log.freq);
            return new XElement("contactinfo",
                new XElement("app", "N1MM"),
                new XElement("timestamp", log.TS.ToString(SQLiteDateTimeFormat)),
                new XElement("mycall", log.station_callsign),
                new XElement("band", Math.Floor(kHz / 1000).ToString()),
                new XElement("txfreq", (kHz * 100).ToString()),
                new XElement("call", log.call),
                new XElement("mode", log.mode),
                new XElement("submode", log.sub_mode),
                new XElement("snt", log.snt),
                new XElement("rcv", log.rcv),
                new XElement("name", log.name),
                new XElement("comment", log.comment),
                new XElement("power", log.power),
                new XElement("gridsquare", log.GridSquare),
                new XElement("contestname", log.contest_id),
                new XElement("exchange1", log.MiscText),
                new XElement("rcvnr", log.contest_recieved),
                new XElement("ID", log.ID)).ToString();
        }
        /// <summary>
        /// Returns one column of one contact as text, or null when the ID is not found. field_name
        /// must be one of the selected names, with TimeStamp used in place of TS.
        /// </summary>
        public string GetLogItemField(string ID, string field_name)
        {
            using (var SQLcommand = new SQLiteCommand("select TS as TimeStamp, GridSquare, Band, Freq, Mode, SubMode, Power, Call, SNT, RCV, Name, Comment,  Exchange1 , SentNr, MiscText, ContestName, ID, cloud_id, qrz_id, Lat, Lon, nolatlon, country, dxcc from dx_log where ID=@ID", _conn))
            {
                SQLcommand.Parameters.AddWithValue("ID", ID);
                using (var data = SQLcommand.ExecuteReader())
                {

                    if (data.Read())
                    {
                        return data[field_name].ToString();
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads one contact by ID into a Contact object, or returns null when the ID is not found.
        /// The station's callsign, CQ zone and grid come from the registry, not from the row.
        /// </summary>
        internal Contact GetLogItem(string ID)
        {

            using (var SQLcommand = new SQLiteCommand("select TS as TimeStamp, Band, Freq, Mode, SubMode, Power, Call, SNT, RCV, Name, Comment, Exchange1, SentNr, MiscText, ContestName, ID, GridSquare, cloud_id, Lat, Lon, nolatlon, country, dxcc from dx_log where ID=@ID ; ", _conn))
            {
                SQLcommand.Parameters.AddWithValue("ID", ID);
                using (var data = SQLcommand.ExecuteReader())
                {
                    if (data.Read())
                    {

                        // An empty Mode is read back as "SSB", matching the default used by the
                        // ADIF export.
                        return new Contact
                        {
                            ID = ID,
                            station_callsign = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? ""),
                            TS = DateTime.Parse(data["TimeStamp"].ToString()),
                            snt = data["SNT"].ToString(),
                            rcv = data["RCV"].ToString(),
                            band = data["Band"].ToString(),
                            call = data["Call"].ToString(),
                            mode = data["Mode"].ToString().Length > 0 ? data["Mode"].ToString() : "SSB",
                            sub_mode = data["SubMode"].ToString().Length > 0 ? data["SubMode"].ToString() : "",
                            freq = data["Freq"].ToString(),
                            power = data["Power"].ToString(),
                            myCqZone = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_cqzone) ?? ""),
                            myGridSquare = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_gridsquare) ?? ""),
                            comment = data["Comment"].ToString(),
                            name = data["Name"].ToString(),
                            contest_id = data["ContestName"].ToString(),
                            MiscText = data["MiscText"].ToString(),
                            contest_recieved = data["Exchange1"].ToString(),
                            cloud_id = data["cloud_id"].ToString(),
                            Lat = data["Lat"].ToString(),
                            Lon = data["Lon"].ToString(),
                            GridSquare = data["GridSquare"].ToString(),
                            dxcc = data["dxcc"].ToString(),
                            country = data["country"].ToString()

                        };


                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Stores the nolatlon flag for one contact. Errors are shown in a message box.
        /// </summary>
        internal void SetNoLatLon(string ID, int nolatlon)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set nolatlon = @nolatlon  where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("nolatlon", nolatlon);
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }


        /// <summary>
        /// This method runs synchronously: it waits for DxlogNewContact, so
        /// "IMPORTED" is returned only once the contact is stored.
        /// </summary>
        internal string addRecordIfNew(Classes.StationMasterAdiContactRecord record, bool broadcast = true)
        {
            // The duplicate check runs first. It also fills record.Band from the frequency when
            // the record has none, so the contact built below has a band.
            var table = this.DxlogSearchForExistingRecord(record);
            
            if (table == null)
            {
                return "FAILED, invalid " + record.Call + " " + record.Mode;
            }

            // Any stored contact with the same call and band within a minute counts as a
            // duplicate, and nothing is inserted.
            if (table.Rows.Count > 0)
            {
                return $"DUPE {record.Call} {record.Mode} {record.Band}";
            }
            // Optional ADIF fields are looked up by these exact keys. Name is tried as both "name"
            // and "Name", and lowercase "name" wins when both are present.
            record.Fields.TryGetValue("comment", out string? comment);
            record.Fields.TryGetValue("name", out string? name);
            record.Fields.TryGetValue("Name", out string? nameCaps);
            record.Fields.TryGetValue("Contest", out string? Contest);
            record.Fields.TryGetValue("MiscText", out string? MiscText);
            record.Fields.TryGetValue("STX", out string? STX);
            record.Fields.TryGetValue("Exchange", out string? Exchange);
            record.Fields.TryGetValue("LAT", out string? LAT);
            record.Fields.TryGetValue("LON", out string? LON);
            record.Fields.TryGetValue("GridSquare", out string? GridSquare);
            record.Fields.TryGetValue("APP_STATIONMASTER_ID", out string? APP_STATIONMASTER_ID);
            record.Fields.TryGetValue("qrz", out string? qrz);
            record.Fields.TryGetValue("SubMode", out string? SubMode);
            record.Fields.TryGetValue("dxcc", out string? dxcc);
            record.Fields.TryGetValue("country", out string? country);




            // DateIsSet makes DxlogNewContact store the record's own start time. No ID is set, so
            // the insert generates a new one. Any APP_STATIONMASTER_ID from the source is kept as
            // both cloud_id and qrz_id.
            var log = new Contact
            {

                station_callsign = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? ""),
                TS = record.QsoStart,
                snt = record.RstSent,
                rcv = record.RstReceived,
                band = record.Band,
                call = record.Call,
                mode = record.Mode,
                sub_mode = SubMode ?? "",
                power = record.TxPower,
                myCqZone = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_cqzone) ?? ""),
                myGridSquare = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_gridsquare) ?? ""),
                comment = comment ?? "",
                name = name ?? nameCaps ?? "",
                contest_id = Contest ?? "",
                MiscText = MiscText ?? "",
                contest_recieved = Exchange ?? "",
                Lat = LAT ?? null,
                Lon = LON ?? null,
                GridSquare = GridSquare ?? record.GridSquare,
                SentNr = STX ?? null,
                DateIsSet = true,   //Don't reset the timestamp
                cloud_id = APP_STATIONMASTER_ID ?? null,
                qrz_id = APP_STATIONMASTER_ID ?? null,
                dxcc = dxcc ?? "",
                country = country ?? ""

            };

            // MHz text is converted to kHz with three decimals. For example, "14.074" becomes
            // "14074.000". The sub-mode is then fixed up before storing.
            if (double.TryParse(record.FreqMHz, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var freq))
            {
                log.freq = (freq * 1000d).ToString("F3", CultureInfo.InvariantCulture);
                log.FixSubMode();
                // Blocks on the insert task with .Result. A null ID from DxlogNewContact means the
                // insert failed.
                if (DxlogNewContact(log, broadcast).Result == null)
                {
                    return "FAILED, could not store " + log.call + " " + log.freq;
                }


                return "IMPORTED " + log.call + " " + log.freq;
            }
            return "FAILED, could not parse freq `" + record.FreqMHz + "`";
        }


        /// <summary>
        /// Overwrites the stored grid locator for one contact without recomputing Lat and Lon.
        /// Errors are shown in a message box.
        /// </summary>
        internal void SetGrid(string ID, string GridSquare)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set GridSquare = @GridSquare  where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("GridSquare", GridSquare);
                    SQLcommand.Parameters.AddWithValue("ID", ID);

                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }

        /// <summary>
        /// Marks one contact's eQSL as sent by setting EQSL_QSL_SENT to 'Y'. Errors are shown in a
        /// message box.
        /// </summary>
        internal void seteQslSent(string ID)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set EQSL_QSL_SENT = 'Y'  where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", ID);

                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }

        /// <summary>
        /// Stores the QRZ ID for one contact. Errors are shown in a message box.
        /// </summary>
        internal void setQrzId(string ID, string qrz_id)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set qrz_id=@qrz_id  where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", ID);
                    SQLcommand.Parameters.AddWithValue("qrz_id", qrz_id);

                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }

        /// <summary>
        /// Writes back fields that may have been filled in later (mode, sub-mode, name, position,
        /// grid and dxcc), matching the row by thisContact.ID. country is not updated here.
        /// </summary>
        internal void UpdateLogItem(Contact thisContact)
        {
            try
            {
                using (var SQLcommand = new SQLiteCommand(" update dx_log set Mode = @Mode, SubMode = @SubMode,  Name = @Name,  Lat = @Lat,  Lon = @Lon,  GridSquare = @GridSquare, dxcc = @dxcc   where ID = @ID; ", _conn))
                {
                    SQLcommand.Parameters.AddWithValue("ID", thisContact.ID);
                    SQLcommand.Parameters.AddWithValue("Mode", thisContact.mode);
                    SQLcommand.Parameters.AddWithValue("SubMode", thisContact.sub_mode);
                    SQLcommand.Parameters.AddWithValue("Name", thisContact.name);
                    SQLcommand.Parameters.AddWithValue("Lat", thisContact.Lat);
                    SQLcommand.Parameters.AddWithValue("Lon", thisContact.Lon);
                    SQLcommand.Parameters.AddWithValue("GridSquare", thisContact.GridSquare);
                    SQLcommand.Parameters.AddWithValue("dxcc", thisContact.dxcc);
                    SQLcommand.ExecuteNonQuery();
                }
            }
            catch (System.InvalidOperationException e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show("SQL Error: " + e.Message);
            }
        }
    }
}
