/*
 * Opens reward chests in a set order. Chip amounts are scaled by region, an empty chest is
 * rejected and avatars the player already owns are dropped. Currencies then go to PlayerManager
 * and other items to Inventory, OnChestOpened fires, and a popup shows when a MenuManager exists.
 * The CalculateReward overloads pick one reward from a weighted list and turn it into a Chest
 * through ItemLibrary. LoadTexture is a coroutine that downloads one texture and exposes it with a
 * loaded flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChestManager : Singleton<ChestManager>
{
	/// <summary>
	/// Chip multiplier per region, indexed by region minus 1 after region is clamped to 1..6.
	/// Region 3 turns 100 chips into 800, and region 9 is treated as 6, giving 80 times.
	/// </summary>
	private int[] RegionMultipliersForChips = { 1, 2, 8, 25, 50, 80 };

	public bool UniqueChestTextureLoaded { get; private set; }
    public Texture2D UniqueChestTexture { get; private set; }
    private const int ATLAS_SIZE = 2048;

    public void Init()
	{
		
	}

    /// <summary>
    /// Run through StartCoroutine. The loaded flag is cleared first so readers wait, and on failure
    /// it stays false while UniqueChestTexture keeps its earlier value.
    /// </summary>
    public IEnumerator LoadTexture(string url)
    {
        UniqueChestTextureLoaded = false;
        Texture2D tex = new Texture2D(ATLAS_SIZE, ATLAS_SIZE, TextureFormat.RGBA32,false); 
        using (WWW www = new WWW(url))
        {
            yield return www;
            // isDone is true after the yield even on failure, so success is judged by the absence
            // of an error.
            if (string.IsNullOrEmpty(www.error))
            {
                www.LoadImageIntoTexture(tex);
                UniqueChestTexture = tex;
                UniqueChestTextureLoaded = true;
                
                Debug.LogFormat("Texture: '{0}' was succesfully downloaded", url);
            }
            else if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
        }
    }

    private void Update()
	{
	}

    /// <summary>
    /// Changes amounts in place on the chest's items, so passing the same Chest to OpenChest twice
    /// multiplies its chips twice.
    /// </summary>
    private void AdjustChipsRewardForRegion(List<Item> items, int region)
    {
	    foreach (var item in items)
	    {
		    if (item.id != "currency_chips")
			    continue;
		    
		    if (region > 6)
			    region = 6;
		    
		    if (region < 1)
			    region = 1;
		    
		    var multiplier = RegionMultipliersForChips[region - 1];
		    item.amount = multiplier * item.amount;
	    }
    }

    private void RemoveDuplicateAvatars(Chest chest)
    {
	    // Walks backwards so RemoveAt does not shift an unvisited item into the current index.
	    for (int i = chest.items.Count - 1; i >= 0; i--)
	    {
		    if(chest.items[i].category != Category.AVATARS)
			    continue;
		    
		    if (Inventory.Instance.ContainsItem(chest.items[i].id))
		    {
			    chest.items.RemoveAt(i);
		    }
	    }
    }

	/// <summary>
	/// Duplicate removal runs after the empty check, so a chest holding only owned avatars opens
	/// empty.
	/// </summary>
	public void OpenChest(Chest chest, SkinName skin, string openedBy, int region)
	{
		if (chest == null)
			throw new NullReferenceException("The chest that you are trying to open is null.");

		//adjust chips reward as per region
		AdjustChipsRewardForRegion(chest.items, region);
		
		if (chest.items.Count <= 0)
			throw new Exception("Trying to open a chest that contains no items. Please fill the chest with items before opening it.");

		//remove duplicate player avatars
		RemoveDuplicateAvatars(chest);

		chest.UpdateIcons();


		// Items are credited before the event fires and the popup opens, so listeners already see
		// the updated balances and inventory.
		AddItemsToInventory(chest.items);
		GameEvents.OnChestOpened?.Invoke(chest, openedBy);

		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.Show<ChestPopupMenu>(chest, skin);
		}
	}

	public void OpenChest(int level, List<Item> items, SkinName skin, string openedBy, int region)
	{
		OpenChest(new Chest(level, items), skin, openedBy, region);
	}

	public void OpenChest(Reward reward, SkinName skin, string openedBy, int region)
	{
		OpenChest(new Chest(reward.level, reward.items), skin, openedBy, region);
	}

	public void OpenChest(string jsonString, SkinName skin, string openedBy, int region)
	{
		List<Reward> rewards = ConvertJSON(jsonString);
		Chest chest = CalculateReward(rewards);
		OpenChest(chest, skin, openedBy, region);
	}

	private void AddItemsToInventory(List<Item> items)
	{
		// Chip amounts are added as they are, while ticket amounts are cast to int. Non-currency
		// items go to Inventory, which also casts the amount to int.
		for (int i = 0; i < items.Count; i++)
		{
			switch (items[i].category)
			{
				case Category.CURRENCY:
					switch (GetRewardType(items[i]))
					{
						case RewardType.CHIPS:
							PlayerManager.Instance.UserChips += items[i].amount;
							break;
						case RewardType.TICKETS:
							PlayerManager.Instance.UserTickets += (int)items[i].amount;
							break;
						default:
							break;
					}
					break;
				default:
					Inventory.Instance.AddItem(items[i]);
					break;
			}
		}
	}

	/// <summary>
	/// Any currency id other than the ticket id counts as chips.
	/// </summary>
	public RewardType GetRewardType(Item item)
	{
		switch (item.category)
		{
			case Category.CURRENCY:
				switch (item.id)
				{
					case "currency_tickets":
						return RewardType.TICKETS;
					case "currency_chips":
					default:
						return RewardType.CHIPS;
				}
			case Category.AVATARS:
				return RewardType.AVATARS;
			default:
				return RewardType.ITEMS;
		}
	}

	public List<Reward> ConvertJSON(string jsonString)
	{
		List<Reward> rewards = new List<Reward>();

		//JSON Object stuff
		var jsonObject = JsonUtility.FromJson<JSONObject>(jsonString);

		return rewards;
	}

	/// <summary>
	/// Weighted pick: a roll between 0 and the sum of percentages is compared with running sums.
	/// With 50, 30 and 20, a roll of 65 passes the 50 mark and stops at 80, choosing the second
	/// reward. The inclusive float Random.Range allows a roll equal to the total, which matches no
	/// reward, so a uniformly random reward is returned instead.
	/// </summary>
	public Chest CalculateReward(List<Reward> possibleRewards)
	{
		float currentReward = 0;
		float maxChance = Random.Range(0, GetMaxChance(possibleRewards));

		for (int i = 0; i < possibleRewards.Count; i++)
		{
			currentReward += possibleRewards[i].percentage;
			if (maxChance < currentReward)
			{
				return GetChestFromReward(possibleRewards[i]);
			}
		}

		return GetChestFromReward(possibleRewards[Random.Range(0, possibleRewards.Count)]);
	}

	/// <summary>
	/// Same weighted pick, limited to rewards of the given level. Returns null and logs an error
	/// when no reward has that level.
	/// </summary>
	public Chest CalculateReward(List<Reward> possibleRewards, int level)
	{
		List<Reward> rewardsByLevel = new List<Reward>();

		for (int i = 0; i < possibleRewards.Count; i++)
		{
			if (possibleRewards[i].level == level)
				rewardsByLevel.Add(possibleRewards[i]);
		}

		if(rewardsByLevel.Count == 0)
		{
			Debug.LogError("ChestManager; CalculateReward; Couldn't find chest for level " + level);
			return null;
		}

		float currentReward = 0;
		float maxChance = Random.Range(0, GetMaxChance(rewardsByLevel));

		for (int i = 0; i < rewardsByLevel.Count; i++)
		{
			currentReward += rewardsByLevel[i].percentage;
			if (maxChance < currentReward)
			{
				return GetChestFromReward(rewardsByLevel[i]);
			}
		}

		return GetChestFromReward(rewardsByLevel[Random.Range(0, rewardsByLevel.Count)]);
	}

	private Chest GetChestFromReward(Reward reward)
	{
		List<Item> items = new List<Item>();
		for (int i = 0; i < reward.items.Count; i++)
		{
			items.Add(ItemLibrary.GetItem(reward.items[i].id, reward.items[i].amount));
		}

		return new Chest(reward.level, items);
	}

	/// <summary>
	/// Percentages need not add up to 100, since the roll is scaled to their sum.
	/// </summary>
	private float GetMaxChance(List<Reward> possibleRewards)
	{
		float maxChance = 0;

		for (int i = 0; i < possibleRewards.Count; i++)
			maxChance += possibleRewards[i].percentage;

		return maxChance;
	}
}
