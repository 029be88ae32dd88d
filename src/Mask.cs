using UnityEngine;

public class Mask : MonoBehaviour
{
	public static bool coolingDown;

    [Header("Stats")]
    public string maskName;
    public string maskDescription;

	public int potency;
	public bool potencySet;

	public int basePotency = 100;
    public float attackMult = 1f;
    public float defenseMult = 1f;
    public float speedMult = 1f;
    public float invincibilityMult = 1f;

    public BaseAbility activeAbility;

    public RuneData[] runes = new RuneData[4];

	public Material material;

    public int maskIndex;

    [Header("Appearance")]
    public Vector3 offset;
    public Quaternion rotationOffset;

    public void SetPotency(int potency)
	{
		potencySet = true;
		basePotency = potency;
		this.potency = potency;
	}

	private void FixedUpdate()
    {
		if (activeAbility != null && activeAbility.isActive)
		{
			activeAbility.currentDuration += Time.fixedDeltaTime;
			activeAbility.ActiveUpdate(Time.fixedDeltaTime);
		}

		// activeAbility must be set. The shared static flag greys out the HUD mask while the worn
		// mask's ability can't be used; masks lying in the world leave it alone.
		if (GetComponentInParent<MaskHandler>()) coolingDown = !activeAbility.CanActivate();
	}

	public bool IsAbilityActive()
    {
		if (activeAbility && activeAbility.isActive)
        {
			return true;
        }

		return false;
    }

	public float GetPotencyMult()
    {
		// Potency is a percentage, so 125 gives a multiplier of 1.25.
		return potency / 100f;
    }
}
