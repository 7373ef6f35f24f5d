/*
 * Passes a MailObject's address, subject and body to Smtp.SendMail.
 */
using Plugin.Smtp;

namespace GPSLogger
{
    class SendMail
    {
        public void Execute(MailObject mail)
        {
            Smtp.SendMail(mail.ToAddress, mail.Subject, mail.Body);
        }
    }
}
