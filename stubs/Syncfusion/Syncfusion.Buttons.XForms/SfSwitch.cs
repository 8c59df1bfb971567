// Stand-in for Syncfusion.XForms.Buttons.SfSwitch, its settings and SwitchStateChangedEventArgs
// (Syncfusion.Buttons.XForms, licensed): an on/off switch drawn as a Xamarin.Forms Switch, which goes to the
// visual state "On" or "Off" so a style can set its colours.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// Look of the switch.
    /// </summary>
    public enum VisualType
    {
        /// <summary>
        /// The platform's own look.
        /// </summary>
        Default
    }

    /// <summary>
    /// Marks switch settings meant for the "on" state.
    /// </summary>
    public sealed class OnState
    {
    }

    /// <summary>
    /// Marks switch settings meant for the "off" state.
    /// </summary>
    public sealed class OffState
    {
    }

    /// <summary>
    /// Colours of a switch's thumb and track.
    /// </summary>
    public abstract class SwitchSettings : BindableObject
    {
        /// <summary>
        /// Backs <see cref="ThumbBorderColor"/>.
        /// </summary>
        public static readonly BindableProperty ThumbBorderColorProperty =
            BindableProperty.Create(nameof(ThumbBorderColor), typeof(Color), typeof(SwitchSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="ThumbColor"/>.
        /// </summary>
        public static readonly BindableProperty ThumbColorProperty =
            BindableProperty.Create(nameof(ThumbColor), typeof(Color), typeof(SwitchSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="TrackBorderColor"/>.
        /// </summary>
        public static readonly BindableProperty TrackBorderColorProperty =
            BindableProperty.Create(nameof(TrackBorderColor), typeof(Color), typeof(SwitchSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="TrackColor"/>.
        /// </summary>
        public static readonly BindableProperty TrackColorProperty =
            BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(SwitchSettings), Color.Default);

        /// <summary>
        /// Colour of the thumb's outline.
        /// </summary>
        public Color ThumbBorderColor
        {
            get => (Color)GetValue(ThumbBorderColorProperty);
            set => SetValue(ThumbBorderColorProperty, value);
        }

        /// <summary>
        /// Colour of the thumb.
        /// </summary>
        public Color ThumbColor
        {
            get => (Color)GetValue(ThumbColorProperty);
            set => SetValue(ThumbColorProperty, value);
        }

        /// <summary>
        /// Colour of the track's outline.
        /// </summary>
        public Color TrackBorderColor
        {
            get => (Color)GetValue(TrackBorderColorProperty);
            set => SetValue(TrackBorderColorProperty, value);
        }

        /// <summary>
        /// Colour of the track.
        /// </summary>
        public Color TrackColor
        {
            get => (Color)GetValue(TrackColorProperty);
            set => SetValue(TrackColorProperty, value);
        }
    }

    /// <summary>
    /// Switch colours for the state named by <typeparamref name="TState"/> (<see cref="OnState"/> or
    /// <see cref="OffState"/>).
    /// </summary>
    public class DefaultSwitchSettings<TState> : SwitchSettings
    {
    }

    /// <summary>
    /// Tells the new state of a switch.
    /// </summary>
    public class SwitchStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the state <paramref name="newValue"/>.
        /// </summary>
        public SwitchStateChangedEventArgs(bool? newValue)
        {
            NewValue = newValue;
        }

        /// <summary>
        /// The new state: on, off, or null for indeterminate.
        /// </summary>
        public bool? NewValue { get; }
    }

    /// <summary>
    /// An on/off switch. It shows a Xamarin.Forms Switch (toggling it changes <see cref="IsOn"/>);
    /// <see cref="Toggle"/> does what a tap does.
    /// </summary>
    public class SfSwitch : ContentView
    {
        /// <summary>
        /// Backs <see cref="IsOn"/>.
        /// </summary>
        public static readonly BindableProperty IsOnProperty =
            BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfSwitch)b).OnIsOnChanged());

        /// <summary>
        /// Backs <see cref="VisualType"/>.
        /// </summary>
        public static readonly BindableProperty VisualTypeProperty =
            BindableProperty.Create(nameof(VisualType), typeof(VisualType), typeof(SfSwitch), VisualType.Default);

        /// <summary>
        /// Backs <see cref="SwitchSettings"/>.
        /// </summary>
        public static readonly BindableProperty SwitchSettingsProperty =
            BindableProperty.Create(nameof(SwitchSettings), typeof(SwitchSettings), typeof(SfSwitch), null,
                propertyChanged: (b, o, n) => ((SfSwitch)b).ApplySettings());

        private readonly Switch _switch = new Switch();

        /// <summary>
        /// Creates the switch, off.
        /// </summary>
        public SfSwitch()
        {
            _switch.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            _switch.Toggled += (sender, e) =>
            {
                if (e.Value != (IsOn == true))
                {
                    IsOn = e.Value;
                }
            };
            Content = _switch;
            UpdateVisualState();
        }

        /// <summary>
        /// Raised whenever <see cref="IsOn"/> changes, by a tap or by code.
        /// </summary>
        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        /// <summary>
        /// On, off, or null for indeterminate.
        /// </summary>
        public bool? IsOn
        {
            get => (bool?)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }

        /// <summary>
        /// Look of the switch.
        /// </summary>
        public VisualType VisualType
        {
            get => (VisualType)GetValue(VisualTypeProperty);
            set => SetValue(VisualTypeProperty, value);
        }

        /// <summary>
        /// Colours of the thumb and track, usually set per visual state ("On", "Off") by a style.
        /// </summary>
        public SwitchSettings SwitchSettings
        {
            get => (SwitchSettings)GetValue(SwitchSettingsProperty);
            set => SetValue(SwitchSettingsProperty, value);
        }

        /// <summary>
        /// Does what a tap does: flips the switch (nothing while disabled).
        /// </summary>
        public void Toggle()
        {
            if (IsEnabled)
            {
                IsOn = IsOn != true;
            }
        }

        /// <summary>
        /// Re-enters the current state when a style brings its visual state groups.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == VisualStateManager.VisualStateGroupsProperty.PropertyName)
            {
                UpdateVisualState();
            }
        }

        private void OnIsOnChanged()
        {
            _switch.IsToggled = IsOn == true;
            UpdateVisualState();
            StateChanged?.Invoke(this, new SwitchStateChangedEventArgs(IsOn));
        }

        private void UpdateVisualState()
        {
            VisualStateManager.GoToState(this, IsOn == true ? "On" : "Off");
        }

        private void ApplySettings()
        {
            var settings = SwitchSettings;
            if (settings == null)
            {
                return;
            }

            _switch.ThumbColor = settings.ThumbColor;
            _switch.OnColor = settings.TrackColor;
        }
    }
}
