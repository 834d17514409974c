/*
 * A level as the game and the map editor use it: the settings, a grid of cells
 * (layout[x].column[y], x = column, y = row 0..22) holding the placed objects, the links between
 * objects and the one-way warp links. Ids are unique across the whole level.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
	public class Column
	{
		public Cell[] column = new Cell[23];
	}

	public class Level_EX
	{
		public int width = 45;
		public int height = 23;

		public Column[] layout;

		public float fGravity;
		public float fDrag;
		public int nCloneCount;
		public int[] nInkAmount = new int[12];
		public bool[] bActiveInk = new bool[12];

		public int nWeather;
		public int nTerrain;
		// 0 = the fox faces the screen centre, 1 / -1 = right / left
		public int nFoxDirection;

		// {fromId, fromX, fromY, toId, toX, toY}; each warp has at most one outgoing link
		public List<int[]> warpLinks = new List<int[]>();

		int objectcount;

		// An empty map of the current width with the default settings
		public void Init()
		{
			for (int i = 0; i < 12; i++)
			{
				nInkAmount[i] = 3;
				bActiveInk[i] = true;
			}
			nCloneCount = 3;
			fGravity = 1;
			fDrag = 0;
			nWeather = 0;
			nTerrain = 0;
			nFoxDirection = 0;
			height = 23;

			layout = new Column[width];
			for (int x = 0; x < width; x++)
			{
				layout[x] = new Column();
			}
			warpLinks.Clear();
			objectcount = 0;
		}

		public void SetObjectCount(int count)
		{
			objectcount = count;
		}

		// Changes the number of columns; the objects of dropped columns go with their links
		public void setWidth(int newWidth)
		{
			for (int x = newWidth; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					while (GetCell(x, y) != null)
					{
						removeObject(x, y, GetCell(x, y).Objects[0].type);
					}
				}
			}

			Column[] resized = new Column[newWidth];
			for (int x = 0; x < newWidth; x++)
			{
				resized[x] = x < width ? layout[x] : new Column();
			}
			layout = resized;
			width = newWidth;
		}

		public Cell GetCell(int x, int y)
		{
			return layout[x].column[y];
		}

		// Returns the new object's id, or -1 for a tool code or a type already in the cell
		public int addObject(int x, int y, int type)
		{
			if (type < 0)
			{
				return -1;
			}

			if (GetCell(x, y) == null)
			{
				layout[x].column[y] = new Cell();
			}
			else if (GetCell(x, y).Objects.Exists(o => o.type == type))
			{
				return -1;
			}

			var mo = new MapObject(objectcount, type);
			objectcount++;
			GetCell(x, y).Add(mo);

			return mo.id;
		}

		public void removeObject(int x, int y, int type)
		{
			MapObject from = FindObject_type(x, y, type);
			if (from == null)
			{
				return;
			}

			Link linkObj = new Link(from.id, x, y, from.type);
			foreach (Link link in from.linkedObjects)
			{
				MapObject to = FindObject_id(link.x, link.y, link.id);
				if (to != null)
				{
					to.RemoveLink(linkObj);
				}
			}
			warpLinks.RemoveAll(w => w[0] == from.id || w[3] == from.id);

			RemoveFromCell(x, y, from);
		}

		// Changes the type in place; the id and the links stay
		public void replaceObject(int x, int y, int oldType, int newType)
		{
			MapObject mo = FindObject_type(x, y, oldType);
			if (mo == null)
			{
				return;
			}

			mo.type = newType;
			Link linkObj = new Link(mo.id, x, y, newType);
			foreach (Link link in mo.linkedObjects)
			{
				MapObject to = FindObject_id(link.x, link.y, link.id);
				if (to != null)
				{
					to.ReplaceLink_type(linkObj, newType);
				}
			}
		}

		// 0 = no such object, -1 = target out of bounds, -2 = the type is already there, 1 = moved
		public int moveObject(int fromX, int fromY, int toX, int toY, int type)
		{
			MapObject mo = FindObject_type(fromX, fromY, type);
			if (mo == null)
			{
				return 0;
			}
			if (toX < 0 || toX >= width || toY < 0 || toY >= height)
			{
				return -1;
			}
			if (FindObject_type(toX, toY, type) != null)
			{
				return -2;
			}

			RemoveFromCell(fromX, fromY, mo);
			if (GetCell(toX, toY) == null)
			{
				layout[toX].column[toY] = new Cell();
			}
			GetCell(toX, toY).Add(mo);

			foreach (Link link in mo.linkedObjects)
			{
				MapObject to = FindObject_id(link.x, link.y, link.id);
				if (to != null)
				{
					to.ReplaceLink_position(mo.id, toX, toY);
				}
			}
			foreach (int[] w in warpLinks)
			{
				if (w[0] == mo.id)
				{
					w[1] = toX;
					w[2] = toY;
				}
				if (w[3] == mo.id)
				{
					w[4] = toX;
					w[5] = toY;
				}
			}

			return 1;
		}

		void RemoveFromCell(int x, int y, MapObject mo)
		{
			GetCell(x, y).Remove(mo);
			if (GetCell(x, y).nObjectCount == 0)
			{
				layout[x].column[y] = null;
			}
		}

		public MapObject FindObject_type(int x, int y, int type)
		{
			Cell cell = GetCell(x, y);
			return cell == null ? null : cell.Objects.Find(o => o.type == type);
		}

		public MapObject FindObject_id(int x, int y, int id)
		{
			Cell cell = GetCell(x, y);
			return cell == null ? null : cell.Objects.Find(o => o.id == id);
		}

		public bool PlayerExists()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (FindObject_type(x, y, (int)TerrainSelect.Fox) != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		// in_1, in_2 = {x, y, id}; each side gets a link to the other
		public void LinkObjects(int[] in_1, int[] in_2)
		{
			MapObject from = FindObject_id(in_1[0], in_1[1], in_1[2]);
			MapObject to = FindObject_id(in_2[0], in_2[1], in_2[2]);

			from.AddLink(new Link(in_2[2], in_2[0], in_2[1], to.type));
			to.AddLink(new Link(in_1[2], in_1[0], in_1[1], from.type));
		}

		public void UnLinkObjects(int[] in_1, int[] in_2)
		{
			MapObject from = FindObject_id(in_1[0], in_1[1], in_1[2]);
			MapObject to = FindObject_id(in_2[0], in_2[1], in_2[2]);

			from.RemoveLink(new Link(in_2[2], in_2[0], in_2[1], to.type));
			to.RemoveLink(new Link(in_1[2], in_1[0], in_1[1], from.type));
		}

		// Replaces fromId's outgoing link
		public void AddWarpLink(int fromId, int fromX, int fromY, int toId, int toX, int toY)
		{
			RemoveWarpLink(fromId);
			warpLinks.Add(new int[] { fromId, fromX, fromY, toId, toX, toY });
		}

		// Returns the target id of the removed link, or -1
		public int RemoveWarpLink(int fromId)
		{
			int[] link = GetWarpLink(fromId);
			if (link == null)
			{
				return -1;
			}
			warpLinks.Remove(link);
			return link[3];
		}

		public int[] GetWarpLink(int id)
		{
			return warpLinks.Find(w => w[0] == id);
		}

		// Every link leaving or reaching id
		public List<int[]> GetAllWarpLinks(int id)
		{
			return warpLinks.FindAll(w => w[0] == id || w[3] == id);
		}
	}
}
