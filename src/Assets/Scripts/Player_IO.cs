/*
 * Keeps Data.pData in PlayerPrefs "PlayerData" as DataContractSerializer XML, the string that
 * CustomNetwork encrypts and uploads. Each save raises the data version, so the newer of the
 * local and server copies wins.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts{
	public static class Player_IO
	{
		static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(PlayerData));

		public static void Save()
		{
			Data.pData.dataVersion++;

			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				serializer.WriteObject(writer, Data.pData);
			}
			PlayerPrefs.SetString("PlayerData", text.ToString());
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Reads the saved player; with none, or one that cannot be read, starts a new player
		/// under this device's id.
		/// </summary>
		public static void Load()
		{
			Data.pData = null;
			if (PlayerPrefs.HasKey("PlayerData"))
			{
				try
				{
					// Assets.Scripts has its own StringReader; a save restored from the server ends in the
					// zero padding of its decryption
					using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(PlayerPrefs.GetString("PlayerData").TrimEnd('\0'))))
					{
						Data.pData = (PlayerData)serializer.ReadObject(reader);
					}
				}
				catch (SerializationException) {}
				catch (XmlException) {}
			}

			if (Data.pData == null)
			{
				Data.pData = new PlayerData();
				Data.pData.SetID(SystemInfo.deviceUniqueIdentifier);
			}
		}
	}
}
