/*
 * Tests the mail queue in SendMail against the shared database. Queue adds rows and returns the
 * whole queue in stored order, Clear empties it, and Smtp acts as a minimal SMTP server so that a
 * real send can be observed. Each test calls Clear first, since leftover rows would change what
 * the queue lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Synoro.Infrastructure;
using Synoro.Models;
using Xunit;

namespace Synoro.Tests
{
    public class MailTests
    {
        static List<OutEmail> Queue(params OutEmail[] add)
        {
            using (var db = new Db())
            {
                db.OutEmails.AddRange(add);
                db.SaveChanges();
                return db.OutEmails.ToList();
            }
        }

        static void Clear()
        {
            using (var db = new Db())
            {
                db.OutEmails.RemoveRange(db.OutEmails);
                db.SaveChanges();
            }
        }

        [Fact]
        public void AddMailsQueueOnlyValidAddresses()
        {
            Clear();
            // Surrounding spaces must be trimmed, and blank entries and bad addresses dropped; the
            // text form is split on line breaks, so "six" and "three@" fail as addresses.
            SendMail.AddMail(" one@synoro.local ", "S", "B");
            SendMail.AddMail("not an address", "S", "B");
            SendMail.AddMails(new List<string> { "two@synoro.local", " ", "three@" }, "S", "B");
            SendMail.AddMails("four@synoro.local\r\n\r\nfive@synoro.local\nsix", "S", "B");
            Assert.Equal(new[] { "one", "two", "four", "five" }, Queue().Select(r => r.MailTo.Split('@')[0]));
        }

        [Fact]
        public async Task SendSingleDropsInvalidRetriesFailedAndRemovesSent()
        {
            // An invalid address is deleted; nothing listens on the test's SMTP port, so a send would fail and keep it.
            Clear();
            Queue(new OutEmail { MailTo = "not an address", LastTry = DateTime.Now });
            SendMail.SendSingle();
            Assert.Empty(Queue());

            // A failed send is kept with one try, behind what was queued after it, and left alone on the next call.
            SendMail.AddMail("to@synoro.local", "S", "B");
            Queue(new OutEmail { MailTo = "not an address", LastTry = DateTime.Now });
            SendMail.SendSingle();
            Assert.Equal("not an address", Queue()[0].MailTo);
            SendMail.SendSingle();
            // The first of these calls removes the invalid address, and the second finds only the
            // recent failure and skips it.
            SendMail.SendSingle();
            var failed = Queue().Single();
            Assert.Equal(1, failed.TimesSent);

            // An hour later it is tried again; the third failure drops it.
            using (var db = new Db())
            {
                // Backdating LastTry by two hours passes the one-hour wait, and TimesSent 2 makes
                // the coming failure the third.
                db.OutEmails.Find(failed.ID).TimesSent = 2;
                db.OutEmails.Find(failed.ID).LastTry = DateTime.Now.AddHours(-2);
                db.SaveChanges();
            }
            SendMail.SendSingle();
            Assert.Empty(Queue());

            SendMail.AddMail("to@synoro.local", "Hello", "B");
            // Smtp runs up to its first await before returning, so the port is already listening
            // when SendSingle connects; the text is collected by awaiting afterwards.
            var received = Smtp();
            SendMail.SendSingle();
            Assert.Contains("To: to@synoro.local", await received);
            Assert.Empty(Queue());
        }

        // Takes one message on the test's SMTP port, 127.0.0.1:2526, and answers with its text.
        static async Task<string> Smtp()
        {
            var listener = new TcpListener(IPAddress.Loopback, 2526);
            listener.Start();
            using (var client = await listener.AcceptTcpClientAsync())
            {
                // Only one connection is wanted, so the listener stops once it has accepted and
                // the port is freed.
                listener.Stop();
                var reader = new StreamReader(client.GetStream());
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                var text = "";
                var data = false;
                writer.WriteLine("220 test");
                // Reads until the client sends QUIT or closes the connection, and every line,
                // message body included, goes into the text.
                for (var line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
                {
                    text += line + "\n";
                    // Inside DATA no line gets a reply until the lone dot that ends the message.
                    if (data && line != ".")
                        continue;
                    writer.WriteLine(line == "DATA" ? "354 go" : "250 ok");
                    // The 354 reply opens the message data, and the reply to the dot clears the
                    // flag again.
                    data = line == "DATA";
                }
                writer.WriteLine("221 bye");
                return text;
            }
        }
    }
}
