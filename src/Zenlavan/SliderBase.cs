using UnityEngine.UI;

namespace Zenlavan
{
	/// <summary>
	/// A bar part: Value (0 to 1) drives the Slider on the same object.
	/// </summary>
	public class SliderBase : UIComponentBase
	{
		public float Value
		{
			get { return GetComponent<Slider>().value; }
			set { GetComponent<Slider>().value = value; }
		}
	}
}
