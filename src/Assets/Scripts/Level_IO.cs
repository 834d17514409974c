/*
 * Reads and writes levels. Chapter levels, custom maps and the editor's WIP file share one XML
 * format that stores the settings and only the placed objects (cell, type, id, links) and the
 * warp links; the grid is rebuilt on load.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts
{
	public static class Level_IO
	{
		[XmlRoot("Level")]
		public class LevelFile
		{
			[XmlAttribute] public int width;
			[XmlAttribute] public float gravity;
			[XmlAttribute] public float drag;
			[XmlAttribute] public int clones;
			[XmlAttribute] public int weather;
			[XmlAttribute] public int terrain;
			[XmlAttribute] public int foxDirection;
			[XmlAttribute] public int[] ink;
			[XmlAttribute] public bool[] activeInk;
			[XmlElement("Obj")] public List<PlacedObject> objects = new List<PlacedObject>();
			[XmlElement("Warp")] public List<WarpLink> warps = new List<WarpLink>();
		}

		public class PlacedObject
		{
			[XmlAttribute] public int x;
			[XmlAttribute] public int y;
			[XmlAttribute("t")] public int type;
			[XmlAttribute] public int id;
			[XmlElement("L")] public List<Link> links = new List<Link>();
		}

		public class WarpLink
		{
			[XmlAttribute] public int from;
			[XmlAttribute] public int fx;
			[XmlAttribute] public int fy;
			[XmlAttribute] public int to;
			[XmlAttribute] public int tx;
			[XmlAttribute] public int ty;
		}

		static XmlSerializer serializer = new XmlSerializer(typeof(LevelFile));

		// File name for the next non-autosave (a custom map is "<mapid>.xml")
		public static string sFileName = string.Empty;

		public static string sFileLocation
		{
			get
			{
				if (SystemInfo.deviceType == DeviceType.Desktop)
					return Application.dataPath;
				else
					return Application.persistentDataPath;
			}
		}

		static string sMapFolder
		{
			get { return sFileLocation + "/Levels/CustomMap/"; }
		}

		// A chapter level "c_l" of the selected chapter, from Resources
		public static Level_EX LoadLevel_Game(string name)
		{
			string folder = Global.LevelType == MAIN.CHALLENGE ? "Levels/Challenge" : "Levels/Chapter";
			TextAsset asset = Resources.Load<TextAsset>(folder + Global.selectedChapter + "/" + name);
			if (asset == null)
			{
				return null;
			}

			Level_EX level = Read(new System.IO.StringReader(asset.ToString()));
			if (Global.LevelType == MAIN.ADVENTURE)
			{
				level.nTerrain = Global.selectedChapter - 1;
			}
			return level;
		}

		// A custom map or WIP.xml; null when the file is absent
		public static Level_EX LoadLevel(string fileName)
		{
			string path = sMapFolder + fileName;
			if (!File.Exists(path))
			{
				return null;
			}

			using (var reader = new StreamReader(path))
			{
				return Read(reader);
			}
		}

		public static void SaveLevel(Level_EX level, bool isAutosave)
		{
			string fileName = (isAutosave || string.IsNullOrEmpty(sFileName)) ? "WIP.xml" : sFileName;
			Directory.CreateDirectory(sMapFolder);

			using (var writer = new StreamWriter(sMapFolder + fileName))
			{
				Write(level, writer);
			}
		}

		public static void DeleteWIP()
		{
			if (File.Exists(sMapFolder + "WIP.xml"))
			{
				File.Delete(sMapFolder + "WIP.xml");
			}
		}

		public static void Write(Level_EX level, TextWriter writer)
		{
			var file = new LevelFile();
			file.width = level.width;
			file.gravity = level.fGravity;
			file.drag = level.fDrag;
			file.clones = level.nCloneCount;
			file.weather = level.nWeather;
			file.terrain = level.nTerrain;
			file.foxDirection = level.nFoxDirection;
			file.ink = level.nInkAmount;
			file.activeInk = level.bActiveInk;

			for (int y = 0; y < level.height; y++)
			{
				for (int x = 0; x < level.width; x++)
				{
					Cell cell = level.GetCell(x, y);
					if (cell == null)
					{
						continue;
					}
					foreach (MapObject mo in cell.Objects)
					{
						file.objects.Add(new PlacedObject { x = x, y = y, type = mo.type, id = mo.id, links = mo.linkedObjects });
					}
				}
			}

			foreach (int[] w in level.warpLinks)
			{
				file.warps.Add(new WarpLink { from = w[0], fx = w[1], fy = w[2], to = w[3], tx = w[4], ty = w[5] });
			}

			// No xsi/xsd namespace declarations
			var ns = new XmlSerializerNamespaces();
			ns.Add(string.Empty, string.Empty);
			serializer.Serialize(writer, file, ns);
		}

		public static Level_EX Read(TextReader reader)
		{
			var file = (LevelFile)serializer.Deserialize(reader);

			var level = new Level_EX();
			level.width = file.width;
			level.Init();
			level.fGravity = file.gravity;
			level.fDrag = file.drag;
			level.nCloneCount = file.clones;
			level.nWeather = file.weather;
			level.nTerrain = file.terrain;
			level.nFoxDirection = file.foxDirection;
			if (file.ink != null)
			{
				file.ink.CopyTo(level.nInkAmount, 0);
			}
			if (file.activeInk != null)
			{
				file.activeInk.CopyTo(level.bActiveInk, 0);
			}

			int nextId = 0;
			foreach (PlacedObject po in file.objects)
			{
				if (level.GetCell(po.x, po.y) == null)
				{
					level.layout[po.x].column[po.y] = new Cell();
				}
				var mo = new MapObject(po.id, po.type);
				mo.linkedObjects = po.links;
				level.GetCell(po.x, po.y).Add(mo);
				nextId = System.Math.Max(nextId, po.id + 1);
			}
			level.SetObjectCount(nextId);

			foreach (WarpLink w in file.warps)
			{
				level.warpLinks.Add(new int[] { w.from, w.fx, w.fy, w.to, w.tx, w.ty });
			}

			return level;
		}
	}
}
