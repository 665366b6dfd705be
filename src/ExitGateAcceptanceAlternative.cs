/// <summary>
/// The exit gate of an acceptance level: its presence makes LevelManager end the level with the
/// acceptance sound instead of the usual one.
/// </summary>
public class ExitGateAcceptanceAlternative : ExitGate
{
}
