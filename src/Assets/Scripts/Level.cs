/*
 * Stores an editable level as a grid of 23 rows by 45 cells, indexed layout[y].layer[x], where
 * each cell holds map objects and each object keeps links to others. Init must run first, because
 * it creates the rows and sets the ink and clone defaults; cells themselves are created on demand
 * by addObject. Object ids come from one counter that only increases, so a link finds its partner
 * by id plus the partner's x and y. Convert_Level_EX passes the same cells, transposed, to a
 * Level_EX.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts
{
    public class MapObject
    {
        public int id;
        public int type;
        /// <summary>
        /// Links are kept unique by partner id; the parameterless constructor leaves this list
        /// null.
        /// </summary>
        public List<Link> linkedObjects;

        // Map codes PlaceObject searches its own record by
        public enum ObjectType { WarpIn = 14, WarpOut = 15 }

        public MapObject(){}

        public MapObject(int id, int type)
        {
            this.id = id;
            this.type = type;
            this.linkedObjects = new List<Link>();
        }

        public void AddLink(Link link)
        {
            // Adding a link whose id is already present does nothing, so linking the same pair
            // twice still leaves one entry on each side.
            if (!linkedObjects.Exists(l => l.id == link.id))
            {
                linkedObjects.Add(link);
            }
        }

		public void RemoveLink (Link link) 
		{
			if (linkedObjects.Exists (l => l.id == link.id)) 
			{
				// Removes every entry with the given id; the other fields of the passed Link are
				// ignored.
				linkedObjects.RemoveAll (l => l.id == link.id);
			}
		}

		public void ReplaceLink_type (Link link, int type)
		{
            // Only the first link with this id is changed; if there is none, nothing happens.
            Link tmp = linkedObjects.Find(l => l.id == link.id);
            if (tmp != null)
            {
                tmp.type = type;
            }
		}

		public void ReplaceLink_position (int id, int x, int y)
		{
            Link tmp = linkedObjects.Find(l => l.id == id);
            if (tmp != null)
            {
                tmp.x = x;
                tmp.y = y;
            }
		}
	}

	public class Cell
	{
		/// <summary>
		/// Goes up by one on each Add call and down by one on each Remove call.
		/// </summary>
		public int nObjectCount;
		public List<MapObject> Objects = new List<MapObject>();

		public void Add(MapObject mo)
		{
			Objects.Add(mo);
			nObjectCount++;
		}

        public void Remove(MapObject mo)
        {
            Objects.Remove(mo);
            nObjectCount--;
        }
	}

	public class Layer
	{
		public Cell[] layer = new Cell[45];
	}

	public class Level
	{

		/// <summary>
		/// Rows stay null until Init runs, and cells stay null until AddCell.
		/// </summary>
		public Layer[] layout = new Layer[23];

		public int nCloneCount;
		public int[] nInkAmount = new int[12];
		public bool[] bActiveInk = new bool[12];

		public int nWeather;
		public int nTerrain;

		/// <summary>
		/// The next id to hand out, starting at 0: the first object gets id 0, the next gets 1.
		/// </summary>
		int objectcount;

        public void Init()
		{
			for (int i = 0; i < 12; i++)
			{
				nInkAmount[i] = 3;
				bActiveInk[i] = true;
			}
			nCloneCount = 3;

			for (int i = 0; i < 23; i++)
			{
				layout[i] = new Layer();
			}
		}


        public int addObject(int x, int y, int type)
        {

            // A missing cell is created. An existing cell refuses a second object of the same type
            // with -1, and that refusal uses up no id.
            if (GetCell(x, y) == null)
            {
                AddCell(x, y);
            }
            else if(layout[y].layer[x].Objects.Exists(o => o.type == type))
            {
                return -1;
            }

            var mo = new MapObject(objectcount, type);
            objectcount++;
            GetCell(x, y).Add(mo);
            
            return mo.id;
        }

		public void removeObject (int x, int y, int type)
		{
            MapObject from = FindObject_type(x, y, type);
            if (from != null)
            {
                // Describes the removed object the way its partners stored it, so RemoveLink on
                // each partner matches it by id.
                Link linkObj = new Link(from.id, x, y, from.type);

                foreach (Link link in from.linkedObjects)
                {
                    // Each link's x and y locate the partner's cell; FindObject_id throws if the
                    // partner is not there exactly once.
                    MapObject to = FindObject_id(link.x, link.y, link.id);
                    to.RemoveLink(linkObj);
                }

				GetCell (x, y).Remove (from);
            }
        }

		/// <summary>
		/// Each array is {x, y, id}: for example, {3, 5, 7} names object 7 in the cell at x 3, y 5.
		/// Each object gets a link to the other that stores the partner's id, position and type.
		/// </summary>
		public void LinkObjects (int[] in_1, int[] in_2)
		{
			MapObject from = FindObject_id (in_1 [0], in_1 [1], in_1 [2]);
			MapObject to = FindObject_id (in_2 [0], in_2 [1], in_2 [2]);

			Link linkObj_1 = new Link (in_1 [2], in_1 [0], in_1 [1], from.type);
			Link linkObj_2 = new Link (in_2 [2], in_2 [0], in_2 [1], to.type);

			from.AddLink (linkObj_2);
			to.AddLink (linkObj_1);

		}

		/// <summary>
		/// Mirrors LinkObjects, removing each side's link to the other by id.
		/// </summary>
		public void UnLinkObjects (int[] in_1, int[] in_2)
		{
			MapObject from = FindObject_id (in_1 [0], in_1 [1], in_1 [2]);
			MapObject to = FindObject_id (in_2 [0], in_2 [1], in_2 [2]);

			Link linkObj_1 = new Link (in_1 [2], in_1 [0], in_1 [1], from.type);
			Link linkObj_2 = new Link (in_2 [2], in_2 [0], in_2 [1], to.type);

			from.RemoveLink (linkObj_2);
			to.RemoveLink (linkObj_1);
		}

		public Cell GetCell (int x, int y)
		{
			return layout [y].layer [x];
		}

		public void AddCell (int x, int y)
		{
			layout [y].layer [x] = new Cell ();
		}

		public MapObject FindObject_id(int x, int y, int id)
		{
            // Single throws when no object, or more than one, has this id; a cell that was never
            // created throws before that.
            return layout[y].layer[x].Objects.Single(r => r.id == id);
		}

		public MapObject FindObject_type (int x, int y, int type)
		{
			Cell cell = GetCell (x, y);
			// Returns null when the cell is missing or holds no object of this type.
			return cell == null ? null : cell.Objects.Find (r => r.type == type);
		}

        public Level_EX Convert_Level_EX()
        {
            Level_EX resultobjs = new Level_EX();
            resultobjs.Init();
            // The ink arrays are assigned by reference, so both levels share them.
            resultobjs.nInkAmount = nInkAmount;
            resultobjs.bActiveInk = bActiveInk;
            resultobjs.nCloneCount = nCloneCount;
            resultobjs.nWeather = nWeather;
            resultobjs.nTerrain = nTerrain;
            // Passes the id counter on, so ids keep rising after the conversion.
            resultobjs.SetObjectCount(objectcount);

            for (int y = 0; y < 45; y++)
            {
                for (int x = 0; x < 23; x++)
                {
                    // Transposes the grid: the outer Level_EX index runs 0 to 44 and the column
                    // index 0 to 22, and it receives the same Cell objects, not copies.
                    resultobjs.layout[y].column[x] = layout[x].layer[y];
                }
            }

            return resultobjs;

        }
    }
}
