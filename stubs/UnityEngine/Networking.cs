// Stand-in for UnityEngine.Networking: the game's scripts only name the namespace (a using); nothing in it is called.
namespace UnityEngine.Networking
{
	// Declares the namespace for the using; it holds nothing.
	internal static class Namespace
	{
	}
}
