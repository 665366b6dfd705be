using UnityEngine;

/// <summary>
/// The chapter menu of preview carousels: the selected button is the one of the active chapter's
/// PreviewController.
/// </summary>
public static class UILevelMenu
{
	public static bool swiping = false;

	public static SelectorButton GetSelectedButtonFromActiveChapter()
	{
		foreach (PreviewController controller in Object.FindObjectsOfType<PreviewController> ())
		{
			if (controller.IsActive)
			{
				return controller.GetSelectedButton ();
			}
		}
		return null;
	}
}
