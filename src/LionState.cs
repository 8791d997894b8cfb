/// <summary>
/// Four named lion states: run, wait, jump and death.
/// </summary>
public enum LionState
{
    lionRun,
    lionWait,
    lionJump,
    lionDeath
}
