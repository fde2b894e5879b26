/*
 * Backs a popup that files a shift change petition. Save sends Topic and Reason through
 * Api.Employees, confirms with an alert and closes the popup, while Cancel closes it directly.
 */
using System;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
  public class ShiftChangePetitionViewModel : BaseViewModel
  {
    private string reason;
    private string topic;
    public ICommand CancelCommand { get; set; }
    public ICommand SaveCommand { get; set; }

    public string Reason
    {
      get => this.reason;
      set => this.SetProperty(ref this.reason, value);
    }

    public string Topic
    {
      get => this.topic;
      set => this.SetProperty(ref this.topic, value);
    }

    private Api.Employees ApiEmployees { get; }

    /// <summary>
    /// Unlike the message popups, this one passes no SessionManager to the base, and nothing here
    /// reads the current employee.
    /// </summary>
    public ShiftChangePetitionViewModel(
        INavigationService navigationService,
        AppSettings appSettings,
        Api.Employees apiEmployees
    )
        : base(navigationService, appSettings)
    {
      this.ApiEmployees = apiEmployees;
    }

    public override void Initialize()
    {
      this.CancelCommand = new Command(async () =>
      {
        await this.NavigationService.PopPopupAsync();
      });
      this.SaveCommand = new Command(async () =>
      {
        try
        {
          this.InProgress = true;
          // Topic and Reason are sent as typed, even when null or empty. Any failure is swallowed,
          // so no alert appears and the popup stays open.
          await this.ApiEmployees.ShiftChangePetitionAsync(this.Topic, this.Reason);
          await this.MainPage.DisplayAlert("Success", "Petition sent!", "OK");
          await this.NavigationService.PopPopupAsync();
          return;
        }
        catch (Exception)
        {
          // ignored
        }
        finally
        {
          this.InProgress = false;
        }
      });
    }
  }
}
