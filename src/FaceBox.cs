/// <summary>
/// A box that falls with the level's gravity; MultiTrigger and the level shatter recognise it.
/// </summary>
public class FaceBox : PhysicsSimulatedObject
{
}
