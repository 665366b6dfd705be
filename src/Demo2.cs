/*
 * Draws a fixed text label in the scene's top-left corner.
 */
using UnityEngine;

public class Demo2 : MonoBehaviour
{
#region Fields
#endregion
#region Methods
	/*===========================
	* - OnGUI
	*==========================*/
	void OnGUI ()
	{
		GUI.Label( new Rect(5,5,200,22), "Hello scene 2");
	}
#endregion
}
