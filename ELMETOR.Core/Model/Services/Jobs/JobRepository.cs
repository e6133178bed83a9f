/*
 * Stores geocode and upload jobs as files in a "jobs" folder relative to the current directory,
 * and each file is written and read by the serializer of its job type. Because the type name is
 * part of the file name, one id can have a geocode file and an upload file side by side, and
 * listing filters by that suffix. Save creates the folder when it is needed, and only the listing
 * methods allow the folder to be missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELMETOR.Core.Data.Local.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Model.Services.Jobs
{
    /// <summary>
    /// Keeps each job as the file "jobs/&lt;id&gt;.&lt;type name&gt;.job" under the working folder.
    /// </summary>
    public class JobRepository
    {
        private const string JobsFolder = "jobs";
        private readonly GeocodeJobSerializer geocodeJobSerializer;
        private readonly UploadJobSerializer uploadJobSerializer;

        public JobRepository(GeocodeJobSerializer geocodeJobSerializer, UploadJobSerializer uploadJobSerializer)
        {
            this.geocodeJobSerializer = geocodeJobSerializer;
            this.uploadJobSerializer = uploadJobSerializer;
        }

        public void Save(GeocodeJob job)
        {
            // CreateDirectory does nothing when the folder already exists, so each save can call
            // it.
            Directory.CreateDirectory(JobsFolder);
            geocodeJobSerializer.Serialize(job, GetFilename(job.Id, GeocodeJob.TypeName));
        }

        public void Save(UploadJob job)
        {
            Directory.CreateDirectory(JobsFolder);
            uploadJobSerializer.Serialize(job, GetFilename(job.Id, UploadJob.TypeName));
        }

        public bool Exists(string id, string typeName)
        {
            return File.Exists(GetFilename(id, typeName));
        }

        public T Get<T>(string id) where T : Job
        {
            // Any T other than GeocodeJob is read with the upload serializer from its upload file.
            if (typeof(T) == typeof(GeocodeJob))
            {
                return (T)(Job)geocodeJobSerializer.Deserialize(GetFilename(id, GeocodeJob.TypeName));
            }
            return (T)(Job)uploadJobSerializer.Deserialize(GetFilename(id, UploadJob.TypeName));
        }

        public IEnumerable<GeocodeJob> GetAllGeocodeJobs()
        {
            // ToArray reads every file at once, so the result does not follow later saves or
            // deletes.
            return GetFilenames(GeocodeJob.TypeName).Select(geocodeJobSerializer.Deserialize).ToArray();
        }

        public IEnumerable<UploadJob> GetAllUploadJobs()
        {
            return GetFilenames(UploadJob.TypeName).Select(uploadJobSerializer.Deserialize).ToArray();
        }

        /// <summary>
        /// Removes the job's files of every type.
        /// </summary>
        public void CleanUp(string id)
        {
            // File.Delete ignores a file that does not exist, so an id saved as only one job type
            // is cleaned up without error.
            File.Delete(GetFilename(id, GeocodeJob.TypeName));
            File.Delete(GetFilename(id, UploadJob.TypeName));
        }

        private static IEnumerable<string> GetFilenames(string typeName)
        {
            // The pattern "*.<type name>.job" keeps the two job types apart, and a missing folder
            // gives an empty list rather than an exception.
            return Directory.Exists(JobsFolder) ? Directory.GetFiles(JobsFolder, "*." + typeName + ".job") : new string[0];
        }

        private static string GetFilename(string id, string typeName)
        {
            // Example: id "42" with type name "X" gives jobs/42.X.job, joined with the platform's
            // path separator.
            return Path.Combine(JobsFolder, id + "." + typeName + ".job");
        }
    }
}
