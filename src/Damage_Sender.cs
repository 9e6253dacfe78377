using UnityEngine;

// Receives the attack messages that bosses and players send to their own object, and passes the
// hit on to the target.
[System.Serializable]
public class Damage_Sender : MonoBehaviour
{
	public float damage;
	public Vector3 direction;
	public float hit_force;

	public virtual void Set_Damage(float _damage)
	{
		damage = _damage;
	}

	public virtual void Send_Damage(GameObject target)
	{
		target.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Set_Direction(Vector3 _direction)
	{
		direction = _direction;
	}

	public virtual void Set_Hit_Force(float _hit_force)
	{
		hit_force = _hit_force;
	}

	public virtual void Send_doHitReaction(GameObject target)
	{
		target.SendMessage("doHitReaction", direction * hit_force, SendMessageOptions.DontRequireReceiver);
	}
}
