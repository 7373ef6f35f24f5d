using System.Net.Mail;

namespace Plugin.Smtp
{
    /// <summary>
    /// Stand-in for the outside library Plugin.Smtp, which no registry serves. SmtpClient takes
    /// the host, port and sender from the program's config (system.net/mailSettings).
    /// </summary>
    public static class Smtp
    {
        public static void SendMail(string to, string subject, string body)
        {
            using (var client = new SmtpClient())
            using (var message = new MailMessage())
            {
                message.To.Add(to);
                message.Subject = subject;
                message.Body = body;
                client.Send(message);
            }
        }
    }
}
