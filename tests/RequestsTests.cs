using System;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;
using static Tests.Phones;

namespace Tests
{
    /// <summary>
    /// Absences, calendar and shift change petitions, contacts and messages, management and reports.
    /// </summary>
    [Collection("server")]
    public class RequestsTests
    {
        private readonly ServerFixture server;

        public RequestsTests(ServerFixture server)
        {
            this.server = server;
        }

        private static Phone Screen(string menuItem, string view)
        {
            var phone = SignedIn();
            phone.Run("menu");
            Tap(phone, menuItem);
            Until(phone, view);
            return phone;
        }

        [Fact]
        public void AnAbsenceRequestReachesTheServerAndTheHistoryListsIt()
        {
            using (var phone = Screen("Ausencias", "== AbsencesView"))
            {
                Tap(phone, "Enviar");
                UntilAlert(phone, "Elige el tipo de ausencia y escribe el motivo.");
                phone.Run("answer ok");

                Tap(phone, "Tipo de ausencia");
                Until(phone, "== AbsenceTypesView");
                Tap(phone, "Sick Time");
                Until(phone, "Tipo de ausencia Sick Time");
                Tap(phone, "Fin");
                phone.Run($"answer {DateTime.Today.AddDays(2):yyyy-MM-dd}");
                Type(phone, "(Motivo)", "Flu and fever");
                Tap(phone, "Enviar");
                UntilAlert(phone, "Solicitud de ausencia enviada.");
                phone.Run("answer ok");
                Assert.True(server.Saw("POST /api/v1/absences", "Sick_Time", DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), "Flu and fever"));

                Tap(phone, "Historial");
                var screen = Until(phone, "Reason: Flu and fever");
                Assert.Contains("Pending", screen);
            }
        }

        [Fact]
        public void TheCalendarShowsTheDaysJournalsAndTimesAndSendsAShiftChangePetition()
        {
            using (var phone = SignedIn())
            {
                Tap(phone, "Entrada");
                Tap(phone, "Tomar foto");
                Tap(phone, "Enviar");
                UntilAlert(phone, "Entrada registrada.");
                phone.Run("answer ok");

                phone.Run("menu");
                Tap(phone, "Calendario");
                var screen = Until(phone, "Main Office");
                Assert.Contains(DateTime.Now.ToString("dd/MM/yyyy"), screen);
                Assert.Matches(@"Entrada\n\d\d:\d\d", screen);

                Pick(phone, "calendar:", DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd"));
                Until(phone, "(no rows)");
                Tap(phone, "Late");

                Tap(phone, "Cambiar turno");
                Type(phone, "(Asunto)", "Night shift");
                Type(phone, "(Motivo)", "Doctor appointment");
                Tap(phone, "Guardar");
                UntilAlert(phone, "Petition sent!");
                Assert.True(server.Saw("shift_change_petitions", "Night shift", "Doctor appointment"));
            }
        }

        [Fact]
        public void ContactsAreSearchedAndMessagesReachOneUserAndAll()
        {
            using (var phone = Screen("Contactos", "Jorge"))
            {
                Type(phone, "(Nombre)", "mar");
                var screen = Until(phone, "Marta");
                Assert.DoesNotContain("Jorge", screen);

                Tap(phone, "image: icon.png");
                Until(phone, "Marta López");
                Type(phone, "(Asunto)", "Meeting");
                Type(phone, "(Contenido)", "See you at ten");
                Tap(phone, "Guardar");
                UntilAlert(phone, "Message sent!");
                phone.Run("answer ok");
                Assert.True(server.Saw("messages", "to 3 Marta López", "Meeting"));

                Tap(phone, "Send message globally");
                Type(phone, "(Asunto)", "Holidays");
                Type(phone, "(Contenido)", "Office closed on Friday");
                Tap(phone, "Guardar");
                Assert.True(server.Saw("messages", "to all", "Holidays"));
            }
        }

        [Fact]
        public void ManagementApprovesARequestedAbsenceOnTheServerAndTheHistoryShowsItApproved()
        {
            var reason = "Dentist " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var phone = Screen("Ausencias", "== AbsencesView"))
            {
                Tap(phone, "Tipo de ausencia");
                Tap(phone, "Personal Time");
                Until(phone, "Tipo de ausencia Personal Time");
                Type(phone, "(Motivo)", reason);
                Tap(phone, "Enviar");
                UntilAlert(phone, "Solicitud de ausencia enviada.");
                phone.Run("answer ok");

                phone.Run("menu");
                Tap(phone, "Gestión");
                var lines = Until(phone, reason).Split('\n');
                var approve = lines.Skip(Array.FindIndex(lines, line => line.Contains(reason))).First(line => line.Contains("Aprobar"));
                phone.Run("tap " + Regex.Match(approve, @"\[(\d+)\]").Groups[1].Value);
                UntilAlert(phone, "Do you want to approve this absence request?");
                phone.Run("answer yes");
                UntilAlert(phone, "Absence approved!");
                phone.Run("answer ok");
                Assert.DoesNotContain(reason, phone.Screen());
                Assert.True(server.Saw("PATCH /api/v1/absences/", "Approved"));

                Tap(phone, "Completadas");
                Tap(phone, "tap: Aprobadas");
                Assert.Matches(reason + "\nApproved", Until(phone, reason));

                phone.Run("menu");
                Tap(phone, "Ausencias");
                Tap(phone, "Historial");
                Assert.Matches(reason + "\nApproved", Until(phone, reason));
            }
        }

        [Fact]
        public void ReportsSwitchBetweenTheirTwoTabs()
        {
            using (var phone = Screen("Informes", "== ReportsView"))
            {
                Assert.DoesNotContain("monodroid 3", phone.Screen());
                Tap(phone, "Informe de personal");
                Until(phone, "monodroid 3");
                Tap(phone, "Mi informe");
                Assert.DoesNotContain("monodroid 3", phone.Screen());
            }
        }
    }
}
