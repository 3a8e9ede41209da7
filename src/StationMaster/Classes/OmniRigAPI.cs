/*
 * Controls rig 1 or rig 2 of the OmniRig COM engine through ISMRig. Frequency, mode and PTT are
 * read and written directly on the chosen rig object on each call. Meter and power values arrive
 * asynchronously: timers send raw custom commands, and the engine's CustomReply event parses the
 * answers into fields that the getters return. Which timer runs depends on the rig type name and
 * on two meter settings read once in the constructor. Several calls also check the dual_fvo_lock
 * and monitor_ptt settings each time they run.
 */
using StationMaster.Interfaces;
using OmniRig; // COM object generated from OmniRig


using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using static BriveDex.RegistrySettings;

namespace StationMaster.Classes
{
    public class OmniRigAPI : ISMRig
    {
        /// <summary>
        /// Written only by OmniRigEngine_CustomReply; these fields stay zero until a matching reply
        /// arrives.
        /// </summary>
        private int SMeterAReading;
        private int SMeterBReading;
        private int PowerSetting;
        /// <summary>
        /// The COM engine; every call uses Rig1 when rig_number is 1 and Rig2 for any other value.
        /// </summary>
        OmniRigX? OmniRigEngine;

        const int PM_PITCH = 0x10;
        const int PM_TX = 0x400000;
        const int PM_CW_U = 0x800000;
        const int PM_CW_L = 0x1000000;
        const int PM_SSB_U = 0x2000000;
        const int PM_SSB_L = 0x4000000;
        const int PM_DIG_U = 0x8000000;
        const int PM_DIG_L = 0x10000000;
        const int PM_AM = 0x20000000;
        const int PM_FM = 0x40000000;
        //STATUS
        const int ST_NOTCONFIGURED = 0x0;
        const int ST_DISABLED = 0x1;
        const int ST_PORTBUSY = 0x2;
        const int ST_NOTRESPONDING = 0x3;
        const int ST_ONLINE = 0x4;


        private int rig_number;
        /// <summary>
        /// Both timers are created for every instance, but at most one is started, and only in the
        /// constructor.
        /// </summary>
        System.Windows.Forms.Timer YaesuPolling;
        System.Windows.Forms.Timer IcomPolling;

        /// <summary>
        /// Meters are polled only when a digital meter is ticked in Settings: IC- rigs with CI-V
        /// reads, FT- rigs with Yaesu text reads.
        /// </summary>
        public OmniRigAPI(int rigNumber)
        {
            rig_number = rigNumber;
            OmniRigEngine = new OmniRigX();
            OmniRigEngine.CustomReply += OmniRigEngine_CustomReply;
            OmniRigEngine.ParamsChange += OmniRigEngine_ParamsChange;
            YaesuPolling = new System.Windows.Forms.Timer() { Interval = 1000 };
            YaesuPolling.Tick += Yaesu_Tick;
            IcomPolling = new System.Windows.Forms.Timer() { Interval = 1000 };
            IcomPolling.Tick += Icom_Tick;
            // A missing setting counts as "False"; with neither meter setting on, no polling timer
            // starts.
            if (!bool.Parse((GetSetting(SettingName.digital_s_meter) ?? "False").ToString()) && !bool.Parse((GetSetting(SettingName.digital_power_meter) ?? "False").ToString()))
                return;
            // Rig type names starting with IC start the Icom timer and names starting with FT
            // start the Yaesu timer; any other rig gets no meter polling.
            if (GetName().ToUpper().StartsWith("IC"))
                IcomPolling.Start();
            else if (GetName().ToUpper().StartsWith("FT"))
                YaesuPolling.Start();
        }

        public void Stop()
        {
            // Stop disposes the timers and Start does nothing, so polling cannot be resumed on
            // this instance.
            YaesuPolling.Stop();
            YaesuPolling.Dispose();
            IcomPolling.Stop();
            IcomPolling.Dispose();
        }

        public void Start()
        {
        }
        /// <summary>
        /// The finalizer repeats the timer shutdown done in Stop.
        /// </summary>
        ~OmniRigAPI()
        {
            YaesuPolling.Stop();
            YaesuPolling.Dispose();


            IcomPolling.Stop();
            IcomPolling.Dispose();
        }
        /// <summary>
        /// Two hex digits make one byte, e.g. "0A1B" gives {0x0A, 0x1B}; the string is expected to
        /// have an even length, and null stays null so a missing reply terminator passes through.
        /// </summary>
        public static byte[] ToByteArray(string HexString)
        {
            if (HexString == null)
                return null;
            int NumberChars = HexString.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(HexString.Substring(i, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Parameter-change notices are received but ignored; frequency and mode are read on demand
        /// instead.
        /// </summary>
        private void OmniRigEngine_ParamsChange(int RigNumber, int Params)
        {
        }

        /// <summary>
        /// Each tick sends power and main S-meter reads, each reply read up to its ';'. Only models
        /// whose name contains FTDX101 are also asked for the second receiver's meter.
        /// </summary>
        private void Yaesu_Tick(object? sender, EventArgs e)
        {
            try
            {
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand("PC;", 0, ";"); //Power Read
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand("SM0;", 0, ";");//Sub receiver
                if (this.GetName().ToUpper().Contains("FTDX101"))
                {
                    (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand("SM1;", 0, ";");
                }

            }
            catch (Exception ex)
            {
                // Any failure logs the error and stops this timer for good.
                YaesuPolling.Stop();
                SMDebug.Log(ex.ToString());
            }
        }

        private void Icom_Tick(object? sender, EventArgs e)
        {
            try
            {
                // Each command is sent as bytes with a fixed reply length of 16 and no terminator;
                // the answers come back through OmniRigEngine_CustomReply.
                SendCustomCommandICOM("FEFE94E01502FD", 16, null); //sub Read
                SendCustomCommandICOM("FEFE94E0140AFD", 16, null); //power Read
            }
            catch (Exception ex)
            {
                SMDebug.Log(ex.ToString());
                IcomPolling.Stop();
            }
        }

        private void OmniRigEngine_CustomReply(int RigNumber, object Command, object Reply)
        {
            // Every reply is first read as text and checked for the text prefixes; only if none
            // match is it compared in hex form below.
            string sCurrentCommandYaesu = System.Text.Encoding.Default.GetString((byte[])Reply);
            if (sCurrentCommandYaesu.StartsWith("SM0"))
            {
                // The number between the prefix and ';' goes into the field; if the rest is not
                // numeric, TryParse writes 0.
                int.TryParse(sCurrentCommandYaesu.Replace("SM0", "").TrimEnd(';'), out SMeterAReading);
                return;
            }
            else if (sCurrentCommandYaesu.StartsWith("SM1"))
            {
                int.TryParse(sCurrentCommandYaesu.Replace("SM1", "").TrimEnd(';'), out SMeterBReading);
                return;
            }
            else if (sCurrentCommandYaesu.StartsWith("PC"))
            {
                int.TryParse(sCurrentCommandYaesu.Replace("PC", "").TrimEnd(';'), out PowerSetting);
                return;
            }
            // Hex form with dashes, e.g. "0A-1B"; it is compared with the sent command after the
            // dashes are removed, so an echoed command identifies its reply.
            string sCurrentCommandIcom = BitConverter.ToString((byte[])Reply);
            if (sCurrentCommandIcom.Replace("-", "").StartsWith("FEFE94E01502FD"))
            {
                // The bytes at positions 13 and 14 are joined as hex text and parsed as a decimal
                // number, e.g. 01 and 28 give "0128" and so 128; hex digits A to F make the parse
                // fail and write 0.
                int.TryParse(sCurrentCommandIcom.Split("-")[13] + sCurrentCommandIcom.Split("-")[14], out SMeterAReading);
                return;
            }
            else if (sCurrentCommandIcom.Replace("-", "").StartsWith("FEFE94E0140AFD"))
            {
                decimal.TryParse(sCurrentCommandIcom.Split("-")[13] + sCurrentCommandIcom.Split("-")[14], out decimal icomRaw);
                // The raw value is multiplied by 100/255 and floored, e.g. 128 gives 50.19... and
                // so 50.
                PowerSetting = int.Parse(Math.Floor(icomRaw / 255 * 100).ToString());
                return;
            }
        }

        public void SetPTT(bool state)
        {

            // PTT is set through the engine's Tx property: PM_TX to transmit, PM_RX otherwise.
            if (state)
            {
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Tx = RigParamX.PM_TX;
            }
            else
            {
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Tx = RigParamX.PM_RX;
            }
        }

        public string GetName()
        {
            try
            {
                // Any engine failure is logged and reported as "Unknown", which matches neither
                // timer prefix.
                return (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).RigType;
            }
            catch (Exception ex)
            {
                SMDebug.Log(ex.ToString());
                return "Unknown";
            }

        }

        public string GetStatus()
        {
            // Status is only the first meter reading as text.
            return SMeterAReading.ToString();
        }

        public int GetSMeterA()
        {
            return SMeterAReading;
        }

        public bool RigAlive()
        {
            // Checks only that a process with that name is running, not that the rig answers.
            return Process.GetProcessesByName("OmniRig").Count() > 0;
        }

        public int GetSMeterB()
        {
            // A zero second meter falls back to the first.
            if (SMeterBReading != 0)
                return SMeterBReading;
            else
                return SMeterAReading;

        }
        public int GetPowerSetting()
        {
            return PowerSetting;
        }


        public int GetFreqHz()
        {
            int freq = 0;
            try
            {
                // Tries the transmit frequency first; a zero or a thrown error falls back to the
                // receive frequency, and if that also fails the error is logged and 0 is returned.
                freq = (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).GetTxFrequency();
                if (freq == 0)
                {
                    freq = (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).GetRxFrequency();
                }
            }
            catch (Exception)
            {
                try
                {
                    freq = (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).GetRxFrequency();
                }
                catch (Exception ex2)
                {
                    SMDebug.Log(ex2.ToString());
                    return 0;
                }

            }

            return freq;

        }

        public void SendCustomCommandICOM(string command, int length, string ReplyEnd)
        {
            (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand(ToByteArray(command), length, ToByteArray(ReplyEnd));
        }
        public void SetFreqKHz(double freq)
        {
            // Converts kHz to Hz, e.g. 14074 becomes 14074000; the casts below drop any fraction.
            freq *= 1000;

            // Read on each call; a missing setting counts as "False".
            if (bool.Parse((GetSetting(SettingName.dual_fvo_lock) ?? "False").ToString()))
            {


                // Above 10,000,000 Hz it sends "MD12;", otherwise "MD11;"; e.g. 14074 kHz picks
                // the first and 7074 kHz the second.
                if (freq > 10000000)
                {
                    (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand("MD12;", 0, null); //sub send Mode USB

                }
                else
                {
                    (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SendCustomCommand("MD11;", 0, null);
                }

                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SetSimplexMode((int)freq);
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).FreqB = (int)freq;
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).FreqB = (int)freq;
            }
            else
            {
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).SetSimplexMode((int)freq);
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).FreqA = (int)freq;
            }
        }

        public string GetMode()
        {
            RigParamX RigMode;
            string strRigMode;
            // The name of the enum value selects the text.
            RigMode = (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Mode;


            switch (RigMode.ToString())
            {
                case "PM_CW_L":
                    strRigMode = "CW";
                    break;
                case "PM_CW_U":
                    strRigMode = "CW";
                    break;
                case "PM_SSB_L":
                    strRigMode = "LSB";
                    break;
                case "PM_SSB_U":
                    strRigMode = "USB";
                    break;
                case "PM_DIG_U":
                    strRigMode = "USB-D";
                    break;
                case "PM_DIG_L":
                    strRigMode = "LSB-D";
                    break;
                case "PM_AM":
                    strRigMode = "AM";
                    break;
                case "PM_FM":
                    strRigMode = "FM";
                    break;
                // Any mode without a case is reported as "SSB".
                default:
                    strRigMode = "SSB";
                    break;
            }
            return strRigMode;
        }

        public void SetMode(string mode)
        {
            RigParamX RigMode;
            switch (mode)
            {
                case "LSB":
                    RigMode = RigParamX.PM_SSB_L;
                    break;
                case "USB":
                    RigMode = RigParamX.PM_SSB_U;
                    break;
                case "AM":
                    RigMode = RigParamX.PM_AM;
                    break;
                case "FM":
                    RigMode = RigParamX.PM_FM;
                    break;
                case "CW":
                    // CW is always sent as the upper-sideband CW value.
                    RigMode = RigParamX.PM_CW_U;
                    break;
                case "LSB-D":
                    RigMode = RigParamX.PM_DIG_L;
                    break;
                case "USB-D":
                    RigMode = RigParamX.PM_DIG_U;
                    break;
                // Any other text, including the "SSB" that GetMode returns by default, is sent as
                // lower sideband.
                default:
                    RigMode = RigParamX.PM_SSB_L;
                    break;
            }

            (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Mode = RigMode;
            if (bool.Parse((GetSetting(SettingName.dual_fvo_lock) ?? "False").ToString()))
            {
                (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Mode = RigMode;
            }
        }
        public bool GetPTTDown()
        {
            // Returns false without touching the rig unless monitor_ptt is on.
            if (!bool.Parse((GetSetting(SettingName.monitor_ptt) ?? "False").ToString()))
            {
                return false;
            }

            try
            {
                var ptt = (rig_number == 1 ? this.OmniRigEngine.Rig1 : this.OmniRigEngine.Rig2).Tx;
                // The name of the Tx value decides: a name containing "TX" means pressed.
                return ptt.ToString().Contains("TX");
            }
            catch (Exception ex)
            {
                SMDebug.Log(ex.ToString());
                return false;
            }
        }
    }
}
