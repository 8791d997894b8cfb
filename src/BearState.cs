/// <summary>
/// Named bear states: run, two waits, fall, fly, death and attack.
/// </summary>
public enum BearState
{
    bearRun,
    bearWait,
    bearWait2,
    bearFall,
    bearFly,
    bearDeath,
    bearAttack
}
