/*
 * Picks a command for a parameter set by asking the registered creators in list order, so an
 * earlier creator wins when several support the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMETOR.Commands.Commands.Creation
{
    public class CommandFactory
    {
        private readonly List<ICommandCreator> creators;

        public CommandFactory(List<ICommandCreator> creators)
        {
            this.creators = creators;
        }

        public ICommand Create(Dictionary<string, string> parameters)
        {
            ICommand command = null;

            // Any stops at the first creator whose TryCreate returns true, and that creator's
            // command is left in the captured variable. If none match, null is returned.
            if (creators.Any(creator => creator.TryCreate(parameters, out command)))
            {
                return command;
            }

            return null;
        }

        /// <summary>
        /// Removes every creator of exactly this runtime type, walking backwards so removals don't
        /// shift the indexes still to visit. It then puts the new creator first so it is tried
        /// before all others.
        /// </summary>
        public void OverrideCommandCreator(Type overridenType, ICommandCreator newCreator)
        {
           for(int i = this.creators.Count - 1; i >= 0; i--)
           {
               if(creators[i].GetType() == overridenType)
               {
                   creators.RemoveAt(i);
               }
           }

           this.creators.Insert(0, newCreator);
        }
    }
}
