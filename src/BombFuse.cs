/*
 * Moves the bomb down in local space by speed/6 units per second until its local y reaches 0.25.
 * It then spawns the explosion prefab at that spot, passes damage on to it, and destroys the
 * bomb's parent object.
 */
using UnityEngine;

public class BombFuse : MonoBehaviour
{
    public GameObject explodey;
    public float speed;
    [HideInInspector]
    public GameObject explosion;
    [HideInInspector]
    public float potency;
    public float damage = 20;

    void Start()
    {
        AudioManager.Instance.PlaySound("bomb_fuse", transform, 0.9f, 1, 0.8f, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.y > 0.25f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - (speed / 6 * Time.deltaTime), transform.localPosition.z);
        }
        else
        {
            explosion = Instantiate(explodey, transform.position, transform.rotation);
            // The base scale of 1.5 is multiplied by potency, so a potency of 2 gives a scale of 3
            // on each axis.
            explosion.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f) * potency;
            explosion.GetComponent<Explosion>().damageEvent.healthDamage = damage;
            Destroy(transform.parent.gameObject);
        }
    }
}
