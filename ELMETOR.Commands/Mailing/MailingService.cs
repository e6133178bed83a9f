/*
 * Hooks into a command dispatcher so that the mailing log collection is flushed each time a
 * command is about to be dispatched.
 */
using System;
using ELMETOR.Commands.Commands;
namespace ELMETOR.Commands.Mailing {
    public class MailingService {
        private readonly MailingLogCollection logCollection;
        
        public MailingService(MailingLogCollection logCollection) {
            this.logCollection = logCollection;
        }
        /// <summary>
        /// Flushing happens only after this call; calling it twice subscribes both handlers twice.
        /// </summary>
        public void RegisterForNotificatons(CommandDispatcher dispatcher) {
            dispatcher.Dispatching += CommandDispatchingHandler;
            dispatcher.Dispatched += CommandDispatchedHandler;
        }
        private void CommandDispatchedHandler(object sender, CommandDispatchEventArgs e) {
        }
        private void CommandDispatchingHandler(object sender, EventArgs e) {
            // Flush the messages
            logCollection.Flush();
        }
    }
}
