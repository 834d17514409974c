/*
 * One side of a link between two map objects: the partner's id, its cell and its map code.
 * Both partners hold one, and the level files store them as they are.
 */
using System.Xml.Serialization;

namespace Assets.Scripts
{
	public class Link
	{
		// Map codes of the objects that switch or trigger their partners
		public enum LinkType
		{
			WarpHole = 62,
			WaterOrbB = 67,
			BlackStar = 69,
			BarOrb = 78
		}

		[XmlAttribute] public int id;
		[XmlAttribute] public int x;
		[XmlAttribute] public int y;
		[XmlAttribute("t")] public int type;

		public Link(){}

		public Link(int id, int x, int y, int type)
		{
			this.id = id;
			this.x = x;
			this.y = y;
			this.type = type;
		}
	}
}
