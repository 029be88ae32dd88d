/*
 * Health event mod that cancels any non-negative damage with the reason HitIFrame.
 */
using UnityEngine;

public class HitIFrameMod : HealthEventMod
{
    public override HealthEvent Modify(HealthEvent healthEvent)
    {
        if(healthEvent.healthDamage >= 0){ healthEvent.cancelReason = modName; }
        return healthEvent;
    }

    public string modName = "HitIFrame";
}
