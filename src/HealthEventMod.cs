using UnityEngine;

[System.Serializable]
public abstract class HealthEventMod
{
    // For reference. not required
    public string modName;
    /// <summary>
    /// Takes a health event and returns the changed event.
    /// </summary>
    public abstract HealthEvent Modify(HealthEvent healthEvent);
}
