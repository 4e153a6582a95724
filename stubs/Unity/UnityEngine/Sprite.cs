// Stand-in for Unity's Sprite: a blank placeholder named after what it shows.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal Sprite(string name)
		{
			this.name = name;
		}
	}
}
