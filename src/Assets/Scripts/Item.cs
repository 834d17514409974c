/*
 * Serializable purchase record for one product id: a purchased flag and a purchase time in
 * DateTime ticks, which stays 0 until the item is bought.
 */
using System.Runtime.Serialization;
using System;
using UnityEngine;

namespace Assets.Scripts{
    [DataContract]
    public class Item : IExtensibleDataObject
    {
        [DataMember]
        private string pid;
        [DataMember]
        private bool bPurc;
        [DataMember]
        private long purcTime;

        /// <summary>
        /// DataContractSerializer does not run this constructor when it loads an Item, so loaded
        /// fields come only from the stream.
        /// </summary>
        public Item()
        {
            purcTime = 0;
            pid = string.Empty;
            bPurc = false;
        }

        public Item(string pid)
        {
            purcTime = 0;
            this.pid = pid;
            this.bPurc = false;
        }

        public void PurchaseItem()
        {
            this.bPurc = true;
            // DateTime.Now.Ticks counts 100-nanosecond intervals in local time, not UTC.
            purcTime = System.DateTime.Now.Ticks;
        }

        ExtensionDataObject extendedData;

        public virtual ExtensionDataObject ExtensionData
        {
            set { this.extendedData = value; }
            get { return extendedData; }
        }

		public string getId(){
			return pid;
		}

        public bool CheckPurchased()
        {
            return this.bPurc;
        }

        public void UnPurchaseItem()
        {
            // Clears only the flag; GetPurchasedTime still returns the earlier purchase time.
            this.bPurc = false;
        }

        public long GetPurchasedTime()
        {
            return purcTime;
        }
    }

}
