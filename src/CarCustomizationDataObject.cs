using System;
using UnityEngine;

/// <summary>
/// This is a scriptable object that will be added to by Car Designers for extra customizability options
/// </summary>
[CreateAssetMenu(fileName = "New CarCustomizationDataObject", menuName = "REKT/New CarCustomizationDataObject", order = 1)]
public class CarCustomizationDataObject : ScriptableObject
{
    public string Id;
    public int PreviousIndex;
    public Mesh[] Meshes;
    public bool UnlockedByDefault;

    [NonSerialized] public bool Unlocked;

    public bool IsValid()
    {
        bool valid = !string.IsNullOrEmpty(Id) && Meshes != null;

        if (!valid)
        {
        }

        return valid;
    }
}
