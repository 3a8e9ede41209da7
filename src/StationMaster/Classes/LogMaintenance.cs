/*
 * Goes through logged contacts and fills blank fields from a callsign lookup, saving each contact
 * that gains data. Both public entry points end in ProcessContacts; the hours entry first collects
 * IDs from the log. ProcessContacts walks the ID list, calls AddMissingData for each contact in
 * order, and updates an optional progress window. The isRunning flag turns away a second hours run
 * while one is in progress. Closing the progress window asks the loop to stop before the next
 * contact. Lookup results are cached by callsign for the life of the instance.
 */
using Classes;
using BriveDex;

using StationMaster.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace StationMaster.Classes
{
    internal class LogMaintenance
    {
        readonly SQLDataLayer? SQLDataAPI = new SQLDataLayer();
        ProgressForm? progressForm;
        readonly QrzAPI qrzAPI = new QrzAPI();
        bool stopMaintenance;
        /// <summary>
        /// Set in ProcessContacts and cleared when its loop ends.
        /// </summary>
        bool isRunning; // Flag to track if the routine is currently running

        /// <summary>
        /// Count of saved contacts; it is never reset, so it keeps adding up across runs on the
        /// same instance.
        /// </summary>
        public int affectedRows;
        public bool showProgressForm;

        /// <summary>
        /// Keyed by callsign; only non-null results are stored, so a failed lookup is tried again
        /// for every contact with that call.
        /// </summary>
        Dictionary<string, IOpSearch> qrzCache = new Dictionary<string, IOpSearch>();

        public LogMaintenance(bool showProgressForm = false) 
        {
            this.showProgressForm = showProgressForm;
        }
        public void ShowProgress()
        {
            if (showProgressForm)
            {
                // Creates a new window on each call, holding this instance so that closing the
                // window can call RequestStop.
                progressForm = new ProgressForm(this);
                progressForm.Show();
            }
        }

        public async Task RunOnceByIDListAsync(List<string> IDs)
        {
            if (isRunning)
            {
                return;
            }

            // isRunning is checked here but set only inside ProcessContacts.
            await ProcessContacts(IDs);

        }

        public async Task RunOnceByHoursAsync(double backHours = 1)
        {
            await PerformMaintenanceAsync(backHours);
        }

        private async Task PerformMaintenanceAsync(double backHours = 0)
        {
            if (isRunning)
            {
                return;
            }
            isRunning = true;

            List<string> IDs = new List<string>();
            // Dxlog gets a null first argument and the hours window; the ID column of every
            // returned row is collected as text.
            foreach (System.Data.DataRow row in SQLDataAPI.Dxlog(null, backHours).Rows)
            {
                IDs.Add(row["ID"].ToString());
            }
            await ProcessContacts(IDs);
        }

        private async Task ProcessContacts(List<string> IDs)
        {
            isRunning = true;
            stopMaintenance = false;
            int totalCount = IDs.Count;
            int processedCount = 0;
            // A window is created only if none is showing, and only when showProgressForm is true.
            if (progressForm == null || !progressForm.Visible)
            {
                ShowProgress();
            }
            if (progressForm != null)
                progressForm.progressBar.Maximum = totalCount;

            foreach (var ID in IDs)
            {
                // stopMaintenance is set when the window is closed and cleared when a run starts.
                if (stopMaintenance)
                {
                    break;
                }

                await AddMissingData(ID);

                processedCount++;
                if (progressForm != null)
                {
                    progressForm.progressBar.Value = processedCount;
                    // For example, 3 of 8 processed shows 37.5%; with an empty list the loop never
                    // runs, so there is no division by zero.
                    progressForm.progressLabel.Text = $"Progress: {MathNet.Numerics.Precision.Round(processedCount * 100d / totalCount, 2)}% - {affectedRows} contacts updated";
                }

            }
            // Set even when the loop was stopped early, so the general log refreshes after any
            // run.
            Program.refreshGeneralLogFlag = true;
            // Closing the window raises its FormClosed event, which calls RequestStop; the next
            // run clears that flag when it starts.
            progressForm?.Close();
            isRunning = false;

        }

        public void RequestStop()
        {
            stopMaintenance = true;
        }

        private async Task AddMissingData(string ID)
        {
            bool dataChanged = false;
            var thisContact = SQLDataAPI.GetLogItem(ID);
            if (thisContact == null)
            {
                return;
            }


            // Mode renames happen before the completeness check but do not set dataChanged, so
            // they are saved only if a field below is also filled.
            FixDeprecatedModes(thisContact);

            // A complete contact skips the lookup entirely.
            if (thisContact.IsComplete())
            {
                return;
            }

            IOpSearch? opSearch;

            if (qrzCache.ContainsKey(thisContact.call))
            {
                opSearch = qrzCache[thisContact.call];
            }
            else
            {
                opSearch = await qrzAPI.Search(thisContact.call);
                if (opSearch != null)
                {
                    qrzCache[thisContact.call] = opSearch;
                }
            }

            if (opSearch == null)
            {
                return;
            }

            // Each field is copied only when the contact's value is empty and the lookup's is not;
            // existing values are never overwritten.
            if (string.IsNullOrEmpty(thisContact.name) && !string.IsNullOrEmpty(opSearch.fname))
            {
                thisContact.name = opSearch.fname;
                dataChanged = true;
            }
            if (string.IsNullOrEmpty(thisContact.dxcc) && !string.IsNullOrEmpty(opSearch.dxcc))
            {
                thisContact.dxcc = opSearch.dxcc;
                dataChanged = true;
            }

            if (string.IsNullOrEmpty(thisContact.GridSquare) && !string.IsNullOrEmpty(opSearch.grid))
            {
                thisContact.GridSquare = opSearch.grid;
                dataChanged = true;
            }


            if (string.IsNullOrEmpty(thisContact.country) && !string.IsNullOrEmpty(opSearch.country))
            {
                thisContact.country = opSearch.country;
                dataChanged = true;
            }
            // Coordinates are taken as a pair: both lookup values must be present, and both are
            // written when either contact value is empty.
            if (opSearch.lat != null && opSearch.lon != null)
            {
                if (string.IsNullOrEmpty(thisContact.Lat) || string.IsNullOrEmpty(thisContact.Lon))
                {

                    thisContact.Lat = opSearch.lat;
                    thisContact.Lon = opSearch.lon;
                    dataChanged = true;

                }
            }

            // When coordinates are still missing, the grid square supplies a position; a grid that
            // the converter rejects is ignored.
            if (!string.IsNullOrEmpty(thisContact.GridSquare))
            {
                if (string.IsNullOrEmpty(thisContact.Lat) || string.IsNullOrEmpty(thisContact.Lon))
                {
                    try
                    {
                        LatLng latLng = MaidenheadLocator.LocatorToLatLng(thisContact.GridSquare);
                        thisContact.Lat = latLng.Lat.ToString();
                        thisContact.Lon = latLng.Long.ToString();
                        dataChanged = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (thisContact.mode == "SSB" || thisContact.mode == "LSB" || thisContact.mode == "USB")
            {
                if (double.TryParse(thisContact.freq, out double freq_double))
                {
                    // For example, freq "7074" gives SSB/LSB and "14074" gives SSB/USB; an
                    // unparsable freq leaves the mode alone, and this change does not set
                    // dataChanged either.
                    if (freq_double < 10000.0)
                    {
                        thisContact.mode = "SSB";
                        thisContact.sub_mode = "LSB";
                    }
                    else
                    {
                        thisContact.mode = "SSB";
                        thisContact.sub_mode = "USB";
                    }
                }
            }


            // Each changed contact is counted once and written once.
            if (dataChanged)
            {
                affectedRows++;
                SQLDataAPI.UpdateLogItem(thisContact);
            }

        }


        private static void FixDeprecatedModes(Contact? thisContact)
        {
            if (thisContact == null)
            {
                return;
            }

            // MFSK with an FT4 or FT8 sub-mode becomes that mode with no sub-mode; all other modes
            // are left as they are.
            if (thisContact.mode == "MFSK" && thisContact.sub_mode == "FT4")
            {
                thisContact.mode = "FT4";
                thisContact.sub_mode = null;
            }
            if (thisContact.mode == "MFSK" && thisContact.sub_mode == "FT8")
            {
                thisContact.mode = "FT8";
                thisContact.sub_mode = null;
            }
        }
    }
}
