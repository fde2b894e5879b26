// Stand-in for the TouchEffect library (no registry here serves it): only the members the app uses.
// Holds the attached values XAML sets; the phone stand-in runs the command itself.
using System.Windows.Input;
using Xamarin.Forms;

namespace TouchEffect
{
    /// <summary>
    /// Unlike the TouchEffect library, nothing here reacts to touch: the pressed colour and opacity
    /// are only stored.
    /// </summary>
    public static class TouchEff
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached(
            "Command", typeof(ICommand), typeof(TouchEff), null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached(
            "CommandParameter", typeof(object), typeof(TouchEff), null);

        public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.CreateAttached(
            "PressedBackgroundColor", typeof(Color), typeof(TouchEff), Color.Default);

        public static readonly BindableProperty PressedOpacityProperty = BindableProperty.CreateAttached(
            "PressedOpacity", typeof(double), typeof(TouchEff), 1.0);

        public static ICommand GetCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(BindableObject bindable)
        {
            return bindable.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(BindableObject bindable, object value)
        {
            bindable.SetValue(CommandParameterProperty, value);
        }

        public static Color GetPressedBackgroundColor(BindableObject bindable)
        {
            return (Color)bindable.GetValue(PressedBackgroundColorProperty);
        }

        public static void SetPressedBackgroundColor(BindableObject bindable, Color value)
        {
            bindable.SetValue(PressedBackgroundColorProperty, value);
        }

        public static double GetPressedOpacity(BindableObject bindable)
        {
            return (double)bindable.GetValue(PressedOpacityProperty);
        }

        public static void SetPressedOpacity(BindableObject bindable, double value)
        {
            bindable.SetValue(PressedOpacityProperty, value);
        }
    }
}
