/// <summary>
/// GUI state of the game; GameManager only creates it.
/// </summary>
[System.Serializable]
public class GuiEntity
{
}
