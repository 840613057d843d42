using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Items
{
    /// <summary>
    /// Serializable object containing all data related to a category of items
    /// </summary>
    /// <remarks>
    /// You must make sure to insert the class right away within the Categories
    /// list found in the ItemLibrary class.
    /// Make sure the path points to the directory that contains all respective item icons.
    /// </remarks>
    [Serializable]
    public class ItemCategory
    {
        public Category category;
        public string path;
        public List<Item> items;

        /// <summary>
        /// Sets each item's category to this one, changing the Item objects passed in; items given
        /// in a shared list take the last category built with them.
        /// </summary>
        public ItemCategory(Category category, string path, List<Item> items)
        {
            this.category = category;
            this.path = path;
            this.items = items;
            for (int i = 0; i < this.items.Count; i++)
            {
                this.items[i].category = this.category;
            }
        }

        /// <summary>
        /// Fills the icon lazily on the shared Item, so the catalogue entry keeps its sprite after
        /// the first lookup.
        /// </summary>
        public Item GetItem(string id)
        {
            Item item = items.Find(x => x.id == id);
            if (item != null)
            {
                if (item.icon == null)
                {
                    item.icon = ItemLibrary.GetIcon(item);
                }

                return item;
            }

            return null;
        }
    }

    /// <summary>
    /// Dynamic library containing all important information about every category and its items.
    /// </summary>
    /// <description>
    /// You can use this library to obtain important data about items, such as their name, icon, and their category.
    /// In addition to that, you can also load all icons for a specific category.
    /// </description>
    public class ItemLibrary
    {
        /// <summary>
        /// Lookup by id walks categories in this order and returns the first match, so ids must be
        /// unique across categories.
        /// </summary>
        public static readonly List<ItemCategory> Categories = new List<ItemCategory>()
        {
            new ItemCategory(Category.CURRENCY, "",                new List<Item>{
                new Item("CHIPS", "", "currency_chips"),
                new Item("TICKET", "", "currency_tickets")
            }),
            
            new ItemCategory(Category.AVATARS, "Items/Avatars/",   new List<Item>{
                new Item("CUSTOM_AVATAR_1", "The name's Aces, Jake Aces.", "custom_avatar_1"),
                new Item("CUSTOM_AVATAR_2", "The name's Wilson, Kimberley Wilson.", "custom_avatar_2"),
                new Item("Santa Claus", "Ho ho ho!", "christmas_avatar_1"),
                new Item("Froz-T", "Brrr...", "christmas_avatar_2"),
                new Item("\"Crunchy\" Pete", "Please do not eat him alive.", "christmas_avatar_3"),
                new Item("\"Merry\" Millie", "You're lucky it's Christmas...", "christmas_avatar_4"),
                new Item("\"Jingle\" Jim", "The name's Jim, 'Jingle' Jim.", "christmas_avatar_5")
            }),
            
            new ItemCategory(Category.SPINTOKEN, "Items/SpinTokens/", new List<Item>{
                    new Item("SUPER_SPIN_TOKEN", "Use this token to get a FREE Super Spin!",   "superSpinToken"),
                    new Item("MEGA_SPIN_TOKEN",  "Use this token to get a FREE Mega Spin!",    "megaSpinToken"),
                    new Item("ULTRA_SPIN_TOKEN", "Use this token to get a FREE Ultra Spin!", "ultraSpinToken")
            })
        };

        /// <summary>
        /// Keeps track of all loaded icons, so we don't have to reload them.
        /// </summary>
        public static Dictionary<string, Sprite> Icons = new Dictionary<string, Sprite>();

        /// <summary>
        /// Gets the name of an item by its ID within a category.
        /// </summary>
        /// <param name="id">The ID of the item to search for</param>
        /// <returns>The name of the item.</returns>
        public static string GetName(string id)
        {
            try
            {
                for (int i = 0; i < Categories.Count; i++)
                {
                    Item item = Categories[i].GetItem(id);
                    if (item != null)
                    {
                        return item.name;
                    }
                }

                // Thrown only to be caught below and logged; callers see null, never an exception.
                throw new KeyNotFoundException("Could not find an item with the given ID to find its name");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns data related to a specific item.
        /// </summary>
        /// <param name="id">The ID of the item to search for</param>
        /// <returns>The item with the fitting ID.</returns>
        public static Item GetItem(string id, long amount = 1)
        {
            try
            {
                for (int i = 0; i < Categories.Count; i++)
                {
                    Item item = Categories[i].GetItem(id);
                    if (item != null)
                    {
                        // Returns a copy, so setting amount never changes the shared catalogue
                        // entry.
                        return new Item(item) { amount = amount };
                    }
                }

                throw new KeyNotFoundException("Could not find an item with the given ID");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns a list of items that belong to a specific category.
        /// </summary>
        /// <param name="category">The category to filter by</param>
        /// <returns>A list of items linked to the specified category of the given item.</returns>
        public static ItemCategory GetItemsByCategory(Category category)
        {
            try
            {
                ItemCategory itemCategory = Categories.Find(x => x.category == category);
                if (itemCategory != null)
                {
                    return itemCategory;
                }

                throw new KeyNotFoundException("Could not find an ItemCategory with the given category");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the category data of an item by one of its instances.
        /// </summary>
        /// <param name="item">The instance to filter by</param>
        /// <returns>The category of the given item.</returns>
        public static ItemCategory GetCategory(Item item)
        {
            // As long as the given item is an instance of the Item class
            // this method should work as expected.
            // The type does not matter, only the instance will.
            try
            {
                ItemCategory itemCategory = Categories.Find(x => x.category == item.category);
                if (itemCategory != null)
                {
                    return itemCategory;
                }

                throw new KeyNotFoundException("Could not find an ItemCategory with the given Item");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns an icon linked to an item, if any exists.
        /// </summary>
        /// <param name="id">The ID of the item to search for</param>
        /// <returns>An icon containing a 'Sprite' type instance of the matched item or <c>null</c> if the item cannot be found.</returns>
        public static Sprite GetIcon(string id)
        {
            Item item = GetItem(id);

            return GetIcon(item);
        }

        /// <summary>
        /// Returns an icon linked to an item, if any exists.
        /// </summary>
        /// <param name="item">The item to search for</param>
        /// <returns>An icon containing a 'Sprite' type instance of the matched item or <c>null</c> if the item cannot be found.</returns>
        public static Sprite GetIcon(Item item)
        {
            if (item == null)
            {
                // Thrown outside the try below, so unlike the other lookups this one reaches the
                // caller. GetIcon(string) with an unknown id ends up here.
                throw new NullReferenceException("The given item is null. Please enter a valid item");
            }

            if (item.category == Category.CURRENCY) return null;

            try
            {
                // Failed loads are not cached, so a missing icon is retried and logged on every
                // call.
                if (!Icons.ContainsKey(item.id))
                {
                    Sprite sprite = LoadIconForItem(item);
                    if (sprite != null)
                    {
                        Icons.Add(item.id, sprite);
                        return sprite;
                    }

                    throw new MissingReferenceException("Could not load an icon for this item. Are you sure the matching icon is located in: '" +
                                                        $"Resources/{GetIconPathForItem(item)}' as '{item.id}'?");
                }

                // else
                return Icons[item.id];
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Loads an icon for a specific item.
        /// </summary>
        /// <param name="item">The target item to load the icon for</param>
        /// <returns>An icon, if an icon was found for the item.</returns>
        /// <remarks>
        /// Make sure the icon is located in 'Resources/<specific category path>/<item ID>'.
        /// Please check 'GetIconPathForItem()' to know how this path is fetched.
        /// 
        /// Make sure the file format is named after the ID of the item itself.
        /// </remarks>
        public static Sprite LoadIconForItem(Item item)
        {
            try
            {
                // Path is category folder plus id, e.g. "Items/SpinTokens/" + "superSpinToken"
                // gives "Items/SpinTokens/superSpinToken" under Resources. Never empty while
                // item.id is not empty.
                string path = GetIconPathForItem(item) + item.id;
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("Path is null or empty");
                }

                // Resources.Load returns null, not an exception, when nothing is found at the
                // path.
                Sprite icon = Resources.Load<Sprite>(path);
                return icon;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the path for an item.
        /// Used to load the icon of the item with <see cref="LoadIconForItem"/>
        /// </summary>
        /// <param name="item">The target item to get the path for</param>
        /// <returns>The folder path of the item's category.</returns>
        public static string GetIconPathForItem(Item item)
        {
            ItemCategory file = GetCategory(item);
            if (file != null)
            {
                return file.path;
            }

            // An unknown category gives an empty prefix, so the id alone is looked up at the
            // Resources root.
            return "";
        }
    }
}
