/*
 * Destroys the whole Enemy object whenever a trigger or collision contact comes from a collider
 * whose attached Rigidbody carries an Enemy component.
 */
using UnityEngine;

public class DestroyEnemyOnContact : MonoBehaviour
{
    void OnTriggerEnter(Collider Other)
    {
		Rigidbody HitBody = Other.attachedRigidbody;
		if (HitBody != null)
		{
			Enemy enemy = HitBody.GetComponent<Enemy>();
			if (enemy)
			{
				Destroy(enemy.gameObject);
			}	
		}
    }
	
	void OnCollisionEnter(Collision Other)
    {
		Rigidbody HitBody = Other.collider.attachedRigidbody;
		if (HitBody != null)
		{
			Enemy enemy = HitBody.GetComponent<Enemy>();
			if (enemy)
			{
				Destroy(enemy.gameObject);
			}	
		}
    }
}
