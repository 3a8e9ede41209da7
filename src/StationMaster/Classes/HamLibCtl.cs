/*
 * Drives a radio by running a command-line rig control tool once per operation, and implements
 * ISMRig on the results. Setters only append tool arguments to commandQueue. A one-second Windows
 * Forms timer starts a worker thread on each tick, which runs the oldest queued command or, if
 * none is waiting, reads frequency and then mode. Reads update last_freq and last_mode, which the
 * getters return. Setters also write those fields at once, so a repeated value is not queued
 * again. Meters, power, PTT state and status are fixed values in this class.
 */
using StationMaster.Interfaces;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StationMaster.Classes
{
    internal class HamLibCtl : ISMRig
    {
        /// <summary>
        /// Path to the executable; baseArgs goes before every command and ends in a space, so the
        /// command text is joined as separate arguments.
        /// </summary>
        private readonly string hamlibPath;
        private readonly string baseArgs;
        /// <summary>
        /// Written by the UI thread in SetFreqKHz and by the worker thread in ReadFreq.
        /// </summary>
        private int last_freq;
        private string last_mode = "";
        /// <summary>
        /// Set while a tool process runs; ticks check it so they do not start another one.
        /// </summary>
        private bool command_running = false;

        private string rig_name = "HAMLIB";
        private System.Windows.Forms.Timer rigpoller = new System.Windows.Forms.Timer();
        /// <summary>
        /// First-in, first-out list of tool arguments shared by the UI thread and the tick threads;
        /// every access locks the list itself.
        /// </summary>
        private List<string> commandQueue = new List<string>();
        private readonly object tickLock = new object();

        public HamLibCtl(string hamlibPath = @"C:\Program Files\hamlib-w64-4.5.5\bin\rigctl.exe", string baseArgs = "-m 1040 -r COM14 -s 38400 ")
        {
            this.hamlibPath = hamlibPath;
            this.baseArgs = baseArgs;

            // Polling does not begin until Start is called.
            rigpoller.Interval = 1000;
            rigpoller.Tick += Rigpoller_Tick;
        }

        private void Rigpoller_Tick(object? sender, EventArgs e)
        {
            // this is your polling loop method thats called at regular intervals
           
            (new System.Threading.Thread(() =>
            {
                // One tick's thread at a time: a tick that finds the last one still running skips.
                if (!System.Threading.Monitor.TryEnter(tickLock))
                {
                    return;
                }
                try
                {
                    // A queued command takes the whole tick, so the reads are skipped on that tick
                    // and one queued command runs per second. The queue is shared with the UI
                    // thread, so it is only touched under its lock.
                    string command = null;
                    lock (commandQueue)
                    {
                        if (commandQueue.Count > 0 && !command_running)
                        {
                            command = commandQueue[0];
                            commandQueue.RemoveAt(0);
                        }
                    }
                    if (command != null)
                    {
                        ExecuteHamlibCommand(command);
                        return;
                    }
                    else if (command_running)
                    {
                        return;
                    }

                    ReadFreq();
                    // Ticks' threads take turns (tickLock), so no other rigctl process runs while the
                    // frequency is read; a command still marked as running skips the mode read.
                    if (command_running)
                    {
                        return;
                    }
                    ReadMode();
                }
                catch (Exception)
                {
                }
                finally
                {
                    System.Threading.Monitor.Exit(tickLock);
                }
            })).Start();
        }

        public void SetPTT(bool state)
        {
            if (state)
            {
                // PTT goes through the queue like other commands, so it takes effect on a later
                // tick, not at once.
                lock (commandQueue) commandQueue.Add("T 1");
            }
            else
            {
                lock (commandQueue) commandQueue.Add("T 0");
            }
        }
        public int GetFreqHz()
        {
            return last_freq;
        }
        public string GetMode()
        {
            return last_mode;
        }
        public string GetName()
        {
            return rig_name;
           
        }
        public int GetPowerSetting()
        {
            // This class reports no power, PTT state, meter readings or status from the radio.
            return 0;
        }

        public bool GetPTTDown()
        {
            return false;
        }

        public int GetSMeterA()
        {
            return 0;
        }

        public int GetSMeterB()
        {
            return 0;
        }

        public string GetStatus()
        {
            return "n/a";
        }

        public bool RigAlive() 
        { 
            // Always true, so callers never see this rig as down.
            return true;
        }

        public void SetFreqKHz(double freq)
        {
            if (last_freq == freq)
                return;

            // Converts kHz to Hz before the cast drops any fraction, e.g. 14074.5 becomes 14074500
            // and the command "F 14074500".
            freq = freq * 1000;
            // Stored before the command runs, so GetFreqHz shows the request at once; the next
            // read overwrites it with what the radio reports.
            last_freq = (int)freq;

            var command = $"F {last_freq}";
            lock (commandQueue) commandQueue.Add(command);
        }

        public void SetMode(string mode)
        {
            if (last_mode == mode)
                return;

            // A null mode, or any character other than letters, digits and '-', ends the call
            // without queuing anything, so only such characters reach the argument string.
            if (mode == null || !mode.All(c => char.IsLetterOrDigit(c) || c == '-'))
                return;

            // Like the frequency, the mode is recorded before the radio confirms it; ReadMode
            // later replaces it.
            last_mode = mode;

            var command = $"M {mode} {Environment.NewLine}-1";
            lock (commandQueue) commandQueue.Add(command);
        }

        public void Start()
        {
            rigpoller.Start();
        }

        public void Stop()
        {
            rigpoller.Stop();
        }

        public void ReadMode()
        {
            try
            {
                var result = ExecuteHamlibCommand("m");
                // The first output line is taken as the mode; if the tool call throws, the error
                // is swallowed and the last mode is kept.
                last_mode = result.Split(Environment.NewLine, StringSplitOptions.None)[0];
            }
            catch (Exception)
            {
            }
        }

        private void ReadFreq()
        {
            try
            {
                var result = ExecuteHamlibCommand("f");
                // Output that is not a whole integer, such as an error message, leaves last_freq
                // unchanged.
                if (int.TryParse(result, out var intFreq))
                {
                    last_freq = intFreq;
                }
            }
            catch (Exception)
            {
            }
        }
       private string ExecuteHamlibCommand(string? commandArgs)
        {
            // The flag is cleared however the command ends, so a failed start does not block
            // later ticks.
            command_running = true;
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = hamlibPath;
                    // The command text is appended to baseArgs, so "f" runs the tool with baseArgs
                    // followed by f.
                    process.StartInfo.Arguments = baseArgs + commandArgs;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;

                    process.Start();
                    // Reading all output before WaitForExit keeps the child process from stalling
                    // on a full output pipe.
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // Trimmed so ReadFreq can parse the number without trailing line breaks.
                    return output.Trim();
                }
            }
            finally
            {
                command_running = false;
            }
        }
    }
}
