/*
 * Turns a view event into a command call by reflection. Attaching looks the event up by name,
 * builds a delegate to OnEvent of the event's own handler type, and subscribes it; detaching
 * removes that same delegate. The behavior copies its view's binding context and follows its
 * changes, so Command can be bound to the view model.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Behaviors
{
    /// <summary>
    /// Runs Command when the view raises the event named EventName.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            // A behavior does not inherit the binding context, so it follows its view's.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // The event is looked up on the view's runtime type, so events declared on subclasses
            // are found too.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // The delegate is created for the event's exact handler type, which OnEvent fits as
            // long as the event's args derive from EventArgs. It is kept in a field so detaching
            // removes the identical instance.
            handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;

            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // The event args become the command parameter. With no command, or one that refuses,
            // the event does nothing.
            if (Command?.CanExecute(e) == true)
            {
                Command.Execute(e);
            }
        }
    }
}
