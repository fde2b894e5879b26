/*
 * Records check-in and check-out events. Each event goes to the API when the network is available
 * and is otherwise stored as a Journal record in the local Realm database. Both paths stamp the
 * event time and set AppSettings.LastEventAt. CheckEventCooldown and AllowCheckEvent use that
 * value to hold off a new event until the configured cooldown, in seconds, has passed. HTTP
 * failures become localized HandledException messages through HandleException, and other failures
 * are logged and rethrown.
 */
using Flurl.Http;
using VALSANEX.CheckIn.Api.Operations.Journals;
using VALSANEX.CheckIn.Database;
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Factories;
using VALSANEX.CheckIn.Models.Entities;
using Realms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace VALSANEX.CheckIn.Managers
{
    public class JournalsManager
    {
        public Api.Journals ApiJournals { get; }

        public AppSettings AppSettings { get; set; }

        public JournalsManager(AppSettings appSettings, Api.Journals apiJournals) 
        {
            ApiJournals = apiJournals;

            AppSettings = appSettings;
        }

        public bool AllowCheckEvent
        {
            get
            {
                // Reading this property also clears LastEventAt once the cooldown has expired, so
                // the getter changes AppSettings.
                if (CheckEventCooldown == 0)
                {
                    AppSettings.LastEventAt = null;

                    return true;
                }

                return false;
            }
        }

        public async Task CheckInAsync(Create model, string filePath, Stream evidence)
        {
            try
            {
                // EventAt is stored as text in the format from AppSettings.Timezone. LastEventAt
                // is set before sending, so the cooldown starts even if the API call then fails.
                model.EventAt = DateTimeOffset.UtcNow.ToString(AppSettings.Timezone.Format);

                AppSettings.LastEventAt = DateTimeOffset.UtcNow;

                // Only Internet or ConstrainedInternet access counts as online; anything else
                // stores the event locally.
                if (ConnectivityManager.IsAvailable)
                {
                    await ApiJournals.CheckInAsync(model, filePath, evidence);

                    return;
                }

                // Build copies same-named properties from the request model into a new Journal
                // record. Type records the event kind, and EvidencePath keeps only the file path
                // because the evidence stream is not stored.
                var entity = model.Build<Database.Journal>();
                entity.Type = $"{Models.Entities.JournalKind.CheckIn}";
                entity.EvidencePath = filePath;

                var realm = Manager.Instance;

                // Realm only accepts additions inside a write transaction.
                realm.Write(() =>
                {
                    realm.Add(entity);
                });
            }
            catch (FlurlHttpException ex)
            {
                // HandleException logs the error and maps its HTTP status to a message.
                throw new HandledException(await HandleException(ex));
            }
            catch (Exception ex)
            {
                LoggerManager.CaptureException(ex);

                throw ex;
            }
        }

        public async Task CheckOutAsync(Create model, string filePath, Stream evidence)
        {
            try
            {
                // Follows the same flow as CheckInAsync; only the API call and the stored
                // JournalKind differ.
                model.EventAt = DateTimeOffset.UtcNow.ToString(AppSettings.Timezone.Format);

                AppSettings.LastEventAt = DateTimeOffset.UtcNow;

                if (ConnectivityManager.IsAvailable)
                {
                    await ApiJournals.CheckOutAsync(model, filePath, evidence);

                    return;
                }

                var entity = model.Build<Database.Journal>();
                entity.Type = $"{Models.Entities.JournalKind.CheckOut}";
                entity.EvidencePath = filePath;

                var realm = Manager.Instance;

                realm.Write(() =>
                {
                    realm.Add(entity);
                });
            }
            catch (FlurlHttpException ex)
            {
                throw new HandledException(await HandleException(ex));
            }
            catch (Exception ex)
            {
                LoggerManager.CaptureException(ex);

                throw ex;
            }
        }

        public int CheckEventCooldown 
        {
            get
            {
                // No recorded event means no cooldown.
                if (AppSettings.LastEventAt == null) 
                {
                    return 0;
                }

                var now = DateTimeOffset.UtcNow;

                try
                {
                    var cooldown = AppSettings.Attendance.CooldownTime;

                    // Example: a CooldownTime of 60 and a last event 15.4 seconds ago gives 44.6,
                    // which is truncated to 44 seconds remaining.
                    var seconds = (now - AppSettings.LastEventAt.Value).TotalSeconds;

                    if (seconds < cooldown)
                    {
                        return (int)(cooldown - seconds);
                    }

                    // After the cooldown has passed, LastEventAt is cleared, so later reads return
                    // 0 at the first check.
                    AppSettings.LastEventAt = null;

                    return 0;
                }
                catch
                {
                    // Any failure while computing, such as a null Attendance, counts as no
                    // cooldown.
                    return 0;
                }
            }
        }

        public async Task<IEnumerable<Models.Entities.Journal>> GetAsync(DateTime? startAt = null, DateTime? endAt = null)
        {
            try
            {
                return await ApiJournals.GetAsync(startAt, endAt);
            }
            catch (Exception ex)
            {
                LoggerManager.CaptureException(ex);

                // Errors are logged and swallowed, so callers get an empty list and cannot tell a
                // failure apart from having no journals.
                return new List<Models.Entities.Journal>();
            }
        }

        async Task<string> HandleException(FlurlHttpException ex)
        {
            LoggerManager.CaptureException(ex);

            // Any status other than the four handled below keeps the InternalError text.
            var error = Localization.Manager.Get("InternalError");

            switch (ex.Call.HttpStatus)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    error = Localization.Manager.Get("BadRequest");
                    break;
                case System.Net.HttpStatusCode.Unauthorized:
                    error = Localization.Manager.Get("Unauthorized");
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    error = Localization.Manager.Get("NotFound");
                    break;
                case System.Net.HttpStatusCode.UnprocessableEntity:
                    // For 422 the server's own error message is used, with ServerError as the
                    // fallback when the body carries none.
                    var response = await ex.GetResponseJsonAsync<Create.Response>();
                    error = response?.ErrorMessage ?? Localization.Manager.Get("ServerError");
                    break;
            }

            return error;
        }
    }
}
