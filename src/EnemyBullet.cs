using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    // Called when a collider on the object this script is attached to 
    // has collided with another object's collider.
    public void OnTriggerEnter(Collider collision)
    {
        // Anything not tagged Enemy or Projectile destroys the bullet.
        if (!collision.CompareTag("Enemy") && !collision.CompareTag("Projectile"))
        {
            Debug.Log("OUCH");
            Destroy(this.gameObject);
        }
    }
}
