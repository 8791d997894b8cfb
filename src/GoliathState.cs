/// <summary>
/// Four named goliath states: wait, run, attack and death.
/// </summary>
public enum GoliathState
{
    goliathWait,
    goliathRun,
    goliathAttack,
    goliathDeath
}
