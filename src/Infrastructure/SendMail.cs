/*
 * Keeps a database queue of outgoing emails in OutEmails. The AddMail methods add rows with a try
 * count of zero. Each call to SendSingle handles only the first row in the queue. It drops that
 * row if the address is not valid, or tries to send it through SendEmail. A failed send puts the
 * row back at the end of the queue with a higher try count, at most three tries, with one hour
 * between tries.
 */
using System;
using System.Net.Mail;
using System.Configuration;
using SharedClassLibrary;
using System.Collections.Generic;
using System.Linq;
using Synoro.Models;
using System.Text;



namespace Synoro.Infrastructure
{
    static public class SendMail
    {
        const int TimesToSendMax = 3; //  מקסימום פעמים לנסות לשלוח
        /// <summary>
        /// Value is in seconds and is compared with LastTry in SendEmail.
        /// </summary>
        const int TimeInterval = 3600; //הפרש בין פעם לפעם שינסה לשלוח  1 שעה

        static public void SendSingle()
        {
            using (Db db = new Db())
            {
                if (db.OutEmails.Count() == 0)
                    return;

                var om = db.OutEmails.First();

                if (!SF.isEmail(om.MailTo)) 
                {
                    db.OutEmails.Remove(om);
                    db.SaveChanges();
                    return;
                }

                var result = SendEmail(om);
                // -1 means the hour has not passed since the last failure, so the row stays in the
                // queue unchanged.
                if (result == -1)
                    return;

                db.OutEmails.Remove(om);
                db.SaveChanges();
                // 0 means sent. For example, a row with TimesSent 1 that fails again gets result
                // 2, which is below 3, so it is queued again. A third failure gives 3, and the row
                // is dropped.
                if (result != 0 && result < TimesToSendMax) 
                {
                    om.ID = 0; // a new ID puts it behind the rest of the queue
                    om.TimesSent = result;
                    om.LastTry = DateTime.Now;
                    db.OutEmails.Add(om);
                    db.SaveChanges();
                }

            }
        }


        static private int SendEmail(OutEmail om)
        {
            // The wait applies only after a failed try; a row that has never been tried is sent at
            // once.
            if (om.TimesSent > 0 && DateTime.Now < om.LastTry.AddSeconds(TimeInterval))
                return -1;

            var smtpClient = new SmtpClient();
            var From = ConfigurationManager.AppSettings["MailFrom"];
            MailMessage mail = new MailMessage(From, om.MailTo);
            mail.IsBodyHtml = true;
            // The subject uses Windows code page 1255 and the body uses UTF-8.
            mail.SubjectEncoding = Encoding.GetEncoding(1255);
            mail.BodyEncoding =  Encoding.UTF8;
            if (om.Subject != null)
                mail.Subject = om.Subject.Replace("\r\n", "");
            mail.Body = om.Body;
            try
            {
                smtpClient.Send(mail);
            }
            catch
            {
                // Any exception counts as a failure and returns the next try count. The finally
                // block still disposes the message and the client.
                return om.TimesSent + 1;
            }
            finally
            {
                mail.Dispose();
                smtpClient.Dispose();
            }
            return 0;
        }

        public static void AddMails(List<string> MailRecipients,string EmailSubject,string EmailBody)
        {
            using (Db db = new Db())
            {
            foreach (var mr in MailRecipients)
            {
                string s = mr.Trim();
                if (s != "" && SF.isEmail(s))
                {
                    OutEmail om = new OutEmail();
                    om.MailTo = s.Trim();
                        om.Subject = EmailSubject;
                    om.Body = EmailBody;
                    om.LastTry = DateTime.Now;
                    om.TimesSent = 0;
                    db.OutEmails.Add(om);
                }
            }
            // All valid recipients are saved in a single SaveChanges call; blank or invalid
            // entries are skipped silently.
            db.SaveChanges();
            }
        }

        public static void AddMails(string MailRecipients,string EmailSubject,string EmailBody)
        {
            using (Db db = new Db())
            {
            // Splits on LF and strips CR, so both CRLF and LF line endings give clean addresses.
            string[] lines = MailRecipients.Split('\n');
            foreach (var mr in lines)
            {
                string s = mr.Replace("\r","").Trim();
                if (s != "" && SF.isEmail(s))
                {
                    OutEmail om = new OutEmail();
                    om.MailTo = s.Trim();
                        om.Subject = EmailSubject;
                    om.Body = EmailBody;
                    om.LastTry = DateTime.Now;
                    om.TimesSent = 0;
                    db.OutEmails.Add(om);
                }
            }
            db.SaveChanges();
            }
        }

        public static void AddMail(string MailRecipient,string EmailSubject,string EmailBody)
        {
            using (Db db = new Db())
            {
                string s = MailRecipient.Trim();
                if (SF.isEmail(s))
                {
                    OutEmail om = new OutEmail();
                    om.MailTo = s.Trim();
                    om.Subject = EmailSubject;
                    om.Body = EmailBody;
                    om.LastTry = DateTime.Now;
                    om.TimesSent = 0;
                    db.OutEmails.Add(om);
                }
            // Runs even when the address was rejected, which then saves nothing.
            db.SaveChanges();
            }
        }
    }
}
