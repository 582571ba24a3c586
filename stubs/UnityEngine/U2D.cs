// Stand-in for UnityEngine.U2D (Unity's sprite atlas asset): plain, only what the game's scripts name.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
	}
}
