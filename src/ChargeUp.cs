/*
 * Plays the charge sound and counts chargeTime down each frame. When it reaches zero, it spawns
 * the laser prefab, hands it potencyMult and ability, and removes itself.
 */
using UnityEngine;

public class ChargeUp : MonoBehaviour
{
    public float chargeTime;
    public GameObject laserFire;
    GameObject currentLaser;
    public float potencyMult;

    public LaserAbility ability;

    void Start()
    {
        AudioManager.Instance.PlaySound("laser_charge", transform, 0.9f, -1, 1f, 0.65f);
    }

    void Update()
    {
        if (chargeTime <= 0)
        {
            currentLaser = Instantiate(laserFire, transform.position, transform.rotation);
            currentLaser.GetComponent<LaserShoot>().potencyMult = potencyMult;
            currentLaser.GetComponent<LaserShoot>().ability = ability;
            Destroy(gameObject);
        }
        else
            chargeTime -= (Time.deltaTime * potencyMult);
    }
}
