// Scenes store the number, in the order EnemyFactory creates them.
public enum Enemies
{
    Chunk,
    Sloth,
    Crow
}
