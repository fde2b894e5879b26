/*
 * Builds one Autofac container for the app and exposes it through static Resolve methods.
 * Initialize must run before any Resolve, since Container is null until then. Calling Initialize
 * again replaces the container.
 */
using Autofac;
using VALSANEX.CheckIn.Api;
using VALSANEX.CheckIn.Database;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.ViewModels;
using VALSANEX.CheckIn.ViewModels.Popups;
using System;

namespace VALSANEX.CheckIn
{
	public static class DependencyContainer
	{
		private static IContainer Container { get; set; }

		public static void Initialize<T>(T environmentSettings) where T : class
		{
			var builder = new ContainerBuilder();

			// The caller's settings object is registered under its own type T, so it is resolved
			// by that type.
			builder.RegisterInstance(environmentSettings).SingleInstance();

			// These types are created once and shared by every resolve.
			builder.RegisterType<CacheProvider>().SingleInstance();
			builder.RegisterType<JournalsManager>().SingleInstance();
			builder.RegisterType<SessionManager>().SingleInstance();

			// Without SingleInstance, each resolve of Journals builds a new object.
			builder.RegisterType<Journals>();
			builder.RegisterType<Employees>().SingleInstance();
			builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();

			builder.RegisterType<Synchronize>().SingleInstance();

			// View models get a new instance on each resolve, so their state is not shared between
			// resolves.
			builder.RegisterType<AbsencesViewModel>();
			builder.RegisterType<AbsenceTypesViewModel>();
			builder.RegisterType<CalendarViewModel>();
			builder.RegisterType<ContactsViewModel>();
			builder.RegisterType<ForgotPasswordViewModel>();
			builder.RegisterType<GeofencesViewModel>();
			builder.RegisterType<JournalCheckViewModel>();
			builder.RegisterType<JournalsViewModel>();
			builder.RegisterType<ManagementViewModel>();
			builder.RegisterType<MasterDetailViewModel>();
			builder.RegisterType<MessageGlobalViewModel>();
			builder.RegisterType<MessageViewModel>();
			builder.RegisterType<MenuViewModel>();
			builder.RegisterType<AbsencesViewModel>();
			builder.RegisterType<ProfileViewModel>();
			builder.RegisterType<ReportsViewModel>();
			builder.RegisterType<ServerConfigurationViewModel>();
			builder.RegisterType<ShiftChangePetitionViewModel>();
			builder.RegisterType<SignInviewModel>();

			Container = builder.Build();
		}

		public static T Resolve<T>() where T : class =>
			Container.Resolve<T>();

		public static object Resolve(Type type) =>
			Container.Resolve(type);
	}
}
