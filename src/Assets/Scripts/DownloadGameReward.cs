/*
 * Serializable single flag, get, which starts false; nothing in this class sets it to true.
 */
using System.Runtime.Serialization;

namespace Assets.Scripts{
	[DataContract]
	public class DownloadGameReward: IExtensibleDataObject
	{
		[DataMember] public bool get;

		public DownloadGameReward(){
			get = false;
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}
	}
}
