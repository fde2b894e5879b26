// Stand-in for the phone and its Xamarin.Forms platform: starts the app on its UI loop, shows what
// is on top as text, takes the user's commands (tap, type, pick, back, ...) and answers to alerts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using TouchEffect;
using VALSANEX.CheckIn.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Calendar = Xamarin.Plugin.Calendar.Controls.Calendar;

namespace Host
{
    public sealed class Phone : IDisposable
    {
        private static readonly object Subscriber = new object();
        private static bool platformReady;
        private static volatile Phone current;

        private readonly UiLoop loop;
        private readonly TextWriter output;
        private readonly List<string> alerts = new List<string>();
        private readonly List<(string Line, Func<string, string> Answer)> pending = new List<(string, Func<string, string>)>();
        private List<Element> targets = new List<Element>();
        private string loading;

        private Phone(UiLoop loop, TextWriter output)
        {
            this.loop = loop;
            this.output = output;
        }

        public Application App { get; private set; }

        /// <summary>Idle time of the UI loop that counts as settled.</summary>
        public int SettleMilliseconds { get; set; } = 1500;

        /// <summary>Every alert, prompt and action sheet seen, as "title: message".</summary>
        public IReadOnlyList<string> Alerts
        {
            get { lock (alerts) { return alerts.ToArray(); } }
        }

        /// <summary>Starts the app (again, as after a restart, if one runs) on its own UI loop and waits until it settles.</summary>
        public static Phone Start(string dataFolder = null, TextWriter output = null)
        {
            return Start(dataFolder, output, null, 1500);
        }

        /// <summary>As Start, on a loop that the caller runs (the console program's main thread).</summary>
        public static Phone Start(string dataFolder, TextWriter output, UiLoop loop, int settleMilliseconds)
        {
            if (dataFolder != null)
            {
                Environment.SetEnvironmentVariable("CHECKIN_DATA", dataFolder);
            }

            // A restart: the old app's pending work ends with its loop. On a phone that is a new process;
            // here the app's classes stay loaded, so the upload it left waiting no longer counts as running.
            current?.Stop();
            typeof(VALSANEX.CheckIn.Database.Synchronize)
                .GetField("inProcess", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, false);

            if (loop == null)
            {
                loop = new UiLoop();
                loop.StartThread();
            }

            var phone = new Phone(loop, output) { SettleMilliseconds = settleMilliseconds };
            current = phone;
            loop.AfterEach = phone.EnablePages;
            loop.Unhandled = error => phone.Print($"EXCEPTION: {error.GetType().FullName}: {error.Message}");

            loop.Invoke(() =>
            {
                SetUpPlatform();

                // A new phone shows no popup left open by the app before it.
                foreach (var popup in PopupNavigation.Instance.PopupStack.ToList())
                {
                    PopupNavigation.Instance.RemovePageAsync(popup);
                }

                phone.App = new VALSANEX.CheckIn.App();
                phone.App.SendStart();
                return true;
            });

            phone.Settle();
            return phone;
        }

        // Once per process; what the platform reports goes to the phone running now.
        private static void SetUpPlatform()
        {
            if (platformReady)
            {
                return;
            }

            platformReady = true;
            Device.PlatformServices = new PlatformServices(() => current?.loop, text => current?.Print(text));
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IGeolocationAccuracy, GeolocationAccuracyService>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => current?.OnAlert(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, args) => current?.OnPrompt(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => current?.OnActionSheet(args));
            UserDialogs.LoadingChanged += text => current?.OnLoading(text);
        }

        /// <summary>
        /// Waits until the UI loop is idle for the settle time, at most five seconds: a screen that
        /// changes every second (a countdown) is shown as it is then.
        /// </summary>
        public void Settle()
        {
            if (!loop.WaitSettled(TimeSpan.FromMilliseconds(SettleMilliseconds), TimeSpan.FromSeconds(5)))
            {
                Print("(still changing)");
            }
        }

        /// <summary>The screen as numbered text lines (the commands refer to the numbers), then open alerts.</summary>
        public string Screen()
        {
            return loop.Invoke(() =>
            {
                EnablePages();
                var screen = new ScreenText();
                var popups = PopupNavigation.Instance.PopupStack;
                screen.Draw(popups.Count > 0 ? popups[popups.Count - 1] : Chain().LastOrDefault());

                lock (alerts)
                {
                    if (loading != null)
                    {
                        screen.Line($"(loading: {loading})");
                    }

                    pending.ForEach(alert => screen.Line("pending " + alert.Line));
                }

                targets = screen.Targets;
                return screen.Text;
            });
        }

        /// <summary>Runs one command line, waits until the app settles and returns the new screen.</summary>
        public string Run(string command)
        {
            var rest = (command ?? string.Empty).Trim();
            var verb = Word(ref rest);
            string error = null;

            if (verb == "wait")
            {
                if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                {
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                }
                else
                {
                    error = "wait takes a number of seconds";
                }
            }
            else if (verb == "quit")
            {
                Dispose();
                return string.Empty;
            }
            else if (verb != "show")
            {
                error = loop.Invoke(() => Execute(verb, rest));
            }

            Settle();
            return (error == null ? string.Empty : "error: " + error + Environment.NewLine) + Screen();
        }

        public void Dispose()
        {
            Stop();
        }

        public void Stop()
        {
            loop.Stop();
        }

        // Runs on the UI loop; returns an error text or null.
        private string Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    // Only a TouchEff command counts as a tap here. A Button's Clicked or Command,
                    // or a TapGestureRecognizer on the element, is not run, although a finger on a
                    // real phone would run them.
                    var view = Target(ref rest) as View;
                    var command = view == null ? null : TouchEff.GetCommand(view);
                    var parameter = view == null ? null : TouchEff.GetCommandParameter(view);

                    if (command == null)
                    {
                        return "no tappable element with that number";
                    }

                    if (!command.CanExecute(parameter))
                    {
                        return "it cannot be tapped now";
                    }

                    command.Execute(parameter);
                    return null;
                case "type":
                    var input = Target(ref rest) as InputView;

                    if (input == null)
                    {
                        return "no entry with that number";
                    }

                    // Sets the whole text at once, so TextChanged fires once rather than once per
                    // key. For a SearchBar, the search runs right away, as if the search key had
                    // been pressed.
                    input.Text = rest;

                    if (input is SearchBar search && (search.SearchCommand?.CanExecute(search.SearchCommandParameter) ?? false))
                    {
                        search.SearchCommand.Execute(search.SearchCommandParameter);
                    }

                    return null;
                case "pick":
                    return Pick(Target(ref rest), rest);
                case "menu":
                    var menu = Chain().OfType<MasterDetailPage>().LastOrDefault();

                    if (menu == null)
                    {
                        return "no menu on this screen";
                    }

                    menu.IsPresented = !menu.IsPresented;
                    return null;
                case "back":
                    return Back();
                case "answer":
                    return Answer(rest);
                case "network" when rest == "on" || rest == "off":
                    Connectivity.SetNetworkAccess(rest == "on" ? NetworkAccess.Internet : NetworkAccess.None);
                    return null;
                default:
                    return $"unknown command '{verb} {rest}' (tap N, type N text, pick N value, menu, back, answer text, network on|off, wait S, show, quit)";
            }
        }

        private static string Pick(Element target, string value)
        {
            var isDay = DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day);

            switch (target)
            {
                case Picker picker:
                    var index = picker.Items.ToList().FindIndex(item => Same(item, value));

                    if (index < 0 && (!int.TryParse(value, out index) || index < 0 || index >= picker.Items.Count))
                    {
                        return $"no item '{value}' in {{{string.Join("|", picker.Items)}}}";
                    }

                    picker.SelectedIndex = index;
                    return null;
                case DatePicker date when isDay:
                    date.Date = day;
                    return null;
                case Calendar calendar when isDay:
                    calendar.SelectedDate = day;
                    return null;
                case DatePicker _:
                case Calendar _:
                    return "a date is written yyyy-MM-dd";
                default:
                    return "no picker, date or calendar with that number";
            }
        }

        private string Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;

            if (popups.Count > 0)
            {
                // Unlike the hardware back button, this removes the top popup or pops the page
                // without calling the page's OnBackButtonPressed, so a page cannot refuse to go
                // back.
                Watch(PopupNavigation.Instance.RemovePageAsync(popups[popups.Count - 1]));
                return null;
            }

            var stack = Chain().OfType<NavigationPage>().LastOrDefault(page => page.Navigation.NavigationStack.Count > 1);

            if (stack == null)
            {
                return "nothing to go back to";
            }

            Watch(stack.PopAsync());
            return null;
        }

        // The oldest open alert takes the answer.
        private string Answer(string text)
        {
            lock (alerts)
            {
                if (pending.Count == 0)
                {
                    return "no alert to answer";
                }

                var error = pending[0].Answer(text);

                if (error == null)
                {
                    pending.RemoveAt(0);
                }

                return error;
            }
        }

        private void OnAlert(AlertArguments args)
        {
            var buttons = string.Join("/", new[] { args.Accept, args.Cancel }.Where(button => button != null));

            Show(args.Title, args.Message, buttons, answer =>
            {
                var yes = Same(answer, "yes") || Same(answer, args.Accept);
                var no = Same(answer, "no") || Same(answer, args.Cancel);

                if (args.Accept != null && args.Cancel != null && !yes && !no)
                {
                    return $"answer yes ({args.Accept}) or no ({args.Cancel})";
                }

                // With a single button any answer presses it.
                args.SetResult(args.Cancel == null || (args.Accept != null && yes));
                return null;
            });
        }

        private void OnPrompt(PromptArguments args)
        {
            Show(args.Title, args.Message, $"{args.Accept}/{args.Cancel}", answer =>
            {
                // Text equal to the cancel label, ignoring case and surrounding spaces, counts as
                // pressing cancel and gives null. Any other text is returned as entered, so that
                // label itself can never be submitted as input.
                args.SetResult(Same(answer, args.Cancel) ? null : answer);
                return null;
            });
        }

        private void OnActionSheet(ActionSheetArguments args)
        {
            var buttons = args.Buttons?.ToList() ?? new List<string>();
            var choices = buttons.Append(args.Destruction).Append(args.Cancel).Where(button => button != null).ToList();

            Show(args.Title, string.Join("|", buttons), $"{args.Destruction}/{args.Cancel}", answer =>
            {
                var choice = choices.FirstOrDefault(button => Same(answer, button));

                if (choice == null)
                {
                    return "answer one of " + string.Join(", ", choices);
                }

                args.SetResult(choice);
                return null;
            });
        }

        private void Show(string title, string message, string buttons, Func<string, string> answer)
        {
            var line = $"ALERT: {title}: {message} [{buttons}]";

            lock (alerts)
            {
                alerts.Add($"{title}: {message}");
                pending.Add((line, answer));
            }

            Print(line);
        }

        private void OnLoading(string text)
        {
            lock (alerts)
            {
                loading = text;
            }

            Print(text == null ? "LOADING done" : "LOADING: " + text);
        }

        /// <summary>The pages from the main page (or the top modal page) down to the one shown.</summary>
        private IEnumerable<Page> Chain()
        {
            var page = App?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App?.MainPage;

            while (page != null)
            {
                yield return page;

                page = page is NavigationPage navigation ? navigation.CurrentPage
                    : page is MasterDetailPage masterDetail ? (masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail)
                    : null;
            }
        }

        /// <summary>
        /// Marks every page the phone shows as platform-enabled, as a renderer would; Xamarin.Forms
        /// holds back a page's alerts until then. Runs after each UI work item.
        /// </summary>
        private void EnablePages()
        {
            var pages = new List<Page>();
            Collect(App?.MainPage, pages);

            foreach (var page in App?.MainPage?.Navigation.ModalStack ?? Array.Empty<Page>())
            {
                Collect(page, pages);
            }

            pages.AddRange(PopupNavigation.Instance.PopupStack);
            pages.Where(page => !page.IsPlatformEnabled).ToList().ForEach(page => page.IsPlatformEnabled = true);
        }

        private static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
            {
                return;
            }

            pages.Add(page);

            if (page is NavigationPage navigation)
            {
                navigation.Navigation.NavigationStack.ToList().ForEach(child => Collect(child, pages));
            }
            else if (page is MasterDetailPage masterDetail)
            {
                Collect(masterDetail.Master, pages);
                Collect(masterDetail.Detail, pages);
            }
        }

        private Element Target(ref string rest)
        {
            var number = Word(ref rest);
            return int.TryParse(number, out var n) && n >= 1 && n <= targets.Count ? targets[n - 1] : null;
        }

        private void Watch(Task task)
        {
            task.ContinueWith(done => Print("EXCEPTION: " + done.Exception?.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
        }

        private void Print(string line)
        {
            if (output != null)
            {
                lock (output)
                {
                    output.WriteLine(line);
                    output.Flush();
                }
            }
        }

        private static string Word(ref string text)
        {
            var space = text.IndexOf(' ');
            var word = space < 0 ? text : text.Substring(0, space);
            text = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
            return word;
        }

        private static bool Same(string a, string b)
        {
            return b != null && string.Equals(a?.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
