// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. 2D colliders (shapes kept as values; no physics).
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}
}
