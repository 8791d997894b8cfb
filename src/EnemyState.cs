/// <summary>
/// Four named enemy states: Normal, Alert, Attack and Dead.
/// </summary>
public enum EnemyState
{
    Normal,
    Alert,
    Attack,
    Dead
}
