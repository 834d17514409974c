/*
 * Serializable progress for one chapter: one LevelData per level, a rating total, an unlock flag
 * and an unlock threshold. SetClear keeps the total equal to the sum of the level ratings and
 * unlocks the next level; the other methods take 0-based level indexes.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts{
	[DataContract]
	public class ChapterData: IExtensibleDataObject{
		[DataMember] private LevelData[] levelData;
		[DataMember] private int levels;
		[DataMember] private int chapterRating;
		[DataMember] private bool bChapterUnlocked;
		[DataMember] private int UnlockThreshold;

		public ChapterData() {}
		
		/// <summary>
		/// info[0] is the level count and info[1] the unlock threshold; a count of 0 throws when
		/// level 0 is unlocked.
		/// </summary>
		public ChapterData(int[] info)
		{
			levels = info[0];
			chapterRating = 0;
			bChapterUnlocked = false;
			UnlockThreshold = info[1];
			levelData = new LevelData[info[0]];
			for (int i = 0; i < info[0]; i++)
			{
				levelData[i] = new LevelData();
			}
			levelData[0].UnLock();
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}

		public void SetClear(int level, short rating)
		{
			// A lower rating is ignored completely, including the next-level unlock. An equal
			// rating rewrites the same value and unlocks the next level again.
			if (rating >= levelData[level].GetRating()) // if new rating is not lower than the old
			{
				// Swaps the level's old rating out of the total: with a total of 5, an old rating
				// of 1 and a new rating of 3, the result is 5 - 1 + 3 = 7.
				chapterRating = chapterRating - levelData[level].GetRating() + rating;
				levelData[level].SetRating(rating);
				// Clearing the last level unlocks nothing further, which also keeps level + 1
				// inside the array.
				if (level + 1 != levels) // if completed level is not the last level in the chapter
				{
					levelData[level+1].UnLock();
				}
			}
		}

		public int GetLevelRating(int level){
			return levelData[level].GetRating();
		}

		public void UnLockChapter(long rating)
		{
			bChapterUnlocked = true;
		}

		public void UnLockChapter()
		{
			bChapterUnlocked = true;
		}
		
		public bool IsUnlocked()
		{
			return bChapterUnlocked;
		}

		public bool IsLevelUnlocked(int level)
		{
			return levelData[level].isUnLocked();
		}

		public bool IsLevelClear(int level)
		{
			return levelData[level].isClear();
		}

		public int GetRating()
		{
			return chapterRating;
		}

		public int GetThreshold()
		{
			return UnlockThreshold;
		}
		
		public int GetLevelCount()
		{
			return levels;
		}

		public void BuyHint(int level){
			levelData[level].BuyHint();
		}

		public bool BoughtHint(int level){
			return levelData[level].BoughtHint();
		}
	}
}
