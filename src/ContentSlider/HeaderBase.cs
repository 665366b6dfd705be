using UnityEngine;
using UnityEngine.UI;

namespace ContentSlider
{
	/// <summary>
	/// A chapter header of the slider: shows activeTextValue while its chapter is active, else
	/// inactiveTextValue.
	/// </summary>
	public class HeaderBase : MonoBehaviour
	{
		public Text text;
		public string activeTextValue;
		public string inactiveTextValue;

		protected bool m_active;

		protected virtual void Awake()
		{
			if (text == null)
			{
				text = GetComponentInChildren<Text>();
			}
		}

		public virtual void SetInactive(bool value)
		{
			m_active = !value;
			text.text = m_active ? activeTextValue : inactiveTextValue;
		}
	}
}
