using UnityEngine;

namespace InBetween
{
	/// <summary>
	/// The in-level colour button; ChangeColorManager tints its children with the button's colour.
	/// Kept out of the global namespace so UnityEngine.UI.Button still resolves in the menu scripts.
	/// </summary>
	public class Button : MonoBehaviour
	{
		public enum Color { Blue, Red, Yellow }

		public Color color;
	}
}
