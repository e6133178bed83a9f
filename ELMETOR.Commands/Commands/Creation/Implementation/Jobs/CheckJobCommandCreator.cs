/*
 * Builds a CheckJobCommand when checkjob is the only parameter, taking its value as the job id and
 * passing the injected JobService along.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands.Implementation.Jobs;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Commands.Commands.Creation.Implementation.Jobs
{
    public class CheckJobCommandCreator : CommandCreatorBase
    {
        private readonly JobService jobService;

        public CheckJobCommandCreator(JobService jobService)
        {
            this.jobService = jobService;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            return parameters.Keys.Count == 1 && parameters.ContainsKey("checkjob");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            // A bare /checkjob gives a null job id here.
            var jobId = parameters["checkjob"];
            return new CheckJobCommand(jobId, this.jobService);
        }
    }
}
