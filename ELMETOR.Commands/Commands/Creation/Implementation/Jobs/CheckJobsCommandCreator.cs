/*
 * Builds a CheckJobsCommand when the dictionary's only entry is checkjobs, whatever its value;
 * every command it creates receives the repository and job service given to the constructor.
 */
namespace ELMETOR.Commands.Commands.Creation.Implementation.Jobs
{
    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation.Jobs;
    using ELMETOR.Core.Model.Services.Jobs;

    public class CheckJobsCommandCreator : CommandCreatorBase
    {
        private readonly JobRepository jobRepository;
        private readonly JobService jobService;

        public CheckJobsCommandCreator(JobRepository jobRepository, JobService jobService)
        {
            this.jobRepository = jobRepository;
            this.jobService = jobService;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // A checkjobs entry alongside any other key is not matched here.
            return parameters.Count == 1 && parameters.ContainsKey("checkjobs");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            return new CheckJobsCommand(this.jobRepository, this.jobService);
        }
    }
}
