/*
 * Serializable save of one player: identity, chapter progress per level type (0 adventure,
 * 1 challenge; custom maps keep none), stamina, gems and hints, special items by product id,
 * skins, one-time rewards, daily map stars and play statistics. Chapter and level arguments are
 * 0-based; a type, chapter or level with no record reads as false or 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Assets.Scripts{
	[DataContract]
	public class PlayerData : IExtensibleDataObject
	{
		[DataMember] private string id;
		[DataMember] private int uuid;
		[DataMember] internal long dataVersion; // raised by Player_IO.Save

		[DataMember] private List<ChapterData> storyChapters;
		[DataMember] private List<ChapterData> challengeChapters;

		[DataMember] private short stamina;
		[DataMember] private long staminaUpdateTime;
		[DataMember] private int cash;
		[DataMember] private Dictionary<int, int> items; // kind -> count; kind 0 = hint
		[DataMember] private List<Item> specialItems;
		[DataMember] private bool bAdRemoved;
		[DataMember] private List<Skin> skins;

		[DataMember] private DownloadGameReward shareReward;
		[DataMember] private DownloadGameReward likeReward;
		[DataMember] private List<RetentionReward> rewards;
		[DataMember] private long lastRewardTime; // ticks of the last login reward claim, 0 = never

		[DataMember] private List<DailyMap> dailyStars;
		[DataMember] private bool[] dailyMapReward; // 15, 30 and 45 daily stars
		[DataMember] private long dailyResetTime;
		[DataMember] private string dailyResetTimeString;

		[DataMember] public Dictionary<string, int> playData;

		/// <summary>
		/// A new player: full stamina, no gems, hints or purchases. The serializer does not run
		/// this constructor when it loads a save.
		/// </summary>
		public PlayerData()
		{
			id = string.Empty;
			storyChapters = new List<ChapterData>();
			challengeChapters = new List<ChapterData>();
			stamina = (short)Data.staminaMax;
			items = new Dictionary<int, int>();
			specialItems = new List<Item>();
			skins = new List<Skin>();
			shareReward = new DownloadGameReward();
			likeReward = new DownloadGameReward();
			rewards = new List<RetentionReward>();
			dailyStars = new List<DailyMap>();
			dailyMapReward = new bool[3];
			dailyResetTimeString = string.Empty;
			playData = new Dictionary<string, int>();
		}

		ExtensionDataObject extendedData;
		public virtual ExtensionDataObject ExtensionData {
			set { this.extendedData = value; }
			get { return extendedData; }
		}

		// Identity

		public string GetID(){
			return id;
		}

		public void SetID(string id){
			this.id = id;
		}

		public int GetUUID(){
			return uuid;
		}

		public void SetUUID(int uuid){
			this.uuid = uuid;
		}

		public long GetDataVersion(){
			return dataVersion;
		}

		// Chapters and levels

		List<ChapterData> Chapters(int type)
		{
			if (type == 0) return storyChapters;
			if (type == 1) return challengeChapters;
			return null;
		}

		ChapterData Chapter(int c, int type)
		{
			List<ChapterData> list = Chapters(type);
			if (list == null || c < 0 || c >= list.Count) return null;
			return list[c];
		}

		ChapterData ChapterWithLevel(int c, int l, int type)
		{
			ChapterData chapter = Chapter(c, type);
			if (chapter == null || l < 0 || l >= chapter.GetLevelCount()) return null;
			return chapter;
		}

		/// <summary>
		/// info is {level count, unlock threshold}; the first chapter of a type opens at once.
		/// </summary>
		public void AddChapter(int[] info, int type)
		{
			List<ChapterData> list = Chapters(type);
			if (list == null) return;
			ChapterData chapter = new ChapterData(info);
			if (list.Count == 0) chapter.UnLockChapter();
			list.Add(chapter);
		}

		public int getChapterCount(int type){
			List<ChapterData> list = Chapters(type);
			return list == null ? 0 : list.Count;
		}

		public bool GetChapterAvailability(int c, int type){
			ChapterData chapter = Chapter(c, type);
			return chapter != null && chapter.IsUnlocked();
		}

		public void UnlockChapter(int c, int type){
			ChapterData chapter = Chapter(c, type);
			if (chapter != null) chapter.UnLockChapter();
		}

		public bool isChapterAllClear(int c, int type)
		{
			ChapterData chapter = Chapter(c, type);
			if (chapter == null) return false;
			for (int l = 0; l < chapter.GetLevelCount(); l++)
			{
				if (!chapter.IsLevelClear(l)) return false;
			}
			return true;
		}

		public int GetChapterRating(int c, int type){
			ChapterData chapter = Chapter(c, type);
			return chapter == null ? 0 : chapter.GetRating();
		}

		public int GetTotalRating(int type)
		{
			int total = 0;
			for (int c = 0; c < getChapterCount(type); c++)
			{
				total += GetChapterRating(c, type);
			}
			return total;
		}

		public int GetClearedChapters(int type)
		{
			int cleared = 0;
			for (int c = 0; c < getChapterCount(type); c++)
			{
				if (isChapterAllClear(c, type)) cleared++;
			}
			return cleared;
		}

		public bool GetLevelAvailability(int c, int l, int type){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			return chapter != null && chapter.IsLevelUnlocked(l);
		}

		public int GetLevelRating(int c, int l, int type){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			return chapter == null ? 0 : chapter.GetLevelRating(l);
		}

		/// <summary>
		/// Keeps the best rating; clearing a level opens the next one (ChapterData.SetClear).
		/// </summary>
		public void SetLevelClear(int c, int l, short stars, int type){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			if (chapter != null) chapter.SetClear(l, stars);
		}

		// the level type comes first here, as GameEngine passes it
		public bool isLevelClear(int type, int c, int l){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			return chapter != null && chapter.IsLevelClear(l);
		}

		public bool CheckHintPurchace(int c, int l, int type){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			return chapter != null && chapter.BoughtHint(l);
		}

		public void PurchaceHint(int c, int l, int type){
			ChapterData chapter = ChapterWithLevel(c, l, type);
			if (chapter != null) chapter.BuyHint(l);
		}

		// Stamina

		public short GetStamina(){
			return stamina;
		}

		// may go past Data.staminaMax (bought stamina)
		public void AddStamina(short n = 1){
			stamina = (short)(stamina + n);
		}

		public void UseStamina(){
			stamina--;
		}

		public void SetStaminaUpdateTime(){
			staminaUpdateTime = System.DateTime.Now.Ticks;
		}

		public long GetStaminaUpdateTime(){
			return staminaUpdateTime;
		}

		/// <summary>
		/// The 1-day pass within its day, or a permanent one. A pass past its day ends here, as
		/// Data.UpdateStamina ends it; its length is Data.InfStaminaTime (private there).
		/// </summary>
		public bool IsInfStamina()
		{
			if (SICheckPurchased(Data.strISpid) && System.DateTime.Now.Ticks - SIGetPurchasedTime(Data.strISpid) >= System.TimeSpan.TicksPerDay)
			{
				SetInfStamina(false);
			}
			return SICheckPurchased(Data.strISpid) || IsPermInfStamina();
		}

		// The pass is the purchase record, so turning it off ends the 1-day pass.
		public void SetInfStamina(bool on){
			if (!on) SIUnPurchaseSpcItem(Data.strISpid);
		}

		// the permanent pass, or a perfect package (full price or sale)
		public bool IsPermInfStamina(){
			return SICheckPurchased(Data.strPermISpis) || SICheckPurchased("stellarfox_item_perfect_package") || SICheckPurchased("stellarfox_item_perfect_package_sale");
		}

		// Gems and items

		public int GetCash(){
			return cash;
		}

		public void AddCash(int n){
			cash += n;
		}

		// the caller checks GetCash first
		public void UseCash(int n){
			cash -= n;
		}

		public int GetItemCount(int kind){
			int n;
			items.TryGetValue(kind, out n);
			return n;
		}

		public void AddItem(int kind, int n){
			items[kind] = GetItemCount(kind) + n;
		}

		public void UseItem(int kind){
			items[kind] = GetItemCount(kind) - 1;
		}

		// Special items, one Item record per product id

		Item SIFind(string pid){
			return specialItems.Find(item => item.getId() == pid);
		}

		// registers a product; an existing record (and its purchase) is kept
		public void SIAddItems(Item item){
			if (SIFind(item.getId()) == null) specialItems.Add(item);
		}

		public void SIPurchaseSpcItem(string pid)
		{
			Item item = SIFind(pid);
			if (item == null)
			{
				item = new Item(pid);
				specialItems.Add(item);
			}
			item.PurchaseItem();
		}

		public bool SICheckPurchased(string pid){
			Item item = SIFind(pid);
			return item != null && item.CheckPurchased();
		}

		public long SIGetPurchasedTime(string pid){
			Item item = SIFind(pid);
			return item == null ? 0 : item.GetPurchasedTime();
		}

		public void SIUnPurchaseSpcItem(string pid){
			Item item = SIFind(pid);
			if (item != null) item.UnPurchaseItem();
		}

		// Ad removal, share and like

		public bool PurchasedGame(){
			return bAdRemoved;
		}

		public void BuyGame(){
			bAdRemoved = true;
		}

		public bool CheckShared(){
			return shareReward.get;
		}

		public void ShareGame(){
			shareReward.get = true;
		}

		public bool CheckLiked(){
			return likeReward.get;
		}

		public void LikePage(){
			likeReward.get = true;
		}

		// Skins

		Skin FindSkin(int id){
			return skins.Find(skin => skin.id == id);
		}

		public void AddSkin(int cost, int id){
			if (FindSkin(id) == null) skins.Add(new Skin(cost, id));
		}

		public void SetSkinPrice(int cost, int id){
			Skin skin = FindSkin(id);
			if (skin != null) skin.SetPrice(cost);
		}

		public void PurchaseSkin(int id){
			Skin skin = FindSkin(id);
			if (skin != null) skin.purchase();
		}

		public bool isSkinPurchased(int id){
			Skin skin = FindSkin(id);
			return skin != null && skin.isPurchased();
		}

		// Login reward

		RetentionReward FindReward(int id){
			return rewards.Find(reward => reward.rewardID == id);
		}

		// registers reward id once; later calls keep the record and its count
		public void AddReward(int type, int quantity, int requirement, int id)
		{
			if (FindReward(id) != null) return;
			RetentionReward reward = new RetentionReward();
			reward.setRequirements(type, quantity, requirement, id);
			rewards.Add(reward);
		}

		// times reward id was claimed (0 = never)
		public int getCurrentRewardCount(int id){
			RetentionReward reward = FindReward(id);
			return reward == null ? 0 : reward.count;
		}

		/// <summary>
		/// Records a claim of reward id: its count goes up and the daily cooldown starts now.
		/// </summary>
		public void ClaimReward(int id)
		{
			RetentionReward reward = FindReward(id);
			if (reward != null) reward.count++;
			lastRewardTime = System.DateTime.Now.Ticks;
		}

		// due when never claimed or the last claim is Data.nDailyRewardCooldown old
		public bool isRewardAvailable(){
			return lastRewardTime == 0 || System.DateTime.Now.Ticks - lastRewardTime >= Data.nDailyRewardCooldown;
		}

		// Daily maps

		DailyMap FindDailyMap(string mapid){
			return dailyStars.Find(map => map.mapid == mapid);
		}

		public int GetDailyStar(string mapid){
			DailyMap map = FindDailyMap(mapid);
			return map == null ? 0 : map.GetStar();
		}

		public void SetDailyStar(int stars, string mapid)
		{
			DailyMap map = FindDailyMap(mapid);
			if (map == null) dailyStars.Add(new DailyMap(mapid, stars));
			else map.star = stars;
		}

		public int GetAllDailyStars()
		{
			int total = 0;
			foreach (DailyMap map in dailyStars)
			{
				total += map.GetStar();
			}
			return total;
		}

		// the daily rollover: new maps, so no stars and no star rewards yet
		public void ResetDailyStars(){
			dailyStars.Clear();
			dailyMapReward = new bool[3];
		}

		public long GetDailyResetTime(){
			return dailyResetTime;
		}

		public void SetDailyResetTime(long ticks){
			dailyResetTime = ticks;
		}

		public string GetDailyResetTimeString(){
			return dailyResetTimeString;
		}

		public void SetDailyResetTimeString(string key){
			dailyResetTimeString = key;
		}

		public bool CheckDailyMapReward(int i){
			return i >= 0 && i < dailyMapReward.Length && dailyMapReward[i];
		}

		public void SetDailyMapReward(int i, bool got){
			dailyMapReward[i] = got;
		}
	}
}
