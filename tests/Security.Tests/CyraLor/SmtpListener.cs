/*
 * Runs a minimal SMTP server on loopback and records what clients send. The constructor starts the
 * listener, then a background thread accepts one client at a time and answers its commands. Each
 * DATA block is parsed into a MimeMessage and stored in Mails together with the RCPT addresses
 * gathered since the previous message. Mails is shared with the test thread, so additions lock on
 * it. Dispose stops the listener, which makes the pending accept throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MimeKit;

namespace Security.Tests.CyraLor
{
    // A small SMTP server on 127.0.0.1 (a free port) that keeps each mail with its RCPT TO addresses.
    sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, and Port reads it back after Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<(List<string> To, MimeMessage Message)> Mails = new List<(List<string>, MimeMessage)>();
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public SmtpListener()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                        Talk(client.GetStream());
            }
            catch (Exception) { }   // stopped
        }

        void Talk(Stream s)
        {
            var r = new StreamReader(s, Encoding.ASCII);
            var w = new StreamWriter(s, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            var to = new List<string>();
            w.WriteLine("220 test SMTP");
            for (string line; (line = r.ReadLine()) != null;)
            {
                string cmd = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                if (cmd == "RCPT")
                    to.Add(line.Substring(line.IndexOf('<') + 1).TrimEnd('>'));
                if (cmd == "QUIT") { w.WriteLine("221 bye"); return; }
                if (cmd != "DATA") { w.WriteLine("250 ok"); continue; }
                w.WriteLine("354 go on");
                var data = new StringBuilder();
                while ((line = r.ReadLine()) != ".")
                    data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                lock (Mails) Mails.Add((to, MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(data.ToString())))));
                // A new list is needed because the stored tuple keeps a reference to the old one.
                to = new List<string>();
                w.WriteLine("250 queued");
            }
        }

        public void Dispose() { listener.Stop(); }
    }
}
