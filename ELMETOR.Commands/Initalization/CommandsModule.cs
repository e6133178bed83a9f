/*
 * Builds the command layer from the service locator. One logger is created and shared by the
 * creators and the dispatcher. A fixed list of command creators, each given the services its
 * commands need, is wrapped in a CommandFactory. Optional overrides are then applied to that
 * factory, and the factory is handed to a CommandDispatcher. Mail notifications are attached to
 * the dispatcher only when the mailing configuration enables them. The dispatcher asks the factory
 * for a command for each parameter set; when the factory returns null, Dispatch turns that into an
 * error result.
 */
namespace ELMETOR.Commands.Initalization
{
    #region

    using System.Collections.Generic;
    using System.Diagnostics;

    using ELMETOR.Commands.Commands;
    using ELMETOR.Commands.Commands.Creation;
    using ELMETOR.Commands.Commands.Creation.Implementation;
    using ELMETOR.Commands.Commands.Creation.Implementation.Jobs;
    using ELMETOR.Commands.Configuration;
    using ELMETOR.Commands.Mailing;

    using Core.Infrastructure.Logging;
    using Core.Intialization;

    #endregion

    /// <summary>
    /// Module class for bootstrapping module's objects.
    /// </summary>
    public class CommandsModule
    {
        /// <summary>
        /// Builds commands and their dependencies.
        /// </summary>
        /// <param name="services">
        /// The services locator.
        /// </param>
        /// <returns>
        /// Command dispatcher.
        /// </returns>
        public CommandDispatcher Build(ElmetorServicesLocator services)
        {
            // An empty override list leaves the factory with just the default creators, so both
            // overloads go through the same wiring.
            return this.Build(services, new List<ICommandCreatorOverride>());
        }

        /// <summary>
        /// Builds commands and their dependencies.
        /// </summary>
        /// <param name="services">
        /// The services.
        /// </param>
        /// <param name="overrides">
        /// List of command creator overrides.
        /// </param>
        /// <returns>
        /// Command dispatcher.
        /// </returns>
        public CommandDispatcher Build(
            ElmetorServicesLocator services, IEnumerable<ICommandCreatorOverride> overrides)
        {
            // This single logger goes to the creators, to the override creators and to the
            // dispatcher, which logs every exception caught during dispatch.
            Logger logger = services.LoggerFactory.Create("Commands",new TraceSource("ELMETOR.Commands"));

            // Each creator decides from the parameter dictionary alone whether it applies. For
            // example, the delete creator accepts exactly one key, "delete". The upload creator
            // needs at least "upload", "name" and "entity", plus optional "toPipe", "toTab" or
            // "queryKey".
            var commandList = new List<ICommandCreator>
                                  {
                                      new NoParametersCommandCreator(),
                                      new GeocodeCommandCreator(
                                      services.GeoService, 
                                      services.DataRepository, 
                                      services.JobRepository, 
                                      services.JobService, 
                                      services.UploadService, 
                                      logger), 
                                      new UploadCommandCreator(
                                      services.UploadService, services.AccountService, 
                                      services.JobRepository, services.JobService, logger, 
                                      services.DataRepository), 
                                      new ListCommandCreator(services.AccountService), 
                                      new ConvertToXmlCommandCreator(
                                      services.DataRepository, logger), 
                                      new DeleteCommandCreator(services.AccountService), 
                                      new SchemaCommandCreator(
                                      services.AccountService, logger), 
                                      new CheckJobsCommandCreator(
                                      services.JobRepository, services.JobService), 
                                      new CheckJobCommandCreator(services.JobService), 
                                      new CleanJobsCommandCreator(
                                      services.JobRepository, services.GeoService, 
                                      services.UploadService), 
                                      new WaitJobCommandCreator(
                                      services.JobRepository, services.GeoService, 
                                      services.UploadService, services.JobService),  
                                      new JobCommandCreator(
                                      services.GeoService, services.MergingService, 
                                      services.DataRepository, logger), 
                                      new HelpCommandCreator()
                                  };
            // The factory must hold the full creator list before any overrides are applied to it.
            var factory = new CommandFactory(commandList);

            // overrides are needed in unit tests, to use test specific command creators.
            foreach (ICommandCreatorOverride creatorOverride in overrides)
            {
                // Each override supplies a type and a creator built from the same services and
                // logger. The factory receives both before the dispatcher is constructed, so
                // dispatching uses the overridden creators.
                factory.OverrideCommandCreator(
                    creatorOverride.OverridenType, 
                    creatorOverride.GetCommandCreatorOverride(services, logger));
            }

            // The dispatcher wraps every command in try/catch/finally, so Dispatched fires even
            // when creation fails or execution throws.
            var dispatcher = new CommandDispatcher(factory, logger);
            // Mailing is attached only after the dispatcher exists, because it needs the
            // dispatcher to register with.
            InitializeMailing(services, dispatcher);
            return dispatcher;
        }

        /// <summary>
        /// Initializes the mailing.
        /// </summary>
        /// <param name="services">
        /// The services.
        /// </param>
        /// <param name="dispatcher">
        /// The dispatcher.
        /// </param>
        private static void InitializeMailing(
            ElmetorServicesLocator services, CommandDispatcher dispatcher)
        {
            // Mailing settings are read on every Build call, separately from the service locator.
            MailingConfiguration config = new MailingConfigurationLoader().Load();
            // When notifications are disabled, no log collection, sender or builder is created,
            // and the dispatcher keeps no mailing subscribers.
            if (config.NotificationsEnabled)
            {
                var logCollection = new MailingLogCollection();
                // The collection is added as a default consumer on the shared logger factory
                // before the mailing logger and builder are created.
                services.LoggerFactory.AddDefaultLogConsumer(logCollection);
                Logger logger = services.LoggerFactory.Create("ELMETOR.Commands.Mailing");
                var sender = new MailSender(
                    config.Recipients, config.SmtpConfiguration, logger);
                // The builder gets both the collected logs and the sender, so it can compose
                // messages from log output and send them with the configured subject templates.
                var mailBuilder = new MailBuilder(
                    logCollection, sender, config.MailSubjectTemplates);
                // Dispatched carries the command, its result and the execution context after each
                // dispatch, whether the command succeeded or failed.
                mailBuilder.RegisterForNotificatons(dispatcher);
            }
        }
    }
}
