/*
 * Holds descriptive data about one job as a mutable record. Each property reads and writes only
 * its own backing field with no checks, so the values are independent and any of them can be left
 * unset or changed at any time.
 */
using ELMETOR.Core.Data.Local;

namespace ELMETOR.Core.Model.Services.Geocoding.Jobs
{
    public class JobInfo
    {
        private string _id;
        private string _link;
        private string _description;
        /// <summary>
        /// Kept as plain text and never parsed or checked here, so the caller decides the format.
        /// </summary>
        private string _creationTime;
        private string _originalFilename;
        private DataFormat _originalFormat;
        private Mode _requestMode;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }
        
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }

        public string OriginalFilename
        {
            get { return _originalFilename; }
            set { _originalFilename = value; }
        }

        public DataFormat OriginalFormat
        {
            get { return _originalFormat; }
            set { _originalFormat = value; }
        }

        public Mode RequestMode
        {
            get { return _requestMode; }
            set { _requestMode = value; }
        }
    }
}
