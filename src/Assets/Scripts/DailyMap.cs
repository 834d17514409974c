/*
 * Serializable pair of a map id and a star value, which GetStar returns; the parameterless
 * constructor leaves mapid null and star 0.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts
{
	[DataContract]
	public class DailyMap:IExtensibleDataObject
	{
		[DataMember] public string mapid;
		[DataMember] public int star;

		public DailyMap(){}

		public DailyMap(string mapid, int star){
			this.mapid = mapid;
			this.star = star;
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}
		
		public int GetStar(){
			return star;
		}
	}
}
