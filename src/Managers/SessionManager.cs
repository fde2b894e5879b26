/*
 * Manages the signed-in employee. It signs in with stored or supplied credentials, keeps the
 * access token, device identifier and credentials in AppSettings, and caches the employee profile
 * for seven days. EmployeeAsync returns the cached profile or fetches it from the API; on a 401 it
 * signs in once more with the stored credentials and retries. SignInAsync also links the employee
 * to a device record in the local Realm database. A failed sign-in or a sign-out clears the
 * settings and overwrites the cached employee with an empty one.
 */
using Flurl.Http;
using VALSANEX.CheckIn.Api.Operations.Employees;
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VALSANEX.CheckIn.Managers
{
    public class SessionManager
    {
        Api.Employees ApiEmployees { get; set; }

        CacheProvider Cache { get; set; }

        /// <summary>
        /// Reads the cache on each access; no field holds the employee.
        /// </summary>
        Models.Entities.Employee CacheEmployee => Cache.Get<Models.Entities.Employee>("Employee");

        AppSettings Settings { get; set; }

        public SessionManager(AppSettings settings, CacheProvider cacheProvider, Api.Employees apiEmployees)
        {
            Settings = settings;

            Cache = cacheProvider;

            ApiEmployees = apiEmployees;
        }

        /// <summary>
        /// A session counts as valid only when both an access token and a device identifier are
        /// stored.
        /// </summary>
        public bool IsSessionValid => !string.IsNullOrEmpty(Settings.AccessToken) && !string.IsNullOrEmpty(Settings.DeviceUID);

        public async Task<Models.Entities.Employee> EmployeeAsync(bool retryOperation = true)
        {
            var employee = CacheEmployee;

            if (employee != null)
            {
                return employee;
            }

            // Without a token no API call is attempted, and a localized UserNotAllowed error is
            // thrown instead.
            if (string.IsNullOrEmpty(Settings.AccessToken))
            {
                throw new HandledException(Localization.Manager.Get("UserNotAllowed"));
            }

            try
            {
                employee = await ApiEmployees.ProfileAsync();

                // The result is read back from the cache rather than returned directly.
                Cache.Set("Employee", employee, DateTimeOffset.UtcNow.AddDays(7));

                return CacheEmployee;
            }
            catch (FlurlHttpException ex)
            {
                LoggerManager.CaptureException(ex);

                switch (ex.Call.HttpStatus)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        // retryOperation limits re-authentication to one attempt. The retry passes
                        // false, so a second 401 breaks out of the switch and returns an empty
                        // Employee instead of looping. A failed SignInAsync here throws out of
                        // this method.
                        if (retryOperation)
                        {
                            await SignInAsync();

                            return await EmployeeAsync(false);
                        }
                        break;
                    case System.Net.HttpStatusCode.NotFound:
                    case System.Net.HttpStatusCode.UnprocessableEntity:
                        // A missing or unprocessable profile gives an empty Employee, and other
                        // statuses are rethrown.
                        return new Models.Entities.Employee();
                    default:
                        throw ex;
                }

                return new Models.Entities.Employee();
            }
        }

        public Task SignInAsync() 
        {
            // Uses the credentials saved by the last successful sign-in; after ClearSettings these
            // are null.
            string username = Settings.EmployeeUsername;
            string password = Settings.EmployeePassword;

            return SignInAsync(username, password); 
        }

        public async Task SignInAsync(string username, string password)
        {
            try
            {
                var response = await ApiEmployees.SignInAsync(new SignIn 
                {
                    Credentials = new Credentials 
                    { 
                        Email = username,
                        Password = password
                    }
                });

                // The token is stored before the profile fetch. The fetch passes false, so a 401
                // there cannot start another sign-in.
                Settings.AccessToken = response.AuthToken;

                var employee = await EmployeeAsync(false);

                var realm = Database.Manager.Instance;

                // The local user record is matched on the employee code from the profile.
                var user = realm.All<Database.User>()
                    .FirstOrDefault(item => item.Code == employee.Code);

                // When the server sends no device identifier, a device identifier already stored
                // for this employee is required, or sign-in fails. When it sends one, it goes into
                // a new user record or replaces the stored identifier and refreshes UpdatedAt.
                if (string.IsNullOrEmpty(response.DeviceUID))
                {
                    if (user == null || string.IsNullOrEmpty(user.DeviceUID))
                    {
                        // This exception is caught below: settings are cleared and the error is
                        // logged before it is rethrown.
                        throw new InvalidOperationException("Errors.DeviceNotLinked");
                    }
                }
                else if (user == null)
                {
                    user = new Database.User
                    {
                        Code = employee.Code,
                        DeviceUID = response.DeviceUID
                    };

                    realm.Write(() =>
                    {
                        realm.Add(user);
                    });
                }
                else
                {
                    realm.Write(() =>
                    {
                        user.DeviceUID = response.DeviceUID;
                        user.UpdatedAt = DateTimeOffset.UtcNow;
                    });
                }

                // Settings are written only after every earlier step succeeds. On any failure they
                // end up cleared by ClearSettings.
                Settings.DeviceUID = user.DeviceUID;
                Settings.EmployeeUsername = username;
                Settings.EmployeePassword = password;
            }
            catch (FlurlHttpException ex)
            {
                // Clearing comes first, so any failed sign-in, including a re-authentication
                // started from EmployeeAsync, signs the user out.
                ClearSettings();

                LoggerManager.CaptureException(ex);

                var error = Localization.Manager.Get("InternalError");

                switch (ex.Call.HttpStatus)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        // For 401 and 422 the server's message is used when the body has one, with
                        // ServerError as the fallback.
                        var unauthorizedResponse = await ex.GetResponseJsonAsync<Api.Operations.Response>();
                        error = unauthorizedResponse?.ErrorMessage ?? Localization.Manager.Get("ServerError");
                        break;
                    case System.Net.HttpStatusCode.NotFound:
                        error = Localization.Manager.Get("NotFound");
                        break;
                    case System.Net.HttpStatusCode.UnprocessableEntity:
                        var invalidResponse = await ex.GetResponseJsonAsync<Api.Operations.Response>();
                        error = invalidResponse?.ErrorMessage ?? Localization.Manager.Get("ServerError");
                        break;
                }

                throw new HandledException(error);
            }
            catch (Exception ex)
            {
                ClearSettings();

                LoggerManager.CaptureException(ex);

                throw ex;
            }
        }

        public async Task SignOutAsync()
        {
            try
            {
                // Local settings are cleared before the API call, so sign-out takes effect locally
                // even if the request fails; that failure is only logged.
                ClearSettings();
                
                await ApiEmployees.SignOutAsync();
            }
            catch (Exception ex)
            {
                LoggerManager.CaptureException(ex);
            }
        }

        private void ClearSettings() 
        {
            Settings.AccessToken = null;
            Settings.DeviceUID = null;
            Settings.EmployeeUsername = null;
            Settings.EmployeePassword = null;

            // Overwrites the cached profile with an empty Employee set to expire after one second.
            Cache.Set("Employee", new Models.Entities.Employee(), DateTimeOffset.UtcNow.AddSeconds(1));
        }
    }
}
