// Stand-in for the attendance REST server (and the error-report intake), written from the app's API calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace Server;

public class Coordinate
{
    [JsonPropertyName("lat")] public double Lat;
    [JsonPropertyName("lng")] public double Lng;
}

public class Geofence
{
    [JsonPropertyName("name")] public string Name;
    [JsonPropertyName("coordinates")] public List<Coordinate> Coordinates = new();

    // Ray casting on (lat, lng): an odd number of edges crossed by a ray from the point means inside.
    public bool Contains(double lat, double lng)
    {
        var inside = false;
        var p = Coordinates;
        for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            if ((p[i].Lat > lat) != (p[j].Lat > lat) && lng < (p[j].Lng - p[i].Lng) * (lat - p[i].Lat) / (p[j].Lat - p[i].Lat) + p[i].Lng)
                inside = !inside;
        return inside;
    }
}

public class Employee
{
    [JsonPropertyName("code")] public string Code;
    [JsonPropertyName("email")] public string Email;
    [JsonPropertyName("password")] public string Password;
    [JsonPropertyName("name")] public string Name;
    [JsonPropertyName("job_title")] public string JobTitle;
    [JsonPropertyName("work_email")] public string WorkEmail;
    [JsonPropertyName("personal_phone")] public string PersonalPhone;
    [JsonPropertyName("status")] public string Status;
    [JsonPropertyName("device_uid")] public string DeviceUid;
    [JsonPropertyName("geofences")] public List<Geofence> Geofences = new();
}

public class User
{
    [JsonPropertyName("user_uid")] public string Id;
    [JsonPropertyName("user_firstname")] public string FirstName;
    [JsonPropertyName("user_lastname")] public string LastName;
    [JsonPropertyName("user_account")] public string Account;
    [JsonPropertyName("user_email")] public string Email;
    [JsonPropertyName("user_phone")] public string Phone;
    [JsonPropertyName("user_lang")] public string Language;
    [JsonPropertyName("employee_uid")] public string EmployeeId;
}

// An absence request; the employee's code comes from the token, or from the data file for the seeded ones.
public class Absence
{
    [JsonPropertyName("id")] public int Id;
    [JsonPropertyName("employee")] public string Employee;
    [JsonPropertyName("absence_type")] public string Type;
    [JsonPropertyName("start_at")] public DateTime StartAt;
    [JsonPropertyName("end_at")] public DateTime EndAt;
    [JsonPropertyName("reason")] public string Reason;
    [JsonPropertyName("status")] public string Status = "Pending";
    [JsonPropertyName("comments")] public string Comments = "";
    [JsonPropertyName("created_at")] public DateTime CreatedAt;
    [JsonPropertyName("updated_at")] public DateTime UpdatedAt;
}

public record Journal(string Employee, string Kind, string EventText, DateTimeOffset EventAt, double Latitude, double Longitude,
    string DeviceId, long EvidenceBytes, string Geofence, string Status = "Pending");

// The data file plus all the app has sent since start-up (records kept as answered); in memory only, tokens too.
public class Store
{
    [JsonPropertyName("employees")] public List<Employee> Employees = new();
    [JsonPropertyName("users")] public List<User> Users = new();
    [JsonPropertyName("absences")] public ConcurrentQueue<Absence> Absences = new();

    public readonly ConcurrentQueue<Journal> Journals = new();
    public readonly ConcurrentQueue<(string Employee, object Record)> Messages = new(), Petitions = new(), Resets = new();
    readonly ConcurrentDictionary<string, Employee> tokens = new();
    int lastId;

    // The data file, its absence requests numbered from 1.
    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Http.Json);
        foreach (var absence in store.Absences) absence.Id = store.NextId();
        return store;
    }

    public int NextId() => Interlocked.Increment(ref lastId);

    public string NewToken(Employee employee)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
        tokens[token] = employee;
        return token;
    }

    public Employee Holder(string token, bool forget = false) =>
        (forget ? tokens.TryRemove(token, out var employee) : tokens.TryGetValue(token, out employee)) ? employee : null;
}
