/*
 * Talks to a rig-control program by posting XML-RPC calls to a local HTTP endpoint, and implements
 * ISMRig on top of it. A Windows Forms timer polls every 500 ms. Each tick asks for frequency,
 * mode and power in turn and caches the parsed replies in fields, which the Get methods then
 * return without sending further requests. Every request first checks that one of two named
 * processes is running, so nothing is sent when neither is up. Setters and the PTT read go
 * straight through send_command, and each reply is read from the text of a line that holds
 * "<value>".
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using System.Net;
using System.IO;
using System.Globalization;
using StationMaster.Interfaces;

namespace StationMaster.Classes
{
	public class FLRigAPI : ISMRig
	{
		/// <summary>
		/// Keeps its previous value when a name reply is empty, so it stays "" until a read
		/// succeeds.
		/// </summary>
		string current_rig_name = "";
		/// <summary>
		/// Reported until a poll returns a non-empty mode.
		/// </summary>
		string current_mode = "LSB";

		/// <summary>
		/// Default power until a poll replaces it; replies of zero or less never overwrite it.
		/// </summary>
		int current_rig_power = 10;
		int current_freq;
		int SMeterAReading;
		int SMeterBReading;

		System.Windows.Forms.Timer rigpoller = new System.Windows.Forms.Timer();

		public FLRigAPI()
		{
			// The name is read once here; the timer tick never refreshes it.
			GetRigNameFromRadio();

			rigpoller.Interval = 500;
			rigpoller.Tick += Rigpoller_Tick;
			// Start() runs the timer only when a rig process is found, so if none is running at
			// construction, polling stays off until Start is called again.
			rigpoller.Stop();
			Start();
		}
		public void SetPTT(bool state)
		{
	
		}

		public void Stop()
		{
			rigpoller.Stop();
		}
		public void Start()
		{
			if (RigAlive())
			{
				rigpoller.Start();

			}
		}
		/// <summary>
		/// The tick runs on the UI thread and makes three requests one after another, each limited
		/// by send_command's 100 ms timeout.
		/// </summary>
		private void Rigpoller_Tick(object? sender, EventArgs e)
		{
			if (RigAlive())

			{
				GetFreqFromRig();
				GetModeFromRadio();
				GetPowerSettingFromRadio();
			}
		}

		public string GetStatus()
		{
			return SMeterAReading.ToString();
		}

		public int GetSMeterA()
		{
			return SMeterAReading;
		}

		public string GetName()
		{
			return current_rig_name;
		}

		public int GetFreqHz()
		{
			return current_freq;
		}

		public int GetSMeterB()
		{
			// A second meter reading of zero is reported as the first meter's value.
			if (SMeterBReading != 0)
				return SMeterBReading;
			else
				return SMeterAReading;

		}
		public int GetPowerSetting()
		{
			return current_rig_power;
		}
		public bool RigAlive()
		{
			try
			{
				// Any matching process counts as alive; a failure while listing processes counts
				// as not alive.
				return Process.GetProcessesByName("FLrig").Count() > 0 || Process.GetProcessesByName("RIGMaster2").Count() > 0;
			}
			catch (Exception)
			{
				return false;
			}

		}

		public void GetRigNameFromRadio()
		{
			string commandReply = "";
			string command = "<methodCall><methodName>rig.get_xcvr</methodName></methodCall>";
			var commandReplyFinal = send_command(command);
			// Only the last line containing "<value>" counts, because the loop overwrites
			// commandReply; tabs, spaces, tags and carriage returns are stripped and the name is
			// upper-cased.
			var lines = commandReplyFinal.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				if (line.Contains("<value>"))
				{
					commandReply = (line.Replace("\t", "").Replace("<value>", "").Replace("</value>", "").Replace(" ", "").Replace("\r", "").ToUpper());
				}
			}

			if (commandReply != "")
				current_rig_name = commandReply;
		}

		void GetPowerSettingFromRadio()
		{
			int commandReply = 0;
			string command = "<methodCall><methodName>rig.get_power</methodName></methodCall>";
			var commandReplyFinal = send_command(command);
			var lines = commandReplyFinal.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				if (line.Contains("<value>"))
				{
					// Also strips the <i4> tags, so a line "<value><i4>50</i4></value>" yields 50.
					commandReply = int.Parse(line.Replace("\t", "").Replace("<value>", "").Replace("</value>", "").Replace("<i4>", "").Replace("</i4>", "").Replace(" ", "").Replace("\r", "")); 
				}
			}

			if (commandReply > 0)
				current_rig_power = commandReply;
		}

		void GetFreqFromRig()
		{
			int commandReply = 0;
			string command = "<methodCall><methodName>rig.get_vfo</methodName></methodCall>";
			var commandReplyFinal = send_command(command);
			var lines = commandReplyFinal.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				if (line.Contains("<value>"))
				{
					// The value is taken as Hz; a zero or missing value leaves current_freq as it
					// was.
					commandReply = int.Parse(line.Replace("\t", "").Replace("<value>", "").Replace("</value>", "").Replace(" ", "").Replace("\r", "")); 
				}
			}

			if (commandReply > 0)
				current_freq = commandReply;
		}

		public void SetFreqKHz(double freq)
		{
			// The caller passes kHz; multiplying by 1000 sends whole Hz, e.g. 14074.0 becomes
			// "14074000".
			var freq_string = Math.Round(freq * 1000).ToString(CultureInfo.InvariantCulture);

			// One double parameter carries the whole-Hz value.
			var sendxml = @"<?xml version=""1.0""?>"+
							@"<methodCall>"+
								@"<methodName>rig.set_vfoA</methodName>"+
								@"<params>"+
									@"<param>"+
										@"<value><double>"+freq_string +"</double></value>"+
									@"</param>"+
								@"</params>"+
							@"</methodCall>";
			send_command(sendxml);
		}

		public void SetMode(string mode)
		{
			// The mode text goes into the string element exactly as passed.
			var sendxml = @"<?xml version=""1.0""?>" +
							@"<methodCall>" +
								@"<methodName>rig.set_modeA</methodName>" +
								@"<params>" +
									@"<param>" +
										@"<value><string>"+mode+ @"</string></value>"+
									@"</param>" +
								@"</params>" +
							@"</methodCall>";
			send_command(sendxml);
		}

		public bool GetPTTDown()
		{
			if (!RigAlive())
			{
				return false;
			}

			string command = "<methodCall><methodName>rig.get_ptt</methodName></methodCall>";
			var commandReplyFinal = send_command(command);
			var lines = commandReplyFinal.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				if (line.Contains("<value>"))
				{
					// Returns at the first "<value>" line: true when the stripped content contains
					// "1", so "<i4>1</i4>" means down and "<i4>0</i4>" means up.
					return line.Replace("\t", "").Replace("<value>", "").Replace("</value>", "").Replace("<i4>", "").Replace("</i4>", "").Replace(" ", "").Replace("\r", "").Contains("1");
				}
			}
			return false;
		}

		public string GetMode()
		{
			return current_mode;
		}
		void GetModeFromRadio()
		{
			string commandReply = "";
			string command = "<methodCall><methodName>rig.get_mode</methodName></methodCall>";
			var commandReplyFinal = send_command(command);
			var lines = commandReplyFinal.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				if (line.Contains("<value>"))
				{
					// The mode text is kept as the rig reports it, with whitespace removed.
					commandReply = (line.Replace("\t", "").Replace("<value>", "").Replace("</value>", "").Replace(" ", "").Replace("\r", ""));
				}

			}

			if (commandReply != "")
				current_mode = commandReply;
		}

		public string send_command(string requestXml)
		{
			 

			// No request is attempted without a rig process, and callers get "" instead.
			if (!RigAlive())
			{
				return "";
			}
			try
			{
				var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:12345");
				var requestBytes = System.Text.Encoding.ASCII.GetBytes(requestXml);
				request.ContentType = "text/xml; encoding='utf-8'";
				request.ContentLength = requestBytes.Length;
				request.Method = "POST";
				request.KeepAlive = false;
				// With a 100 ms timeout, an endpoint that does not answer costs about that much
				// per request before the catch returns "".
				request.Timeout = 100;

				var requestStream = request.GetRequestStream();
				requestStream.Write(requestBytes, 0, requestBytes.Length);
				requestStream.Close();
				// A status other than OK skips the read and reaches the final return, which gives
				// null rather than "".
				using var response = (HttpWebResponse)request.GetResponse();
				if (response.StatusCode == HttpStatusCode.OK)
				{

					using StreamReader reader = new StreamReader(response.GetResponseStream());
					return reader.ReadToEnd();

				}

			}
			catch (Exception)
			{

				return "";
			}

			return null;
		}
	}
}
