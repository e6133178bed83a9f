/*
 * Looks up a job by id through the job service, writes the job's long details message to the
 * console, and reports success.
 */
using System;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Commands.Commands.Implementation.Jobs
{
    public class CheckJobCommand : CommandBase
    {
        private readonly string jobId;
        private readonly JobService jobService;

        public CheckJobCommand(string jobId, JobService jobService)
        {
            this.jobId = jobId;
            this.jobService = jobService;
        }

        public override CommandResult Execute(ExecutionContext context)
        {
            var jobMessage = this.jobService.GetLongDetailsMessage(this.jobId);
            Console.WriteLine(jobMessage);

            return CommandResult.Success();
        }
    }
}
