/// <summary>
/// A swipe on the screen; Info tells a listener (PreviewController.OnSwipe) which way it went.
/// </summary>
public class SwipeGesture
{
	public class Info
	{
		public enum Direction
		{
			None,
			Left,
			Right
		}

		public Direction intention = Direction.None;
	}
}
