/*
 * Serializable skin record holding an id, a price and a purchased flag. purchase only sets the
 * flag and never reads the cost, and SetPrice can change the cost at any time.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts{
	[DataContract]
	public class Skin : IExtensibleDataObject
	{
		[DataMember] public int id;
		[DataMember] private int cost;
		[DataMember] private bool bPurchased;

		public Skin(){}

		public Skin(int cost, int id)
		{
			this.cost = cost;
			this.id = id;
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}

		public void SetPrice(int cost){
			this.cost = cost;
		}

		public int getCost(){
			return this.cost;
		}

		public void purchase(){
			this.bPurchased = true;
		}

		public bool isPurchased(){
			return this.bPurchased;
		}
	}
}
