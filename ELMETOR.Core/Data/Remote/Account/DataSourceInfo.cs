/*
 * Holds the fields describing a data source and derives AccessId from the href as its
 * third-from-last slash-separated segment.
 */
namespace ELMETOR.Core.Data.Remote.Account
{
    public class DataSourceInfo
    {
        public string Name { get; private set; }
        public string EntityTypeName { get; private set; }
        public string AccessId { get; private set; }
        public string Href { get; private set; }
        public string LastUpdate { get; private set; }

        public DataSourceInfo(string name, string entityTypeName, string aHref, string lastUpdate)
        {
            this.Name = name;
            this.EntityTypeName = entityTypeName;
            this.Href = aHref;
            this.LastUpdate = lastUpdate;
            string[] parts = aHref.Split('/');
            // For a/b/ID/c/d the split gives five parts and parts[2] is ID; an href with fewer
            // than two slashes throws IndexOutOfRangeException.
            this.AccessId = parts[parts.Length - 3];
        }
    }
}
