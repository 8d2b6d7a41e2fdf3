/*
 * Sends HTML email over SMTP for ASP.NET Core Identity's IEmailSender. The server settings and
 * credentials are fixed when the sender is constructed.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.UI.Services;
using System.Net;
using System.Net.Mail;

namespace BlazorApp.Helper
{
    public class EmailSender : IEmailSender
    {
        private string host;
        private int port;
        private bool enableSSL;
        private string userName;
        private string password;
        public EmailSender(string host, int port, bool enableSSL, string userName, string password)
        {
            this.host = host;
            this.port = port;
            this.enableSSL = enableSSL;
            this.userName = userName;
            this.password = password;
        }

        public async Task SendEmailAsync(string email, string subject, string htmlMessage)
        {
            using var client = new SmtpClient(host, port)
            {
                Credentials = new NetworkCredential(userName, password),
                EnableSsl = enableSSL
            };
            // The login name doubles as the From address, so it must parse as an email address;
            // the client and the message are disposed once sending finishes.
            using var message = new MailMessage(userName, email, subject, htmlMessage) { IsBodyHtml = true };
            await client.SendMailAsync(message);
        }
    }
}
