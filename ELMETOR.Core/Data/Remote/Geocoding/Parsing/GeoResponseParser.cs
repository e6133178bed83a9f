/*
 * Reads XML responses from a geocoding dataflow REST service into job state, job descriptors and
 * entities. Status and completion date come from the first DataflowJob element. Result links come
 * from Link elements picked by their name attribute. Geocoding results are flattened so each
 * GeocodeEntity becomes one EntityValue. Its attributes are the entity Id followed by the
 * attributes of the response element and of its Address, InterpolatedLocation and RooftopLocation
 * descendants.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Data.Remote.Geocoding.Parsing
{
    public class GeoResponseParser
    {
        public JobState ParseJobStatusResponse(string jobId, string response)
        {
            var document = XDocument.Parse(response);

            // First() throws when there is no DataflowJob, and a job without a Status child throws
            // on reading Value.
            string rawValue = document.Descendants(XName.Get("DataflowJob", "http://schemas.microsoft.com/search/local/ws/rest/v1"))
                .Select(l => l.Element(XName.Get("Status", "http://schemas.microsoft.com/search/local/ws/rest/v1"))).First().Value;

            string succeededLink = GetLink(document, "http://schemas.microsoft.com/search/local/ws/rest/v1", "succeeded");
            string failedLink = GetLink(document, "http://schemas.microsoft.com/search/local/ws/rest/v1", "failed");
            DateTime? completionDate = GetCompletionDate(document, "http://schemas.microsoft.com/search/local/ws/rest/v1");
            // Enum.Parse is case-sensitive and throws ArgumentException for status text that is
            // not a JobStatus name.
            JobStatus status = (JobStatus)Enum.Parse(typeof(JobStatus), rawValue);

            // Success depends only on whether a succeeded link is present, not on the status. A
            // response without that link, for example one still in progress, is marked Failure.
            var completionStatus = (succeededLink != null) ? JobComplitionStatus.Success : JobComplitionStatus.Failure;
            var result = new JobResult(completionStatus, succeededLink, failedLink);

            // The raw response text is kept only for aborted jobs; every other status gets an
            // empty string.
            return new JobState(jobId, status, result, (status == JobStatus.Aborted) ? response : String.Empty, completionDate);
        }

        private static string GetLink(XDocument document, string xmlns, string name)
        {
            // Links without a name attribute are skipped, the first match wins, and null is
            // returned when none matches.
            return document.Descendants(XName.Get("Link", xmlns))
                  .Where(l => l.Attributes("name").Count() > 0 && l.Attribute("name").Value == name)
                  .Select(e => e.Value).FirstOrDefault();
        }

        private static DateTime? GetCompletionDate(XDocument document, string xmlns)
        {
            string completedDate = document.Descendants(XName.Get("DataflowJob", xmlns))
                .Select(l => l.Element(XName.Get("CompletedDate", xmlns))).First().Value;
 
            // An empty CompletedDate element yields null instead of a parse error.
            if (string.IsNullOrEmpty(completedDate))
            {
                return null;
            }
            // The invariant culture keeps parsing independent of the machine's regional settings.
            return DateTime.Parse(completedDate, CultureInfo.InvariantCulture);
        }

        public GeocodeJob ParseCreateGeocodingJobResponse(string response)
        {
            var document = XDocument.Parse(response);

            // Only the first DataflowJob is read, and CreatedDate is parsed with the current
            // culture, unlike the completion date.
            return document.Descendants(XName.Get("DataflowJob", "http://schemas.microsoft.com/search/local/ws/rest/v1"))
                .Select(job =>
                            new GeocodeJob
                                {
                                    Id = job.Element(XName.Get("Id", "http://schemas.microsoft.com/search/local/ws/rest/v1")).Value.Trim(),
                                    Description = job.Element(XName.Get("Description", "http://schemas.microsoft.com/search/local/ws/rest/v1")).Value.Trim(),
                                    Link = job.Element(XName.Get("Link", "http://schemas.microsoft.com/search/local/ws/rest/v1")).Value.Trim(),
                                    SubmissionDate = DateTime.Parse(job.Element(XName.Get("CreatedDate", "http://schemas.microsoft.com/search/local/ws/rest/v1")).Value.Trim())
                                }).First();
        }

        public EntityValue[] ParseGetGeocodingResultResponse(string response)
        {
            var document = XDocument.Parse(response);

            return document.Descendants(XName.Get("GeocodeEntity", "http://schemas.microsoft.com/search/local/2010/5/geocode"))
                .Select(ge =>
                            {
                                // The Id attribute is looked up in no namespace; when it is
                                // absent, ParseToEntity throws on reading its Value.
                                var gecodeEntityId = ge.Attribute(XName.Get("Id"));

                                return ParseToEntity(gecodeEntityId, ge.Element(XName.Get("GeocodeResponse", "http://schemas.microsoft.com/search/local/2010/5/geocode")));
                            })
                .ToArray();
        }

        private static EntityValue ParseToEntity(XAttribute entityId, XElement responseElement)
        {
            // EntityId is always the first attribute. Its third AttributeInfo argument is true, as
            // it is below for an attribute named Id.
            var attributes = new List<AttributeValue>
                                 {
                                     new AttributeValue(new AttributeInfo("EntityId", "long", true), entityId.Value)
                                 };

            Action<XAttribute> action =
                a =>
                    {
                        var info = new AttributeInfo(a.Name.LocalName, "string", a.Name.LocalName == "Id");
                        // Attributes are matched by local name, so a later pass overwrites an
                        // earlier value but keeps the first AttributeInfo. Thus if
                        // InterpolatedLocation and RooftopLocation both carry Latitude, the
                        // rooftop value remains.
                        var existingValue = attributes.FirstOrDefault(ea => ea.AttributeInfo.Name == a.Name.LocalName);

                        if (existingValue == null)
                        {
                            attributes.Add(new AttributeValue(info, a.Value.Trim()));
                        }
                        else
                        {
                            existingValue.Value = a.Value.Trim();
                        }
                    };
            // The pass order decides precedence: response element, then Address, then
            // InterpolatedLocation, then RooftopLocation.
            responseElement.Attributes().ToList().ForEach(action);
            responseElement.Descendants(XName.Get("Address", "http://schemas.microsoft.com/search/local/2010/5/geocode")).Attributes().ToList().ForEach(action);
            responseElement.Descendants(XName.Get("InterpolatedLocation", "http://schemas.microsoft.com/search/local/2010/5/geocode")).Attributes().ToList().ForEach(action);
            responseElement.Descendants(XName.Get("RooftopLocation", "http://schemas.microsoft.com/search/local/2010/5/geocode")).Attributes().ToList().ForEach(action);

            return new EntityValue(attributes.ToArray());
        }
    }
}
