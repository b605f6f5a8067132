/*
 * Covers switching pages on the main form, check propagation in ThreeStateTreeView, and the update
 * check against a local one-shot HTTP server. Serve answers a single request on a free loopback
 * port and is installed as the default web proxy, so the update check's request reaches it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace syteren.Tests
{
	public class PageTests
	{
		[Fact]
		public void EachPageButtonShowsItsPage()
		{
			Form1 f = App.Form;
			// The Registry page shows whichever of its two panels was showing when it was left.
			App.Ui(() => f.m_btnRegistry.PerformClick());
			// Records which Registry panel shows now; after visiting every other page the same one
			// must show again.
			bool results = App.Ui(() => UIRegCleaner.m_pnlScanProgress.Visible);
			Assert.True(App.Ui(() => UIRegCleaner.m_pnlScan.Visible != results));
			App.Ui(() => f.m_btnCleaner.PerformClick());
			Assert.True(App.Ui(() => UIcleaner.m_pnlClean.Visible && !UIRegCleaner.m_pnlScan.Visible && !UIRegCleaner.m_pnlScanProgress.Visible));
			App.Ui(() => f.m_btnTools.PerformClick());
			Assert.True(App.Ui(() => UITool.m_pnlTool.Visible && !UIcleaner.m_pnlClean.Visible));
			App.Ui(() => f.m_btnRestore.PerformClick());
			Assert.True(App.Ui(() => UIBackup.m_mainbkPanel.Visible && !UITool.m_pnlTool.Visible));
			App.Ui(() => f.m_btnTweaks.PerformClick());
			Assert.True(App.Ui(() => TweakUI.m_pnlTweak.Visible && !UIBackup.m_mainbkPanel.Visible));
			App.Ui(() => f.m_btnRegistry.PerformClick());
			Assert.True(App.Ui(() => UIRegCleaner.m_pnlScanProgress.Visible == results && UIRegCleaner.m_pnlScan.Visible != results && !TweakUI.m_pnlTweak.Visible));
		}

		[Fact]
		public void ChildrenFollowTheParentAndTheParentFollowsItsChildren()
		{
			ThreeStateTreeView tree = new ThreeStateTreeView();
			ThreeStateTreeNode parent = new ThreeStateTreeNode("p");
			ThreeStateTreeNode a = new ThreeStateTreeNode("a");
			ThreeStateTreeNode b = new ThreeStateTreeNode("b");
			tree.Nodes.Add(parent);
			parent.Nodes.Add(a);
			parent.Nodes.Add(b);

			parent.Checked = true;
			parent.Toggle();
			Assert.True(a.Checked && b.Checked);
			Assert.Equal(CheckBoxState.Checked, a.State);

			// With one of two children off, the parent is Indeterminate and its Checked reads
			// false.
			a.Checked = false;
			a.Toggle();
			Assert.Equal(CheckBoxState.Indeterminate, parent.State);
			Assert.False(parent.Checked);

			b.Checked = false;
			b.Toggle();
			Assert.Equal(CheckBoxState.Unchecked, parent.State);

			a.Checked = true;
			a.Toggle();
			b.Checked = true;
			b.Toggle();
			Assert.Equal(CheckBoxState.Checked, parent.State);
			Assert.True(parent.Checked);
		}

		/// <summary>
		/// Serves one answer to one request, as a proxy on this machine would.
		/// </summary>
		private static WebProxy Serve(string body)
		{
			// Port 0 lets the system pick a free port, read back below for the proxy address.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader reader = new StreamReader(stream);
					// Reads and discards the request line and headers up to the blank line, so the
					// answer goes out only after the whole request head has arrived.
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					// Content-Length uses body.Length, which equals the byte count because the
					// bodies are ASCII.
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
					stream.Write(answer, 0, answer.Length);
				}
				// The listener stops after one connection, so each Serve answers exactly one
				// request.
				listener.Stop();
			}) { IsBackground = true }.Start();
			return new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		}

		[Fact]
		public void UpdateCheckOffersANewerVersionOnly()
		{
			Form1 f = App.Form;
			WebRequest.DefaultWebProxy = Serve("<ourfancyapp><version>99.1.0.0</version><url>http://x/</url></ourfancyapp>");
			// BeginInvoke queues the check on the UI thread without waiting, leaving this thread
			// free to answer the dialog it raises.
			App.Ui(() => f.BeginInvoke(new Action(() => { versionchecker.XmlParser(); versionchecker.checkUpdate(); })));
			Assert.Equal("Download the new version?", App.Answer("No"));

			WebRequest.DefaultWebProxy = Serve("<ourfancyapp><version>0.1.0.0</version></ourfancyapp>");
			App.Ui(() => f.BeginInvoke(new Action(() => { versionchecker.XmlParser(); versionchecker.checkUpdate(); })));
			// An older version must raise no dialog: waiting 5000 ms for one ends in
			// TimeoutException.
			Assert.Throws<TimeoutException>(() => App.Answer(null, 5000));
		}
	}
}
