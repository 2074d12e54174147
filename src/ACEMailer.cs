/*
 * Builds one message with a single text attachment created from a string. It then sends the
 * message synchronously through a fixed SMTP host on port 587 over SSL, logging in with the sender
 * address and password, and send failures propagate to the caller.
 */
using System.Net;
using System.Net.Mail;

public static class ACEMailer
{
	public static void SendEmail(string toEmail, string emailSubject, string emailBody,
		string fromEmail, string emailPassword, string fromName, string attachmentAsString, string attachmentFilename)
	{
		MailMessage mail = new MailMessage();
		mail.To.Add(toEmail);
		mail.Subject = emailSubject;
		mail.Body = emailBody;
		mail.From = new MailAddress(fromEmail, fromName);
		mail.Attachments.Add(Attachment.CreateAttachmentFromString(attachmentAsString, attachmentFilename));

		SmtpClient client = new SmtpClient("smtp.gmail.com", 587);
		client.EnableSsl = true;
		client.UseDefaultCredentials = false;
		client.Credentials = new NetworkCredential(fromEmail, emailPassword);

		client.Send(mail);
	}
}
