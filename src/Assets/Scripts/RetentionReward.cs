/*
 * Serializable reward goal: the reward's type, quantity and id, a required count, a running count,
 * and rewarded and enabled flags.
 */
using UnityEngine;
using System.Runtime.Serialization;

namespace Assets.Scripts{
	[DataContract]
	public class RetentionReward: IExtensibleDataObject
	{
		[DataMember] public int rewardID;
		[DataMember] public int rewardType;
		[DataMember] public int quantity;
		[DataMember] public int requirement;
		[DataMember] public bool bRewarded;
		[DataMember] public int count;
		[DataMember] public bool bEnabled;
		
		/// <summary>
		/// rewardType starts at -1 until setRequirements assigns a type. This constructor is not
		/// run when the serializer loads an object.
		/// </summary>
		public RetentionReward(){
			rewardType = -1;
			bRewarded = false;
			requirement = 0;
			count = 0;
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}

		/// <summary>
		/// The id argument is stored as rewardID.
		/// </summary>
		public void setRequirements(int type, int quantity, int requirement, int id){
			rewardType = type;
			this.quantity = quantity;
			this.requirement = requirement;
			this.rewardID = id;
		}

		/// <summary>
		/// With a requirement of 3, a count of 2 returns false and a count of 3 returns true; the
		/// default requirement of 0 qualifies at once.
		/// </summary>
		public bool qualified(){ //returns true if count >= requirement
			if (count >= requirement){
				return true;
			}
			return false;
		}
	}
}
