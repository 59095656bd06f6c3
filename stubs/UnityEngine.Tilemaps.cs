// Stand-in for UnityEngine.Tilemaps: the game only holds a reference to a Tilemap.
namespace UnityEngine.Tilemaps {
	public class Tilemap : Component { }
}
