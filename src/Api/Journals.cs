/*
 * Sends and reads the employee's journals. A single check-in or check-out goes as a multipart form
 * with an evidence stream. Journals stored offline go in one batch form: a JSON part lists them,
 * and file parts carry their photos. A query bounded by dates reads journals back. Every request
 * starts from the base class's Request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http;
using Newtonsoft.Json;
using VALSANEX.CheckIn.Api.Operations.Journals;

namespace VALSANEX.CheckIn.Api
{
    public class Journals : Client
    {
        public Journals(AppSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Check-in and check-out share SendAsync and differ only in the path segment.
        /// </summary>
        public Task CheckInAsync(Create model, string filePath, Stream evidence) =>
            SendAsync("check_in", model, filePath, evidence);

        public Task CheckOutAsync(Create model, string filePath, Stream evidence) =>
            SendAsync("check_out", model, filePath, evidence);

        /// <summary>
        /// Either bound may be null, and a null bound is left out of the query. Dates are sent
        /// day-only, so one whole day is asked for by passing the same date as both bounds.
        /// </summary>
        public async Task<IEnumerable<Models.Entities.Journal>> GetAsync(DateTime? startAt, DateTime? endAt)
        {
            var request = Request("journals");

            if (startAt != null)
            {
                request = request.SetQueryParam("start_at", startAt.Value.ToString("yyyy-MM-dd"));
            }

            if (endAt != null)
            {
                request = request.SetQueryParam("end_at", endAt.Value.ToString("yyyy-MM-dd"));
            }

            return await request.GetJsonAsync<List<Models.Entities.Journal>>();
        }

        /// <summary>
        /// Uploads the journals kept while offline in one request, each with its evidence photo.
        /// </summary>
        public Task PostAsync(IEnumerable<Database.Journal> entities)
        {
            // The entities are materialized once, so the JSON array and the file loop see the same
            // order and count.
            var journals = entities.ToList();
            var values = journals.Select(item => new
            {
                latitude = item.Latitude,
                longitude = item.Longitude,
                device_id = item.DeviceId,
                event_at = item.EventAt,
                type = item.Type
            });

            return Request("journals", "batch").PostMultipartAsync(content =>
            {
                // The values projection is only enumerated here, during serialization, and it
                // walks the same list as the loop below.
                content.AddString("journals", JsonConvert.SerializeObject(values));

                for (var i = 0; i < journals.Count; i++)
                {
                    // A missing file is skipped, but the index still advances. For example, if the
                    // second photo is gone, evidence_2 still belongs to the third entry of the
                    // JSON array.
                    if (File.Exists(journals[i].EvidencePath))
                    {
                        content.AddFile($"evidence_{i}", journals[i].EvidencePath);
                    }
                }
            });
        }

        /// <summary>
        /// filePath only supplies the file name of the uploaded part. The content itself is read
        /// from the evidence stream the caller passes in.
        /// </summary>
        private Task SendAsync(string kind, Create model, string filePath, Stream evidence) =>
            Request("journals", kind).PostMultipartAsync(content => content
                .AddString("latitude", model.Latitude)
                .AddString("longitude", model.Longitude)
                .AddString("device_id", model.DeviceId)
                .AddString("event_at", model.EventAt)
                .AddFile("evidence", evidence, Path.GetFileName(filePath)));
    }
}
