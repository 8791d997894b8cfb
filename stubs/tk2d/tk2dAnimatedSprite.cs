// Stands in for 2D Toolkit's legacy tk2dAnimatedSprite (a renderer): plain state, only named as a field type.
public class tk2dAnimatedSprite : tk2dSprite
{
}
