/*
 * Serializable progress for one level: an unlock flag, a clear flag, a best rating and a
 * bought-hint flag, each false or zero until it is set.
 */
using System.Runtime.Serialization;
using UnityEngine;


namespace Assets.Scripts
{
	[DataContract]
	public class LevelData: IExtensibleDataObject{
		[DataMember] private bool bUnlocked;
		[DataMember] private bool bIsClear;
		[DataMember] private short rating;
		[DataMember] private bool bHint;

		public LevelData(){}

		public void UnLock(){
			bUnlocked = true;
		}

		public bool isUnLocked(){
			return bUnlocked;
		}

		/// <summary>
		/// Any rating, including 0, marks the level clear; ChapterData.SetClear decides whether a
		/// rating gets written here.
		/// </summary>
		public void SetRating(short rating){
			this.rating = rating;
			bIsClear = true;
		}

		public bool isClear(){
			return bIsClear;
		}

		public short GetRating(){
			return rating;
		}

		public void BuyHint(){
			bHint = true;
		}

		public bool BoughtHint(){
			return bHint;
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}
	}
}
