/*
 * Configuration collection of recipient elements keyed by their Email value, so the config file
 * can use add, remove and clear entries.
 */
using System;
using System.Configuration;

namespace ELMETOR.Commands.Configuration
{
    [ConfigurationCollection(typeof(MailingConfigurationRecipientElement), 
        CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class MailingConfigurationReciptientsCollection : ConfigurationElementCollection
    {
        public MailingConfigurationRecipientElement this[int index]
        {
            get
            {
                return (MailingConfigurationRecipientElement) BaseGet(index);
            }
            set
            {
                // The index setter replaces an existing element at that position instead of
                // inserting one beside it.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        public MailingConfigurationRecipientElement this[String name]
        {
            get
            {
                return (MailingConfigurationRecipientElement) BaseGet(name);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new MailingConfigurationRecipientElement();
        }

        /// <summary>
        /// Because Email is the key, two entries with the same address count as the same element.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((MailingConfigurationRecipientElement) element).Email;
        }
    }
}
