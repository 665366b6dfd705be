/*
 * Wraps Unity's Application.Quit in a static call that ends the game.
 */
using UnityEngine;

public class QuitGameManager
{
	public static void QuitGame()
	{
		Application.Quit();
	}
}
