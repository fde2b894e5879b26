// Stand-in for the attendance REST server (and the error-report intake), written from the app's API calls.
using System;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Server.Http;

namespace Server;

// The app's routes under /api/v1, answered from the data file and what the app has sent since start-up.
public static class Api
{
    static readonly string[] AbsenceTypes = { "Other", "Sick_Time", "Personal_Time", "Vacation_Days", "Medical_Leave", "Bereavement_Leave", "Jury_Duty" };
    static Store store;

    public static void Map(WebApplication app, Store data)
    {
        store = data;
        void Route(string method, string path, Func<Call, IResult> handler, bool open = false) => Http.Route(app, store, method, "/api/v1/" + path, handler, open);
        Route("POST", "employees/sign_in", SignIn, open: true);
        Route("GET", "employees/profile", Profile);
        Route("DELETE", "employees/sign_out", SignOut, open: true);
        Route("POST", "employees/forgot_password", ForgotPassword, open: true);
        Route("POST", "journals/check_in", call => Check(call, "CheckIn"));
        Route("POST", "journals/check_out", call => Check(call, "CheckOut"));
        Route("GET", "journals", Journals);
        Route("POST", "journals/batch", Batch);
        Route("GET", "absences", Absences);
        Route("POST", "absences", NewAbsence);
        Route("GET", "absences/requests", AbsenceRequests);
        Route("PATCH", "absences/{id}", SetAbsenceStatus);
        Route("GET", "users", Users);
        Route("POST", "messages", NewMessage);
        Route("POST", "shift_change_petitions", NewPetition);
    }

    // The name of the list that the text names (case and spaces forgiven); null when none.
    static string Pick(string[] names, string text) =>
        names.FirstOrDefault(name => string.Equals(name, text?.Trim().Replace(' ', '_'), StringComparison.OrdinalIgnoreCase));

    static Employee ByEmail(string email) => store.Employees.FirstOrDefault(e => string.Equals(e.Email, email, StringComparison.OrdinalIgnoreCase));

    static IResult SignIn(Call c)
    {
        var credentials = Prop(c.Body, "credentials");
        string email = Str(credentials, "email")?.Trim(), password = Str(credentials, "password");
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return c.Error(422, "E-mail and password are required.");
        var employee = ByEmail(email);
        if (employee?.Password != password) return c.Error(401, "Invalid e-mail or password.");
        return c.Reply(200, new { auth_token = store.NewToken(employee), device_uid = employee.DeviceUid },
            $"{employee.Code} {email} signed in, device {employee.DeviceUid ?? "(none linked)"}");
    }

    static IResult Profile(Call c) => c.Reply(200, new
    {
        code = c.Me.Code, work_email = c.Me.WorkEmail, job_title = c.Me.JobTitle, name = c.Me.Name,
        personal_phone = c.Me.PersonalPhone, status = c.Me.Status ?? "active", geofences = c.Me.Geofences
    }, $"{c.Me.Name}, geofences {string.Join(", ", c.Me.Geofences.Select(g => $"\"{g.Name}\""))}");

    static IResult SignOut(Call c)
    {
        var token = Token(c.Context);
        var me = token == null ? null : store.Holder(token, forget: true);
        return c.Reply(204, null, me != null ? me.Code + " token forgotten" : token == null ? "without token" : "unknown token");
    }

    static IResult ForgotPassword(Call c)
    {
        var email = Str(c.Body, "email")?.Trim();
        if (string.IsNullOrEmpty(email)) return c.Error(422, "An e-mail address is required.");
        var employee = ByEmail(email);
        if (employee == null) return c.Error(422, $"No employee has the e-mail address {email}.");
        store.Resets.Enqueue((employee.Code, DateTime.UtcNow));
        return c.Reply(200, new { }, $"{email} asked for a password reset (request {store.Resets.Count})");
    }

    // One journal from the app's fields; null and the reason when one is missing or wrong.
    static Journal Build(Employee me, string kind, string latitude, string longitude, string device, string eventAt, long evidence, out string error)
    {
        var latOk = TryNumber(latitude, out var lat) && Math.Abs(lat) <= 90;
        var lngOk = TryNumber(longitude, out var lng) && Math.Abs(lng) <= 180;
        var atOk = TryDate(eventAt, out var at);
        error = kind == null ? "type must be CheckIn or CheckOut."
            : !latOk ? "latitude is missing or invalid."
            : !lngOk ? "longitude is missing or invalid."
            : string.IsNullOrWhiteSpace(device) ? "device_id is missing or empty."
            : !atOk ? "event_at is missing or invalid."
            : null;
        return error != null ? null : new Journal(me.Code, kind, eventAt.Trim(), at, lat, lng, device.Trim(), evidence,
            me.Geofences.FirstOrDefault(g => g.Contains(lat, lng))?.Name ?? "");
    }

    static object View(Journal j) => new { geofence = j.Geofence, type = j.Kind, status = j.Status, event_at = j.EventAt.DateTime };

    static IResult Check(Call c, string kind)
    {
        var form = c.Form;
        if (form == null) return c.Error(422, "A valid multipart/form-data body is expected.");
        var evidence = form.Files.GetFile("evidence")?.Length ?? 0;
        var j = Build(c.Me, kind, form["latitude"], form["longitude"], form["device_id"], form["event_at"], evidence, out var error);
        if (error == null && evidence == 0) error = "The evidence file is missing or empty.";
        if (error != null) return c.Error(422, error);
        store.Journals.Enqueue(j);
        return c.Reply(201, View(j), FormattableString.Invariant(
            $"{kind} at {j.Latitude:F5},{j.Longitude:F5} geofence \"{j.Geofence}\" evidence {evidence} bytes"));
    }

    static IResult Journals(Call c)
    {
        string from = c.Query("start_at"), to = c.Query("end_at");
        DateTimeOffset start = DateTimeOffset.MinValue, end = DateTimeOffset.MaxValue;
        if (!string.IsNullOrEmpty(from) && !TryDate(from, out start) || !string.IsNullOrEmpty(to) && !TryDate(to, out end))
            return c.Error(422, "start_at and end_at must be dates (yyyy-MM-dd).");
        var found = store.Journals.Where(j => j.Employee == c.Me.Code && j.EventAt.Date >= start.Date && j.EventAt.Date <= end.Date).ToList();
        return c.Reply(200, found.OrderBy(j => j.EventAt).Select(View), $"{from ?? "any"}..{to ?? "any"}: {found.Count} journals");
    }

    static IResult Batch(Call c)
    {
        var items = Parse(c.Form?["journals"]);
        if (items.ValueKind != JsonValueKind.Array) return c.Error(422, "journals is missing or is not a JSON array.");
        var built = items.EnumerateArray().Select((item, i) => (journal: Build(c.Me, Pick(new[] { "CheckIn", "CheckOut" }, Str(item, "type")),
            Str(item, "latitude"), Str(item, "longitude"), Str(item, "device_id"), Str(item, "event_at"),
            c.Form.Files.GetFile("evidence_" + i)?.Length ?? 0, out var error), error: $"Journal {i}: {error}")).ToList();
        var bad = built.FirstOrDefault(b => b.journal == null);
        if (bad.error != null) return c.Error(422, bad.error);
        var journals = built.Select(b => b.journal).ToArray();
        foreach (var j in journals) store.Journals.Enqueue(j);
        return c.Reply(201, new { count = journals.Length }, $"{journals.Length} journals: "
            + string.Join("; ", journals.Select(j => $"{j.Kind} {Clock(j.EventAt.DateTime)} \"{j.Geofence}\" {j.EvidenceBytes} bytes")));
    }

    static IResult Absences(Call c)
    {
        var found = store.Absences.Where(a => a.Employee == c.Me.Code).ToList();
        return c.Reply(200, found, $"{found.Count} absences");
    }

    static IResult NewAbsence(Call c)
    {
        string text = Str(c.Body, "absence_type"), type = Pick(AbsenceTypes, text), reason = Str(c.Body, "reason")?.Trim();
        var datesOk = TryDate(Str(c.Body, "start_at"), out var start) & TryDate(Str(c.Body, "end_at"), out var end);
        var error = type == null ? $"Unknown absence type \"{text}\"; expected one of {string.Join(", ", AbsenceTypes)}."
            : string.IsNullOrEmpty(reason) ? "A reason is required."
            : !datesOk ? "start_at and end_at must be dates."
            : end < start ? "end_at is before start_at."
            : null;
        if (error != null) return c.Error(422, error);
        var (id, now) = (store.NextId(), DateTime.UtcNow);
        var absence = new Absence
        {
            Id = id, Employee = c.Me.Code, Type = type, StartAt = start.DateTime, EndAt = end.DateTime, Reason = reason,
            CreatedAt = now, UpdatedAt = now
        };
        store.Absences.Enqueue(absence);
        return c.Reply(201, absence, $"absence {id} {type} {Clock(start.DateTime)}..{Clock(end.DateTime)} \"{reason}\"");
    }

    static IResult AbsenceRequests(Call c)
    {
        var status = Pick(new[] { "Pending", "Approved", "Rejected" }, c.Query("status"));
        if (status == null) return c.Error(422, "status must be Pending, Approved or Rejected.");
        var found = store.Absences.Where(a => a.Status == status).ToList();
        return c.Reply(200, found, $"{found.Count} {status} absence requests of all employees");
    }

    static IResult SetAbsenceStatus(Call c)
    {
        var id = c.Context.Request.RouteValues["id"]?.ToString();
        var absence = store.Absences.FirstOrDefault(a => a.Id.ToString() == id);
        var status = Pick(new[] { "Approved", "Rejected" }, Str(c.Body, "status"));
        if (absence == null) return c.Error(404, $"No absence request has the id {id}.");
        if (status == null) return c.Error(422, "status must be Approved or Rejected.");
        (absence.Status, absence.UpdatedAt) = (status, DateTime.UtcNow);
        return c.Reply(200, absence, $"absence {id} of {absence.Employee} {status}");
    }

    static IResult Users(Call c)
    {
        var query = c.Query("query")?.Trim() ?? "";
        bool Has(string field) => (field ?? "").Contains(query, StringComparison.OrdinalIgnoreCase);
        var found = store.Users.Where(u => Has(u.FirstName) || Has(u.LastName) || Has(u.Email)).ToList();
        return c.Reply(200, found, $"query \"{query}\": {found.Count} of {store.Users.Count} users");
    }

    static IResult NewMessage(Call c)
    {
        var receiverOk = int.TryParse(Str(c.Body, "receiver_id"), out var receiverId);
        var receiver = store.Users.FirstOrDefault(u => u.Id == receiverId.ToString());
        var content = Str(c.Body, "content");
        var error = !receiverOk ? "receiver_id is missing or invalid."
            : receiverId != 0 && receiver == null ? $"Unknown receiver {receiverId}."
            : string.IsNullOrWhiteSpace(content) ? "The message content is empty."
            : null;
        if (error != null) return c.Error(422, error);
        int.TryParse(store.Users.FirstOrDefault(u => u.EmployeeId == c.Me.Code)?.Id, out var senderId);
        var message = new
        {
            id = store.NextId(), sender_id = senderId, receiver_id = receiverId,
            topic = Str(c.Body, "topic") ?? "", content, created_at = DateTime.UtcNow
        };
        store.Messages.Enqueue((c.Me.Code, message));
        var to = receiver == null ? $"all {store.Users.Count} users" : $"{receiver.Id} {receiver.FirstName} {receiver.LastName}";
        return c.Reply(201, message, $"message {message.id} to {to}, topic \"{message.topic}\", {content.Length} chars");
    }

    static IResult NewPetition(Call c)
    {
        var reason = Str(c.Body, "reason")?.Trim();
        var dateOk = TryDate(Str(c.Body, "date"), out var date);
        var error = string.IsNullOrEmpty(reason) ? "A reason is required." : !dateOk ? "date is missing or invalid." : null;
        if (error != null) return c.Error(422, error);
        var petition = new { id = store.NextId(), topic = Str(c.Body, "topic"), reason, date = date.DateTime, status = "Pending" };
        store.Petitions.Enqueue((c.Me.Code, petition));
        return c.Reply(201, petition, $"shift change petition {petition.id} for {Clock(date.DateTime)}, topic {petition.topic}, \"{reason}\"");
    }
}
