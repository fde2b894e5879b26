/*
 * Drives the whole app through a phone process started by the Phones helpers. Tests send taps,
 * typed text, picks and commands, then wait for screen text or alerts. A shared ServerFixture from
 * the "server" collection answers the app's requests and records what it received. Sessions live
 * in a data folder: reusing one folder in later Start or SignedIn calls shows what survives a
 * restart, while null or a new folder starts clean. Some checks also read the CrossSettings store
 * to see what the app saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Settings;
using Xunit;
using static Tests.Phones;

namespace Tests
{
    /// <summary>
    /// Start, sign in, password, server address, menu, language, profile, sign out, token renewal and
    /// error reports, each run through the app as the phone stand-in joins it.
    /// </summary>
    [Collection("server")]
    public class SessionTests
    {
        /// <summary>
        /// Shared through the xUnit collection, so its records build up across tests; checks look
        /// for one action with one value rather than counting requests.
        /// </summary>
        private readonly ServerFixture server;

        public SessionTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void StartShowsSignInWithoutASessionAndHomeWithAKeptOne()
        {
            var folder = NewDataFolder();
            // Without a saved session the first screen is sign-in; Start waits for the given text,
            // and the phone is disposed straight away.
            Start(folder, "== SignInview").Dispose();

            // SignedIn leaves a session in the folder, which the next start reads to skip sign-in.
            SignedIn(folder).Dispose();

            using (var phone = Start(folder))
            {
                Until(phone, "== JournalsView");
            }
        }

        [Fact]
        public void SignInRefusesAnEmptyFieldAWrongPasswordAndAnUnlinkedDevice()
        {
            // A null folder gives an app with no session, and its labels are in Spanish.
            using (var phone = Start(null, "(Correo)"))
            {
                Tap(phone, "Entrar");
                // Both fields are empty, so the app answers with its own message.
                UntilAlert(phone, "Escribe tu correo y tu contraseña.");

                Type(phone, "(Correo)", "ana@example.com");
                Type(phone, "(Contraseña)", "wrong");
                Tap(phone, "Entrar");
                // The server's error text is shown as sent, in English although the screen is in
                // Spanish.
                UntilAlert(phone, "Invalid e-mail or password.");

                // Entries are now matched by their current content, since typed text replaces the
                // label; the password appears masked as asterisks.
                Type(phone, "entry: ana@example.com", "luis@example.com");
                Type(phone, "entry: ****", "secret2");
                Tap(phone, "Entrar");
                // This account signs in but has no linked device, so the app refuses it and stays
                // on sign-in.
                UntilAlert(phone, "Este empleado no tiene un dispositivo vinculado.");
                Until(phone, "== SignInview");
            }
        }

        [Fact]
        public void ThePasswordIsShownAndHiddenAgain()
        {
            using (var phone = Start(null, "(Contraseña)"))
            {
                Type(phone, "(Contraseña)", "secret1");
                // The first icon reveals the typed password, and the second masks it again.
                Tap(phone, @"\uF06E");
                Until(phone, "entry: secret1");
                Tap(phone, @"\uF070");
                Until(phone, "entry: ****");
            }
        }

        [Fact]
        public void ForgotPasswordSendsTheEmailToTheServer()
        {
            using (var phone = Start(null, "Olvidé mi contraseña"))
            {
                Tap(phone, "Olvidé mi contraseña");
                Type(phone, "(Correo)", "luis@example.com");
                Tap(phone, "Enviar");
                // The check below confirms that the request carried the entered address.
                UntilAlert(phone, "Code Sent to luis@example.com");
                Assert.True(server.Saw("forgot_password", "luis@example.com"));
                // The alert must be answered before the app returns to sign-in.
                phone.Run("answer ok");
                Until(phone, "== SignInview");
            }
        }

        [Fact]
        public void TheSavedServerAddressIsTheOneTheNextRequestsGoToAndIsKept()
        {
            var lines = new List<string>();
            // A second server records into its own list, so the later check proves requests went
            // there and not to the shared fixture.
            var other = ServerFixture.StartServer("http://127.0.0.1:5188", lines);
            try
            {
                var folder = NewDataFolder();
                using (var phone = Start(folder, "Configuración del servidor"))
                {
                    Tap(phone, "Configuración del servidor");
                    // The port field starts with the shared fixture's port.
                    Until(phone, "entry: 5187");
                    Type(phone, "entry: 5187", "5188");
                    // The phone is disposed after saving, and signing in again with the same
                    // folder shows that the address was kept.
                    Tap(phone, "Guardar");
                }

                SignedIn(folder).Dispose();
                Assert.True(ServerFixture.Saw(lines, "sign_in", "ana@example.com"));
            }
            finally
            {
                // Kill(true) stops the extra server and its child processes even when an assertion
                // has failed.
                other.Kill(true);
            }
        }

        [Fact]
        public void AServerThatDoesNotAnswerGivesTheInternalErrorAlert()
        {
            using (var phone = Start(null, "Configuración del servidor"))
            {
                Tap(phone, "Configuración del servidor");
                // Nothing answers on this port, so sign-in fails with the generic error alert.
                Type(phone, "entry: 5187", "5999");
                Tap(phone, "Guardar");
                Type(phone, "(Correo)", "ana@example.com");
                Type(phone, "(Contraseña)", "secret1");
                Tap(phone, "Entrar");
                UntilAlert(phone, "Algo salió mal. Inténtalo de nuevo.");
                Until(phone, "== SignInview");
            }
        }

        [Fact]
        public void TheMenuShowsTheEmployeeAndVersionAndOpensEachScreen()
        {
            using (var phone = SignedIn())
            {
                // Maps each menu label to the screen header expected after tapping it; "Inicio"
                // comes last, so the loop ends on home.
                var screens = new Dictionary<string, string>
                {
                    ["Perfil"] = "== ProfileView",
                    ["Geocercas"] = "== GeofencesView",
                    ["Ausencias"] = "== AbsencesView",
                    ["Calendario"] = "== CalendarView",
                    ["Contactos"] = "== ContactsView",
                    ["Gestión"] = "== ManagementView",
                    ["Informes"] = "== ReportsView",
                    ["Inicio"] = "== JournalsView"
                };

                foreach (var item in screens)
                {
                    // Each round reopens the menu and checks that its header shows the employee's
                    // name and the app version.
                    phone.Run("menu");
                    Until(phone, "Ana García");
                    Until(phone, "v1.0.0");
                    Tap(phone, $" {item.Key}");
                    Until(phone, item.Value);
                }
            }
        }

        [Fact]
        public void AChosenLanguageRebuildsTheScreensAndIsKeptForTheNextStart()
        {
            var folder = NewDataFolder();
            using (var phone = SignedIn(folder))
            {
                phone.Run("menu");
                // Choosing English rebuilds the current screen, so the home header shows its
                // English title.
                Pick(phone, "picker:", "English");
                Until(phone, "== JournalsView: Home");
                phone.Run("menu");
                // The menu's own entries follow the new language too.
                Until(phone, "Sign out");
            }

            using (var phone = Start(folder))
            {
                // A restart with the same folder stays in English, so the choice is stored with
                // the session.
                Until(phone, "== JournalsView: Home");
            }
        }

        [Fact]
        public void TheProfileShowsTheEmployeesFields()
        {
            using (var phone = SignedIn())
            {
                phone.Run("menu");
                Tap(phone, "Perfil");
                // Until returns the screen text once the employee code appears, and the other
                // fields are checked in that same text.
                var screen = Until(phone, "E001");
                Assert.Contains("Developer", screen);
                Assert.Contains("+34 600 000 001", screen);
                Assert.Contains("ana@example.com", screen);
            }
        }

        [Fact]
        public void SignOutReturnsToSignInAndClearsTheSession()
        {
            var folder = NewDataFolder();
            using (var phone = SignedIn(folder))
            {
                phone.Run("menu");
                Tap(phone, "Cerrar sesión");
                Until(phone, "== SignInview");
            }

            // Sign-out removes the stored access token, and a restart with the folder then opens
            // on sign-in.
            Assert.Null(CrossSettings.Current.GetValueOrDefault("AccessToken", null));
            using (var phone = Start(folder, "== SignInview"))
            {
            }
        }

        [Fact]
        public void AnExpiredTokenIsRenewedWithTheStoredCredentials()
        {
            var folder = NewDataFolder();
            SignedIn(folder).Dispose();
            // The password is not kept under this key after sign-in, so renewal cannot rely on it.
            Assert.Null(CrossSettings.Current.GetValueOrDefault("EmployeePassword", null));
            // A made-up token forces the next authorized request to be refused and renewed.
            CrossSettings.Current.AddOrUpdateValue("AccessToken", "expired");

            using (var phone = Start(folder, "== JournalsView"))
            {
                phone.Run("menu");
                Until(phone, "Ana García");
                // Opening the menu shows the employee, which needs the server; by then the stored
                // token has been replaced.
                Assert.NotEqual("expired", CrossSettings.Current.GetValueOrDefault("AccessToken", null));
            }
        }

        [Fact]
        public void ErrorsAreReportedToTheDsn()
        {
            using (var phone = Start(null, "(Correo)"))
            {
                Type(phone, "(Correo)", "luis@example.com");
                Type(phone, "(Contraseña)", "secret2");
                Tap(phone, "Entrar");
                UntilAlert(phone, "dispositivo vinculado");
                // The fixture records error reports under "SENTRY", and this failure appears there
                // by its localization key.
                Assert.True(server.Saw("SENTRY", "Errors.DeviceNotLinked"));
            }
        }
    }
}
