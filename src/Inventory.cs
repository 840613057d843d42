/*
 * Keeps the player's owned items in InventoryData, persisted as JSON under a fixed key. Init must
 * run before use: it loads the data and subscribes to key input and shop purchases. Items stack by
 * id, and every add or remove saves at once. GameEvents report each add and each removal of a
 * whole stack.
 */
using IxdeTo.PokerWorld.Items;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inventory : Singleton<Inventory>
{
	string SAVE_KEY = "saveKeyInventory";
	[SerializeField]
	private InventoryData _inventoryData;
	public InventoryData InventoryData
	{
		get
		{
			return _inventoryData;
		}
	}

	public void Init()
	{
		Load();

		InputManager.OnKeyDownInput += OnKeyDownInput;
		ShopManager.OnShopProductBought += OnShopProductBought;

	}

	private void OnKeyDownInput(KeyCode key)
	{
		if(key == KeyCode.I)
		{
			Item item = ItemLibrary.GetItem("custom_avatar_1", 1);

			if (!ContainsItem(item.id))
				AddItem(item.id, item.category, 1);

			item = ItemLibrary.GetItem("custom_avatar_2", 1);

			if (!ContainsItem(item.id))
				AddItem(item.id, item.category, 1);
		}
		else if(key == KeyCode.J)
		{
			List<InventoryItem> avatars = Inventory.Instance.GetAllItemsOfCategory(IxdeTo.PokerWorld.Items.Category.AVATARS);

			foreach (var avatar in avatars)
			{
				Debug.Log("InventoryItem " + avatar.id);
			}
		}
	}

	private void OnShopProductBought(ShopProduct shopProduct)
	{
		if(IsInventoryItem(shopProduct.productType))
		{
			AddItem(shopProduct.productId, shopProduct.productType, shopProduct.productAmount);
		}
	}

	/// <summary>
	/// Only products whose type is the SPIN_TOKEN name become inventory items; empty, "0" and every
	/// other type are skipped.
	/// </summary>
	private bool IsInventoryItem(string productType)
	{
		if(string.IsNullOrEmpty(productType) || productType == "0")
		{
			return false;
		}

		//All shop items of the type of spintoken are inventory items.
		//They are treated as consumables and not as items.
		if (ShopProductCurrencyType.SPIN_TOKEN.ToString() == productType)
		{
			return true;
		}

		//The other types (CHIPS, TICKETS) are currency's and thus not inventory items.
		return false;
	}

	private void Save()
	{
		if (_inventoryData != null)
		{
			string json = UnityEngine.JsonUtility.ToJson(_inventoryData);
			Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, json);
		}
	}

	private void Load()
	{
		// A missing key and an empty stored string both give a new InventoryData.
		if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY))
		{
			var inventoryString = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

			if (!string.IsNullOrEmpty(inventoryString))
			{
				_inventoryData = JsonUtility.FromJson<InventoryData>(inventoryString);
			}
			else
			{
				_inventoryData = new InventoryData();
			}
		}
		else
		{
			_inventoryData = new InventoryData();
		}
	}

	public bool ContainsItem(string id)
	{
		// A null or empty list counts as not containing the id.
		if(_inventoryData.items != null && _inventoryData.items.Count > 0)
			return _inventoryData.items.Find(s => s.id == id) != null;

		return false;
	}

	public List<InventoryItem> GetAllItemsOfCategory(IxdeTo.PokerWorld.Items.Category category)
	{
		if (_inventoryData.items != null && _inventoryData.items.Count > 0)
			return _inventoryData.items.Where(s => s.type == category.ToString()).ToList();

		return new List<InventoryItem>();
	}

	public InventoryItem GetItem(string id)
	{
		if (_inventoryData.items != null && _inventoryData.items.Count > 0)
			return _inventoryData.items.Find(s => s.id == id);

		return null;
	}

	public void AddItem(Item item)
	{
		// The amount is cast to int, dropping any fraction.
		AddItem(item.id, item.category, (int)item.amount);
	}

	public void AddItem(string id, IxdeTo.PokerWorld.Items.Category category, int amount)
	{
		AddItem(id, category.ToString(), amount);
	}

	/// <summary>
	/// An existing stack with the same id is increased; otherwise a new entry keeps the given type.
	/// Either way the data is saved and OnItemAdded gets the stacked item.
	/// </summary>
	private void AddItem(string id, string type, int amount)
	{
		InventoryItem item = GetItem(id);

		if (item == null)
		{
			item = new InventoryItem();
			item.id = id;
			item.amount = amount;
			item.type = type;

			_inventoryData.items.Add(item);
		}
		else
		{
			item.amount += amount;
		}

		Save();
		GameEvents.OnItemAdded?.Invoke(item);
	}

	/// <summary>
	/// Subtracts the amount and drops the entry once it reaches zero or less, so removing 5 from 3
	/// removes it. OnItemRemoved fires only then. An unknown id changes nothing but still saves.
	/// </summary>
	public void RemoveItem(string id, int amount = 1)
	{
		InventoryItem item = GetItem(id);

		if (item != null)
		{
			item.amount -= amount;
			if (item.amount <= 0)
			{
				_inventoryData.items.Remove(item);
				GameEvents.OnItemRemoved?.Invoke(item);
			}
		}

		Save();
	}
}
