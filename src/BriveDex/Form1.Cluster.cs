/*
 * Connects to up to two telnet DX clusters, logs in, then hands the stream to a per-cluster reader
 * while a second task sends our own spots over the same connection. Received spots are kept in
 * ClusterSpots and shown in a tree whose top nodes are keyed by band name. PopulateBandPlanBands
 * must run before AddClusterSpotToBandPlan, which looks up those nodes. BandMapMaintenance later
 * removes spots older than 30 minutes from both the list and the tree.
 */
using System.Globalization;
using System.Net.Sockets;

namespace BriveDex
{
    public partial class Form1
    {
        // "Running" is log mode 2 (calling CQ) in the mode menu cycle.
        private bool log_mode_running => log_mode == 2;

        private void DXClusterService()
        {
            // Cluster 1 pairs with OurSpotList; cluster 2 uses the cb_cluster settings and
            // OurSpotList_11m.
            ClusterService("HAM Cluster 1", RegistrySettings.SettingName.ham_cluster_host_and_port, RegistrySettings.SettingName.ham_cluster_username, RegistrySettings.SettingName.ham_cluster_password, AsyncTelnetHandlerCluster1, OurSpotList);
        }

        private void DXClusterService_2()
        {
            ClusterService("HAM Cluster 2", RegistrySettings.SettingName.cb_cluster_host_and_port, RegistrySettings.SettingName.cb_cluster_username, RegistrySettings.SettingName.cb_cluster_password, AsyncTelnetHandlerCluster2, OurSpotList_11m);
        }

        /// <summary>
        /// Connects to the "host:port" cluster and logs in, then reads its spots and sends ours until the
        /// form's cancellation tokens are cancelled. A failure is logged and leaves the cluster off.
        /// </summary>
        private void ClusterService(string name, RegistrySettings.SettingName hostSetting, RegistrySettings.SettingName userSetting, RegistrySettings.SettingName passwordSetting, Func<string, StreamReader, CancellationToken, Task> reader, List<string> ourSpots)
        {
            string hostAndPort = (RegistrySettings.GetSetting(hostSetting) ?? "").ToString().Trim();
            string username = (RegistrySettings.GetSetting(userSetting) ?? "").ToString().Trim();
            string password = (RegistrySettings.GetSetting(passwordSetting) ?? "").ToString();
            // The source is added to cancellationTokens so the form can stop both the reader and
            // the spot sender, which share its token.
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            cancellationTokens.Add(_cancellationTokenSource);
            var task = Task.Run(async () =>
            {
                try
                {
                    // A value without a colon makes hostPort[1] throw, and a non-numeric port
                    // makes int.Parse throw. Both are caught below and logged.
                    string[] hostPort = hostAndPort.Split(':');
                    TcpClient client = new TcpClient();
                    await client.ConnectAsync(hostPort[0], int.Parse(hostPort[1]));
                    StreamReader input = new StreamReader(client.GetStream());
                    StreamWriter output = new StreamWriter(client.GetStream());
                    // Some clusters ask "login:" and others "call:", so either prompt is accepted.
                    await WaitForClusterPrompt(input, "login:", "call:");
                    output.Write(username + "\r\n");
                    output.Flush();
                    // The password prompt is awaited only when a password is stored.
                    if (password != "")
                    {
                        await WaitForClusterPrompt(input, "password:");
                        output.Write(password + "\r\n");
                        output.Flush();
                    }
                    Log("Connected to " + name + " " + hostAndPort + " as " + username);
                    // The sender is started without being awaited and runs beside the reader.
                    _ = Task.Run(() => SendOurSpots(output, ourSpots, _cancellationTokenSource.Token));
                    // The client is closed only after the reader returns; an exception goes
                    // straight to the catch.
                    await reader(hostAndPort, input, _cancellationTokenSource.Token);
                    client.Close();
                }
                catch (Exception ex)
                {
                    Log("ERROR: " + name + " connection to '" + hostAndPort + "' failed: " + ex.Message);
                }
            });
            runningTasks.Add(task);
        }

        private static async Task WaitForClusterPrompt(StreamReader input, params string[] prompts)
        {
            var text = new System.Text.StringBuilder();
            char[] c = new char[1];
            // The buffer is cleared at each newline, so a prompt matches only at the end of the
            // current line. TrimEnd lets "Login: " match "login:", case-insensitively.
            while (!prompts.Any(p => text.ToString().TrimEnd().EndsWith(p, StringComparison.OrdinalIgnoreCase)))
            {
                // A read of 0 means the stream ended. The IOException names the first prompt and
                // is logged by ClusterService.
                if (await input.ReadAsync(c, 0, 1) == 0)
                {
                    throw new IOException("connection closed before the " + prompts[0] + " prompt");
                }
                if (c[0] == '\n') { text.Clear(); } else { text.Append(c[0]); }
            }
        }

        private void PopulateBandPlanBands()
        {
            treeView1.Nodes.Clear();
            foreach (string band in AllKnownBands)
            {
                // Each node's key is the band name, which GetBandFromFreq returns for lookup.
                treeView1.Nodes.Add(band, band);
            }
        }

        /// <summary>
        /// Callers pass the spotter first and the DX station second (spotter_callsign, dx_callsign). The newest
        /// spot goes on top of its band, replacing an older spot of the same station on that band.
        /// </summary>
        private void AddClusterSpotToBandPlan(string spotter, string dxCall, string freq, ClusterSpot spot)
        {
            // The list is de-duplicated by callsign plus the exact freq string. The tree below is
            // de-duplicated by callsign alone.
            ClusterSpots.RemoveAll(s => s.dx_callsign == dxCall && s.freq == freq);
            ClusterSpots.Add(spot);
            TreeNode bandNode = treeView1.Nodes[GetBandFromFreq(double.Parse(freq, CultureInfo.InvariantCulture))];
            // The band is null when it is not in AllKnownBands. The spot then stays in
            // ClusterSpots but gets no tree node.
            if (bandNode == null)
            {
                return;
            }
            bandNode.Nodes.RemoveByKey(dxCall);
            bandNode.Nodes.Insert(0, new TreeNode(dxCall + " (" + freq + ")")
            {
                Name = dxCall,
                Tag = spot,
                ToolTipText = spot.time.ToShortTimeString() + " de " + spotter + " " + spot.message
            });
        }

        /// <summary>Drops spots received more than 30 minutes ago from the band plan.</summary>
        private void BandMapMaintenance()
        {
            DateTime oldest = DateTime.Now.AddMinutes(-30);
            ClusterSpots.RemoveAll(s => s.time < oldest);
            foreach (TreeNode bandNode in treeView1.Nodes)
            {
                // ToList copies the matches so removing nodes does not change the collection being
                // enumerated. The cast relies on each child's Tag being a ClusterSpot.
                foreach (TreeNode node in bandNode.Nodes.Cast<TreeNode>().Where(n => ((ClusterSpot)n.Tag).time < oldest).ToList())
                {
                    node.Remove();
                }
            }
        }
    }
}
