/*
 * One queued outgoing message, with the time of its last send attempt and a count of tries.
 */
using System;

namespace Synoro.Models
{
    public class OutEmail
    {
        public int ID { get; set; }
        public string MailTo { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime LastTry { get; set; }
        public int TimesSent { get; set; }
    }
}
