using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Text;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments.Ventilation
{
	/// <summary>
	/// Adapter for the list of selectable control modes; setControlModeData must be called before
	/// the list is shown, since GetView reads it unguarded.
	/// </summary>
	public class ControlModeAdapter : BaseAdapter<ControlMode>
	{
		List<ControlMode> _controlModes;
		Activity _activity;
		Android.App.FragmentManager _fragmentManager;
		EventHandler clickHandler;
		IObservableProperty<ControlModeData> _controlModeData;
		/// <summary>
		/// Grows with every GetView call, recycled views included, so one view can appear more than
		/// once; a click unchecks every entry it holds.
		/// </summary>
		List<RadioButton> radioButtons = new List<RadioButton>();
		/// <summary>
		/// The click handlers each row view got at its last bind, taken off when the view is bound
		/// again for another mode.
		/// </summary>
		Dictionary<View, EventHandler> rowClickHandlers = new Dictionary<View, EventHandler>();
		Dictionary<View, EventHandler> helpClickHandlers = new Dictionary<View, EventHandler>();
		bool isWinter;

		public ControlModeAdapter(Activity activity, List<ControlMode> controlModes, Android.App.FragmentManager fragmentManager, bool isWinter)
		{
			_controlModes = controlModes;
			_activity = activity;
			_fragmentManager = fragmentManager;
			this.isWinter = isWinter;
		}

		public override ControlMode this[int position] => _controlModes[position];

		public override int Count => _controlModes.Count;

		public override long GetItemId(int position)
		{
			return position;
		}

		public void setControlModeData(IObservableProperty<ControlModeData> data)
		{
			_controlModeData = data;
		}

		public void setClickListener(EventHandler handler)
		{
			clickHandler = handler;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The 75 controller does not have the control mode funktion wrapped in punctual, specia and balance
			bool isSpecia = TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("75");

			var currentControlMode = _controlModes[position];
			var view = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.control_mode_list_item, parent, false);
			var controlModeRadioButton = view.FindViewById<RadioButton>(Resource.Id.rb_controlMode);

			radioButtons.Add(controlModeRadioButton);

			var controlModeTitle = view.FindViewById<TextView>(Resource.Id.tv_controlModeTitle);
			var controlModeHelp = view.FindViewById<ImageView>(Resource.Id.iv_controlModeHelp);

			EventHandler oldHandler;
			if (rowClickHandlers.TryGetValue(view, out oldHandler))
				view.Click -= oldHandler;
			if (helpClickHandlers.TryGetValue(view, out oldHandler))
				controlModeHelp.Click -= oldHandler;

			// A recycled view still shows the check and colour of the mode it was bound to before.
			controlModeRadioButton.Checked = false;
			controlModeTitle.SetTextColor(new Color(ContextCompat.GetColor(_activity, Resource.Color.textColor)));

			if (!isSpecia && currentControlMode.Name(_activity).Equals(_controlModeData.Value.ControlMode.Name(_activity)))
			{
				controlModeRadioButton.Checked = true;
			}

			// On a 75 unit the list has one more entry than the unit's mode values: AutoTime is
			// present in the list but not on the unit. Modes at or above AutoTime shift up by one
			// to match list positions, e.g. unit value AutoTime+1 selects list entry AutoTime+2.
			var specialControlMode = _controlModeData.Value.ControlMode;

			if (specialControlMode >= ControlMode.AutoTime)
			{
				specialControlMode += 1;
			}

			if (isSpecia && currentControlMode.Name(_activity).Equals(specialControlMode.Name(_activity)))
			{
				controlModeRadioButton.Checked = true;
			}

			// The row handles clicks, so the radio button must not take the tap itself.
			controlModeRadioButton.Clickable = false;

			controlModeTitle.Text = currentControlMode.Name(_activity);

			if (isSpecia && currentControlMode == ControlMode.AutoTime)
			{
				controlModeTitle.SetTextColor(new Color(ContextCompat.GetColor(_activity, Resource.Color.dratelioHighlightRed)));
			}

			bool isDisabledInWinter = false;

			// Both preventilation modes are shown red and cannot be picked in winter; on a 75 unit
			// this check is skipped.
			if (isWinter && !isSpecia)
			{
				if (currentControlMode == ControlMode.EcoAirIntake || currentControlMode == ControlMode.EcoAirExhaust)
				{
					controlModeTitle.SetTextColor(new Color(ContextCompat.GetColor(_activity, Resource.Color.dratelioHighlightRed)));
					isDisabledInWinter = true;
				}
			}

			if (!isDisabledInWinter)
			{
				// A handler is added each time a view is bound; the one of its previous bind was taken
				// off above.
				EventHandler rowClickHandler = delegate
				{
					// On a 75 unit only a technician can select AutoTime; for others the check
					// state stays as it was.
					if (!isSpecia || currentControlMode != ControlMode.AutoTime || AndroidApplication.CurrentUserRole == UserRole.Technician)
					{
						foreach(RadioButton button in radioButtons)
						{
							button.Checked = false;
						}

						controlModeRadioButton.Checked = !controlModeRadioButton.Checked;
					}

					// Non-technicians get the weekly time program instead of sending AutoTime; a
					// technician sends it like any other mode.
					if (currentControlMode == ControlMode.AutoTime && AndroidApplication.CurrentUserRole != UserRole.Technician)
					{
						if (!isSpecia)
						{
							_fragmentManager.BeginTransaction()
							         .Replace(Resource.Id.fragment_container, TimeProgramFragment.NewInstance())
							         .AddToBackStack("asd")
							         .Commit();
							return;
						}
					}
					else
					{
						// The cloned data is changed so the current value is not touched before
						// TrySet.
						var controlmode = _controlModeData.Value.DeepClone();

						if (isSpecia)
						{
							// Reverses the shift from the display: list entry AutoTime+2 is sent
							// as unit value AutoTime+1.
							if (currentControlMode > ControlMode.AutoTime)
							{
								controlmode.ControlMode = currentControlMode - 1;
							}
							else
							{
								controlmode.ControlMode = currentControlMode;
							}
						}
						else
						{
							controlmode.ControlMode = currentControlMode;
						}

						if (!AndroidApplication.ProductiveMode)
						{
							CoreHelper.Backend.Accept();
						}

						_controlModeData.TrySet(controlmode);
					}
				};
				view.Click += rowClickHandler;
				rowClickHandlers[view] = rowClickHandler;
			}

			EventHandler helpClickHandler = delegate
			{
				_fragmentManager.BeginTransaction()
				         .Replace(Resource.Id.fragment_container, ControlModeDetailFragment.NewInstance(currentControlMode.Name(_activity), currentControlMode.Description(_activity)))
				         .AddToBackStack("asd")
				         .Commit();
			};
			controlModeHelp.Click += helpClickHandler;
			helpClickHandlers[view] = helpClickHandler;

			return view;
		}
	}
}
