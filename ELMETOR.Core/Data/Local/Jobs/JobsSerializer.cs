/*
 * Writes a job's metadata to a text file, one value per line, and reads it back in the same fixed
 * order. Parse assumes exactly the line order that Serialize writes.
 */
using System;
using System.IO;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Geocoding.Jobs;

namespace ELMETOR.Core.Data.Local.Jobs
{
    public class JobsSerializer
    {
        public void Serialize(JobInfo jobInfo, String filename)
        {
            using (StreamWriter sw = new StreamWriter(filename))
            {
                sw.WriteLine(jobInfo.Id);
                sw.WriteLine(jobInfo.Link);
                sw.WriteLine(jobInfo.CreationTime);
                sw.WriteLine(jobInfo.Description);
                sw.WriteLine(jobInfo.OriginalFilename);
                // The format is written as its Value text, which Parse turns back with
                // DataFormat.Parse.
                sw.WriteLine(jobInfo.OriginalFormat.Value);
                // The mode is stored by name, so Reverse is written as "Reverse"; on reading, an
                // unknown name makes Enum.Parse throw.
                sw.WriteLine(Enum.GetName(typeof(Mode), jobInfo.RequestMode));
            }
        }

        public JobInfo Parse(String jobFilename)
        {
            using (StreamReader sr = new StreamReader(jobFilename))
            {
                JobInfo info = new JobInfo();
                // ReadLine returns null past the end of the file, so a short file leaves the later
                // fields null.
                info.Id = sr.ReadLine();
                info.Link = sr.ReadLine();
                info.CreationTime = sr.ReadLine();
                info.Description = sr.ReadLine();
                info.OriginalFilename = sr.ReadLine();
                info.OriginalFormat = DataFormat.Parse(sr.ReadLine());
                info.RequestMode = (Mode) Enum.Parse(typeof (Mode), sr.ReadLine());
                return info;
            }
        }
    }
}
