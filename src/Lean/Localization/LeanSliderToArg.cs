using UnityEngine;
using UnityEngine.UI;

namespace Lean.Localization
{
	/// <summary>This component forwards a slider's value changed events to a localized text arguments.</summary>
	public class LeanSliderToArg : MonoBehaviour
	{
		/// <summary>The slider we're getting values from</summary>
		[Tooltip("The slider we're getting values from")]
		public Slider Slider;

		/// <summary>The LeanLocalizedTextArgs we will send arguments to</summary>
		[Tooltip("The LeanLocalizedTextArgs we will send arguments to")]
		public LeanLocalizedTextArgs LocalizedTextArgs;

		// Call this from a slider's OnValueChanged event
		public void OnValueChanged(float value)
		{
			if (LocalizedTextArgs != null)
			{
				// Only argument index 0 receives the slider value. Other argument slots are left
				// untouched.
				LocalizedTextArgs.SetArg(value, 0);
			}
		}
		
		protected virtual void Awake()
		{
			// Use initial value
			if (Slider != null && LocalizedTextArgs != null)
			{
				// OnValueChanged runs only when the value changes, so the starting value is pushed
				// here.
				LocalizedTextArgs.SetArg(Slider.value, 0);
			}
		}
	}
}
