/*
 * Controls global time through named TimeMods, which are added via the static Instance. A pause or
 * any StopTime mod sets timeScale to 0 and shows the cursor, and lifetimes do not count down
 * during that time. Otherwise the cursor is hidden, lifetimes count down in unscaled time, and any
 * HitStop mod sets the scale to 0.15.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeMod
{
  public string modType;
  public float lifetime;
}

public class TimeManager : MonoBehaviour
{
  public static TimeManager Instance;
  public List<TimeMod> timeMods = new List<TimeMod>();
  public bool isPaused;

  void Awake()
  {
    Instance = this;
  }

  // Update is called once per frame
  void Update()
  {
    if (isPaused || timeMods.Exists(x => x.modType == "StopTime"))
    {
      if (!Cursor.visible)
      {
        Cursor.visible = true;
      }
      Time.timeScale = 0f;
      return;
    }
    if (Cursor.visible)
    {
      Cursor.visible = false;
    }


    if (timeMods.Count > 0)
      for (int i = timeMods.Count - 1; i >= 0; i--)
      {
        TimeMod mod = timeMods[i];
        // A lifetime of -1, which is AddMod's default, never counts down or gets removed. Clamping
        // at 0 makes the equality check below hit an expiring mod exactly.
        if (mod.lifetime > 0)
        {
          mod.lifetime = Mathf.Clamp(mod.lifetime - Time.unscaledDeltaTime, 0, mod.lifetime);
        }
        if (mod.lifetime == 0)
        {
          timeMods.RemoveAt(i);
        }
      }

    if (timeMods.Exists(x => x.modType == "HitStop"))
    {
      Time.timeScale = 0.15f;
    }
    else
    {
      Time.timeScale = 1f;
    }
  }

  public TimeMod AddMod(string modType, float lifetime = -1)
  {
    TimeMod mod = new TimeMod();
    mod.modType = modType;
    mod.lifetime = lifetime;
    timeMods.Add(mod);
    return mod;
  }
}
