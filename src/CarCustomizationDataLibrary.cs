/*
 * Holds the wheel, spoiler and sticker item lists and answers lookups by category, id and index,
 * reading and writing lock state through PlayerData. Initialize must run before any other member,
 * since it builds the category list that every lookup searches. On its first run it also migrates
 * index-based saves to id-based ones. CarCustomizationCategoryData wraps one category and can
 * split its items into locked and unlocked copies using the Car singleton's library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityToolbag;

[Serializable]
public class CarCustomizationCategoryData
{
    public CustomizationCategory Category;

    [Reorderable]
    public List<CarCustomizationDataObject> Items;

	public bool AvailableInSpinner;

    /// <summary>
    /// Builds a new wrapper with the same category and only the locked items; AvailableInSpinner
    /// stays false on the copy.
    /// </summary>
    public CarCustomizationCategoryData GetLockedItems()
    {
        return new CarCustomizationCategoryData
        {
            Category = Category,
            Items = Items.FindAll(x => Singleton<Car>.Instance.CarCustomizationsLibrary.IsLocked(Category, x))
        };
    }

    public CarCustomizationCategoryData GetUnlockedItems()
    {
        return new CarCustomizationCategoryData
        {
            Category = Category,
            Items = Items.FindAll(x => !Singleton<Car>.Instance.CarCustomizationsLibrary.IsLocked(Category, x))
        };
    }
}

/// <summary>
/// This class loads in a CarCustomizationsDataLibrary, and abstracts functions related to
/// player unlocked data.
/// </summary>
[CreateAssetMenu(fileName = "CarCustomizationsDataLibrary", menuName = "REKT/CarCustomizationsDataLibrary", order = 1)]
public class CarCustomizationDataLibrary : ScriptableObject
{
    [SerializeField] private CarCustomizationCategoryData wheelCustomizations;
    [SerializeField] private CarCustomizationCategoryData spoilerCustomizations;
    [SerializeField] private CarCustomizationCategoryData stickerCustomizations;

    private List<CarCustomizationCategoryData> carCustomizations;

    public IEnumerable<CarCustomizationCategoryData> Categories { get { return carCustomizations; } }

    public void Initialize()
    {
        // The order here is wheels, spoilers, stickers, which is the order that Categories and the
        // spinner methods walk.
        carCustomizations = new List<CarCustomizationCategoryData>();
        carCustomizations.Add(wheelCustomizations);
        carCustomizations.Add(spoilerCustomizations);
        carCustomizations.Add(stickerCustomizations);

        if (!PlayerData.Customizations_ConvertedToIndentifierSaving)
        {
            TurnIndexToIdentifiersSave();
        }
    }

    /// <summary>
    /// Returns total number of customizations for a category
    /// </summary>
    public int CustomizationsCount(CustomizationCategory category)
    {
        // First throws InvalidOperationException when no category matches, as do the other
        // First-based lookups.
        return carCustomizations.First(c => c.Category == category).Items.Count;
    }

    /// <summary>
    /// Returns all customizations
    /// </summary>
    public CarCustomizationDataObject[] GetCustomizations(CustomizationCategory category)
    {
        return carCustomizations.First(c => c.Category == category).Items.ToArray();
    }

    public CarCustomizationDataObject GetCustomization(CustomizationCategory category, string id)
    {
        CarCustomizationCategoryData data = carCustomizations.First(c => c.Category == category);
        // An unknown id falls back to the category's first item instead of returning null.
        CarCustomizationDataObject customization =data.Items.Find(x => x.Id == id);

        if (customization == null)
        {
            return GetDefaultCustomization(category);
        }

        return customization;
    }

    public CarCustomizationDataObject GetCustomization(CustomizationCategory category, int index)
    {
        CarCustomizationCategoryData data = carCustomizations.First(c => c.Category == category);

        // Out-of-range indices, negatives included, fall back to the first item; with 5 items,
        // index 5 returns item 0.
        if (index < 0 || index > data.Items.Count - 1)
        {
            return GetDefaultCustomization(category);
        }

        return data.Items[index];
    }

    public List<CarCustomizationCategoryData> GetAllLockedSpinnerCustomizations()
    {
        List<CarCustomizationCategoryData> carCustomizationCategories = new List<CarCustomizationCategoryData>();

        foreach (var category in carCustomizations)
        {
            if (category.AvailableInSpinner)
            {
                CarCustomizationCategoryData data = category.GetLockedItems();

                // Categories with no locked items are left out, so the list is empty once every
                // spinner item is unlocked.
                if (data.Items != null && data.Items.Count > 0)
                {
                    carCustomizationCategories.Add(data);
                }
            }
        }

        return carCustomizationCategories;
    }

    public int GetIndexOfCustomization(CarCustomizationDataObject customization)
    {
        // Searches every category for the exact object reference; the first category that contains
        // it supplies the index.
        return carCustomizations.First(c => c.Items.Contains(customization)).Items.IndexOf(customization);
    }

    /// <summary>
    /// Sets a customization as unlocked (no longer locked) in memory. Be sure to save after calling this.
    /// </summary>
    public void Unlock(CustomizationCategory category, CarCustomizationDataObject customization)
    {
        PlayerData.SetCustomizationWon(category, customization, true);
    }

    public void Unlock(CustomizationCategory category, string id)
    {
        PlayerData.SetCustomizationWon(category, id, true);
    }

    public CarCustomizationDataObject GetDefaultCustomization(CustomizationCategory category)
    {
        // The first item is the default; Find yields null for a missing category, and Items[0]
        // throws on an empty list.
        return carCustomizations.Find(x => x.Category == category).Items[0];
    }

    public void UnlockAll(CustomizationCategory category)
    {
        CarCustomizationCategoryData data = carCustomizations.First(x => x.Category == category);

        for (int i = 0; i < data.Items.Count; i++)
        {
            PlayerData.SetCustomizationWon(category, data.Items[i], true);
        }
    }

    public bool IsLocked(CustomizationCategory category, CarCustomizationDataObject customization)
    {
        // Default-unlocked items never count as locked, whatever PlayerData holds.
        if (customization.UnlockedByDefault)
        {
            return false;
        }

        return !PlayerData.IsCustomizationWon(category, customization);
    }

    public int TotalLockedSpinnerItems()
    {
        int locked = 0;

        foreach (var category in carCustomizations)
        {
            if (!category.AvailableInSpinner)
            {
                continue;
            }

            for (int i = 0; i < category.Items.Count; i++)
            {
                if (IsLocked(category.Category, category.Items[i]))
                {
                    locked++;
                }
            }
        }

        return locked;
    }

    public int GetIndexFromId(CustomizationCategory category, string id)
    {
        CarCustomizationCategoryData data = carCustomizations.Find(x => x.Category == category);

        if(data == null)
        {
            return -1;
        }

        // Returns -1 both for a missing category and for an id that is not found.
        return data.Items.FindIndex(x => x.Id == id);
    }

    public string GetIdFromIndex(CustomizationCategory category, int index)
    {
        CarCustomizationCategoryData data = carCustomizations.Find(x => x.Category == category);

        if(data == null)
        {
            return string.Empty;
        }

        // The index is not range-checked here, so an invalid one throws
        // ArgumentOutOfRangeException.
        return data.Items[index].Id;
    }

    /// <summary>
    /// Migrates the index-based save layout: per-item lock flags under index keys become won flags
    /// keyed by item, and each car's saved wheel index becomes a wheel id. The converted flag set
    /// at the end keeps Initialize from running it again.
    /// </summary>
    void TurnIndexToIdentifiersSave()
    {
        foreach (var cat in carCustomizations)
        {
            CustomizationCategory category = cat.Category;
            string categoryName = category.ToString();

            foreach (var item in cat.Items)
            {
                // PreviousIndex -1 marks an item with no index key to migrate.
                if (item.PreviousIndex == -1)
                {
                    continue;
                }

                // For Wheels and PreviousIndex 3 the key is "lockedWheels3"; a missing key reads
                // as locked, so the item is saved as not won.
                string key = "locked" + categoryName + item.PreviousIndex;
                bool locked = PlayerData.GetBool(key, true);
                PlayerData.SetCustomizationWon(category, item, !locked);
                PlayerData.DeleteKey(key);
            }

            if (category == CustomizationCategory.Wheels)
            {
                foreach (var car in Singleton<Car>.Instance.GetAllCarModels())
                {
                    // An int plus a string concatenates, so a car with PreviousIndex 2 reads the
                    // key "2Wheels"; an out-of-range index maps to the default wheel.
                    int wheel = PlayerData.GetInt(car.PreviousIndex + categoryName, 0);
                    var newwheel = GetCustomization(category, wheel);

                    // Index 0 is skipped, so that car gets no wheel id entry.
                    if (wheel != 0)
                    {
                        PlayerData.SetString(car.Id + CustomizationCategory.Wheels.ToString(), newwheel.Id);
                    }
                }
            }
        }

        PlayerData.Customizations_ConvertedToIndentifierSaving = true;
    }
}
