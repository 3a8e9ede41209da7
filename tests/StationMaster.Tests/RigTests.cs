/*
 * Drives the main form's rig control against real outside processes: Hamlib's rigctld dummy rig,
 * queried and tuned through the rigctl client, and the FLrig executable built beside the tests.
 * Tests reach Form1's private methods and fields through the TestHelpers Call and Field helpers.
 * They wait with PumpUntil, which runs the message loop so the form's WinForms timer can poll the
 * rig. The first two tests kill their rig process in a finally block, so a failed assertion does
 * not leave it running.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BriveDex;
using StationMaster.Classes;
using StationMaster.Interfaces;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class RigTests
    {
        // Built by `dotnet build stubs/FLrig/FLrig.csproj`; the test output sits in tests/StationMaster.Tests/bin/Debug/net48.
        static readonly string FLrigExe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/FLrig/bin/Debug/net10.0/FLrig"));

        /// <summary>
        /// Returns rigctl's trimmed standard output for one command. An empty string means no
        /// reply, which the first test uses to wait until rigctld answers.
        /// </summary>
        static string Rigctl(int port, string command)
        {
            var p = Process.Start(new ProcessStartInfo("/usr/bin/rigctl", $"-m 2 -r 127.0.0.1:{port} {command}") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false });
            // Output is read to the end before WaitForExit, since waiting first can stall if the
            // output pipe fills.
            string output = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return output;
        }

        public RigTests()
        {
            BecomeUiThread(); // the rigs poll with WinForms timers
            new SQLDataLayer().InitiateDatabase();
            Program.internetAvailable = false; // no cloud report on tuning
        }

        static Process StartFLrig()
        {
            var p = Process.Start(new ProcessStartInfo(FLrigExe) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until FLrig prints its first line, so callers connect only after it is
            // listening.
            p.StandardOutput.ReadLine(); // the listening line
            return p;
        }

        [Fact]
        public void HamlibRigIsTunedAndReadBack()
        {
            // Also stores HamLib and this port in the settings, so StartRigControl picks this rig.
            var rigctld = StartHamlibDummyRig(out int port);
            try
            {
                // rigctld may not accept connections right after it starts, so the test polls
                // until a frequency query gets an answer.
                PumpUntil(() => Rigctl(port, "f") != "");
                using (var form = new Form1())
                {
                    Call(form, "StartRigControl");
                    var rig = Field<ISMRig>(form, "SMRig");
                    Assert.True(Field<System.Windows.Forms.Timer>(form, "timerRadioMonitor").Enabled);

                    var box = Field<TextBox>(form, "textBoxFreq");
                    box.Text = "14074";
                    // The box takes kHz: "14074" followed by Enter must reach rigctld as 14074000
                    // Hz.
                    Call(form, "textBoxFreq_KeyUp", box, new KeyEventArgs(Keys.Enter));
                    Assert.True(PumpUntil(() => Rigctl(port, "f") == "14074000"));

                    // Tunes the rig without going through the form; the form's rig object must
                    // then report 7074000 Hz.
                    Rigctl(port, "F 7074000");
                    Assert.True(PumpUntil(() => rig.GetFreqHz() == 7074000));

                    // Stopping must clear SMRig and store rig_control_enabled as False.
                    Call(form, "StopRigControl");
                    Assert.Null(Field<ISMRig>(form, "SMRig"));
                    Assert.Equal("False", GetSetting(SettingName.rig_control_enabled).ToString());
                }
            }
            finally
            {
                rigctld.Kill();
            }
        }

        [Fact]
        public void FLRigRepliesAreParsed()
        {
            var flrig = StartFLrig();
            try
            {
                // Used on its own, with no form, to check that each FLrig reply is read into the
                // right value.
                var rig = new FLRigAPI();
                Assert.Equal("FLRIGSTAND-IN", rig.GetName());
                rig.SetFreqKHz(14074);
                rig.SetMode("CW");
                Assert.True(PumpUntil(() => rig.GetFreqHz() == 14074000 && rig.GetMode() == "CW"));
                Assert.Equal(100, rig.GetPowerSetting());
                Assert.False(rig.GetPTTDown());
                rig.Stop();
            }
            finally
            {
                flrig.Kill();
                flrig.WaitForExit();
            }
        }

        [Fact]
        public void RigControlStopsWhenFLrigIsGone()
        {
            SaveSetting(SettingName.rig_name, "FLRig");
            var flrig = StartFLrig();
            using (var form = new Form1())
            {
                Call(form, "StartRigControl");
                Assert.NotNull(Field<ISMRig>(form, "SMRig"));
                // Kills FLrig after rig control has started, so the next monitor tick finds it
                // gone.
                flrig.Kill();
                flrig.WaitForExit();
                // Calls the tick directly instead of waiting for the timer. With FLrig gone, the
                // tick must drop SMRig and disable the timer.
                Call(form, "timerRadioMonitor_Tick", null, EventArgs.Empty);
                Assert.Null(Field<ISMRig>(form, "SMRig"));
                Assert.False(Field<System.Windows.Forms.Timer>(form, "timerRadioMonitor").Enabled);
            }
        }

        [Fact]
        public void TciLeavesRigControlOff()
        {
            // With TCI chosen and rig control disabled, starting rig control must create no SMRig
            // and leave the setting False.
            SaveSetting(SettingName.rig_name, "TCI");
            SaveSetting(SettingName.rig_control_enabled, false);
            using (var form = new Form1())
            {
                Call(form, "StartRigControl");
                Assert.Null(Field<ISMRig>(form, "SMRig"));
                Assert.Equal("False", GetSetting(SettingName.rig_control_enabled).ToString());
            }
        }
    }
}
