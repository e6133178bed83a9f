/*
 * Reads the service's AtomPub-style data source listing: every app workspace becomes one
 * DataSourceInfo built from its first and second Atom title, the href of its first collection and
 * its "updated" attribute from the spatial OData namespace.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ELMETOR.Core.Data.Remote.Account
{
    public class AccountRequestSerializer
    {
        public IEnumerable<DataSourceInfo> ParseDataSourcesXml(string xmlText)
        {
            var doc = XDocument.Parse(xmlText);
            var value = from xe in doc.Descendants(XName.Get("workspace", "http://www.w3.org/2007/app")) select new DataSourceInfo(
                                                                                                           xe.Descendants(XName.Get("title", "http://www.w3.org/2005/Atom")).First().Value,
                                                                                                           xe.Descendants(XName.Get("title", "http://www.w3.org/2005/Atom")).Skip(1).First().Value,
                                                                                                           xe.Descendants(XName.Get("collection", "http://www.w3.org/2007/app")).Attributes("href").First().Value,
                                                                                                           xe.Attributes(XName.Get("updated", "http://schemas.microsoft.com/bing/spatial/2010/11/odata")).First().Value);


            // ToArray runs the query here, so a workspace lacking any of those four pieces throws
            // InvalidOperationException from First during this call.
            return value.ToArray();
        }
    }
}
