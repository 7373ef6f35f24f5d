/*
 * Carries the recipient, subject and body of one mail message.
 */
namespace GPSLogger
{
    public class MailObject
    {
        public string ToAddress { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
