/*
 * Event data carrying the command about to be dispatched, set once at construction.
 */
using System;
namespace ELMETOR.Commands.Commands {
    public class CommandDispatchingEventArgs : EventArgs {
        public ICommand Command { get; private set; }
        public CommandDispatchingEventArgs(ICommand command) {
            Command = command;
        }
    }
}
