/// <summary>
/// An object a MultiTrigger can switch on and off.
/// </summary>
public interface ITriggerable
{
	void Trigger(bool activated);
}
