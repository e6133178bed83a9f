/*
 * Sends a notification mail after each dispatch of a geocode or upload command.
 * RegisterForNotificatons subscribes to a dispatcher's two events. Dispatching flushes the shared
 * log collection, so each mail body lists only the logs gathered since the latest dispatch began.
 * Dispatched builds a subject from the template for the exit status and a body from the event
 * args, then hands both to the mail sender.
 */
#pragma warning disable 1591

namespace ELMETOR.Commands.Mailing
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    
    using ELMETOR.Commands.Commands;
    using ELMETOR.Commands.Commands.Implementation;

    public class MailBuilder
    {
        private readonly MailingLogCollection logCollection;
        private readonly MailSender mailSender;
        private readonly Dictionary<CommandExitStatus, string> subjectTemplates;

        public MailBuilder(MailingLogCollection logCollection, MailSender mailSender, Dictionary<CommandExitStatus, string> subjectTemplates)
        {
            this.logCollection = logCollection;
            this.mailSender = mailSender;
            this.subjectTemplates = subjectTemplates;
        }
        
        public void RegisterForNotificatons(CommandDispatcher dispatcher)
        {
            dispatcher.Dispatching += this.CommandDispatchingHandler;
            dispatcher.Dispatched += this.CommandDispatchedHandler;
        }

        private void CommandDispatchedHandler(object sender, CommandDispatchEventArgs e)
        {
            if (e.Command is GeocodeCommand || e.Command is UploadCommand)
            {
                string body = this.BuildBody(e);
                string subject = this.BuildSubject(e.Result);

                mailSender.Send(subject, body);
            }
        }
        
        private string BuildSubject(CommandResult result)
        {
            // The indexer throws KeyNotFoundException if no template exists for the status; the
            // short message fills the template's {0} placeholder.
            string template = this.subjectTemplates[result.ExitStatus];
            return string.Format(template, result.ShortMessage);  
        }

        public string BuildBody(CommandDispatchEventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            string newLine = Environment.NewLine;
            // The body holds the command description, then the STATUS, COMMAND LINE, DESCRIPTION
            // and DETAILS lines, a blank line, and the collected logs one per line.
            builder.Append(e.Command.Description).Append(newLine)
                .Append("STATUS: ").Append(e.Result.ExitStatus).Append(newLine)
                .Append("COMMAND LINE: ").Append(e.Context.CommandInfo).Append(newLine)
                .Append("DESCRIPTION: ").Append(e.Result.ShortMessage).Append(newLine)
                .Append("DETAILS: ").Append(newLine)
                .Append(e.Result.DetailedMessage).Append(newLine)
                .Append(newLine);

            foreach (string s in this.logCollection.GetLogs())
            {
                builder.Append(s).Append(Environment.NewLine);
            }

            return builder.ToString();
        }

        private void CommandDispatchingHandler(object sender, EventArgs e)
        {
            // Every Dispatching event clears the logs, including one for a command dispatched
            // while another is still running.
            this.logCollection.Flush();
        }
    }
}
#pragma warning restore 1591
