/*
 * Wraps the employee endpoints as one-line calls. Each call builds its request through the base
 * class's Request, which adds the server, headers, timeout and bearer token, and then sends or
 * reads JSON through Flurl. Sign-in returns the token and device id in its reply body. The other
 * calls carry whatever token the settings hold at the moment they are made. Failures surface as
 * Flurl exceptions for the calling view model to show.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using VALSANEX.CheckIn.Api.Operations.Employees;
using VALSANEX.CheckIn.Models.Entities;

namespace VALSANEX.CheckIn.Api
{
    /// <summary>
    /// The employee's session and the requests made in the employee's name.
    /// </summary>
    public class Employees : Client
    {
        public Employees(AppSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Posts the credentials nested under a credentials key. The token comes back in the reply
        /// body as SignIn.Response and is not stored here.
        /// </summary>
        public Task<SignIn.Response> SignInAsync(SignIn model) =>
            Request("employees", "sign_in").PostJsonAsync(model).ReceiveJson<SignIn.Response>();

        public Task<Employee> ProfileAsync() =>
            Request("employees", "profile").GetJsonAsync<Employee>();

        public Task SignOutAsync() =>
            Request("employees", "sign_out").DeleteAsync();

        /// <summary>
        /// The anonymous object serializes as an object with a single email field; nothing is read
        /// from the reply.
        /// </summary>
        public Task ForgotPasswordAsync(string email) =>
            Request("employees", "forgot_password").PostJsonAsync(new { email });

        public Task<List<Absence>> AbsencesAsync() =>
            Request("absences").GetJsonAsync<List<Absence>>();

        public Task CreateAbsenceAsync(Absence absence) =>
            Request("absences").PostJsonAsync(absence);

        /// <summary>
        /// The absence requests of every employee that have the status.
        /// </summary>
        public Task<List<Absence>> AbsenceRequestsAsync(AbsenceStatus status) =>
            Request("absences", "requests").SetQueryParam("status", status.ToString()).GetJsonAsync<List<Absence>>();

        /// <summary>
        /// The id becomes the last path segment, for example absences/42, and the status goes in
        /// the PATCH body as the enum member's name.
        /// </summary>
        public Task SetAbsenceStatusAsync(int id, AbsenceStatus status) =>
            Request("absences", id.ToString()).PatchJsonAsync(new { status = status.ToString() });

        /// <summary>
        /// A null query is sent as an empty string rather than dropped.
        /// </summary>
        public Task<List<User>> UsersAsync(string query) =>
            Request("users").SetQueryParam("query", query ?? string.Empty).GetJsonAsync<List<User>>();

        /// <summary>
        /// A receiver of 0 sends the message to all users.
        /// </summary>
        public Task SendMessageAsync(Message message) =>
            Request("messages").PostJsonAsync(message);

        /// <summary>
        /// The date is the phone's current day at the moment of the call; the caller does not
        /// choose it.
        /// </summary>
        public Task ShiftChangePetitionAsync(string topic, string reason) =>
            Request("shift_change_petitions").PostJsonAsync(new { topic, reason, date = DateTime.Today });
    }
}
