/*
 * Runs a troll boss's behaviour as a state machine stored in monster_States, moving it through
 * idle, wandering, chasing, melee combos, a stomp wind-up and stomp, and death. Update does
 * nothing unless isControll is set; otherwise Check_State dispatches each frame, and every state
 * times itself with the shared check_time, which is reset on each state change. Attack and
 * Stomp_Attack are coroutines started again on every frame of their state, so attack_flag and
 * attack_Check_flag ensure each swing starts once and hits once. Hits reach players through
 * SendMessage calls on this same object.
 */
using UnityEngine;

[System.Serializable]
public class Troll : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100; 
	/// <summary>
	/// Upper limit for a single hit in Damage, set in Start. Incoming damage is cut to its integer
	/// part.
	/// </summary>
	private float damage_max; 

	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position; 
	public int blood_size = 5;
	
	private Transform _transform;
	
	/// <summary>
	/// When false, Update returns at once and the troll neither thinks nor respawns.
	/// </summary>
	public bool isControll; 
	
	/// <summary>
	/// Seconds spent in the current state. Every transition sets it back to 0.
	/// </summary>
	public float check_time; 
	
	public AnimationClip[] idleAnimation; 
	public int idleAnimation_type; 
	public AnimationClip walkAnimation; 
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation; 
	public float[] attackAnimation_speed; 
	public AnimationClip deathAnimation;

	public float runAnimationSpeed = 1.0f; 
	
	public AnimationClip stomp_Attack_ReadyAnimation; 
	public AnimationClip stomp_AttackAnimation; 
	
	private bool stomp_Attack_ReadyAnimation_flag;
	private bool stomp_AttackAnimation_flag;
	
	
	private float idle_time = 3; 
	private float walk_time = 5; 
	private float attack_time = 1; 
	
	private Vector3 freePosition;
	private Transform target; 
	
	/// <summary>
	/// Set once a swing or stomp has started its animation, so later coroutine runs only watch it.
	/// </summary>
	private bool attack_flag;
	public int attack_type; 
	/// <summary>
	/// Set once the mid-animation damage check has run for the current swing.
	/// </summary>
	private bool attack_Check_flag; 
	
	private Effect_Sound effect_Sound; 
	private GameObject cameraShake; 
	
	public Monster_States_Troll monster_States; 
	public int monster_pattern;
	
	public CapsuleCollider body_collider;
	/// <summary>
	/// Combo bounds chosen in Chase_Target: attack indices run from attack_min to attack_max, and
	/// attack_cur counts swings already finished.
	/// </summary>
	private int attack_min; 
	private int attack_max; 
	private int attack_cur;

	public GameObject ImpactWave; 
	
	public void Start()
	{ 
		_transform = transform;
		cameraShake = GameObject.Find("_CameraShake"); 
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		// The ratio reduces to 10000/360 for any nonzero health_Max. For example,
		// 100/(36000/10000) = 100/3.6 ≈ 27.78, so Damage removes at most 27 per hit.
		damage_max = (health_Max)/((360*health_Max/10000));
	}
	
	public void Update()
	{
		if (!isControll)
		{
			return; 
		}

		Check_State(); 
		
		// Falling below -1000, or sitting exactly at the origin, teleports the troll to the object
		// tagged Respawn, if there is one.
		if (transform.position.y <= -1000 || _transform.position == Vector3.zero)
		{
			GameObject re  = GameObject.FindWithTag("Respawn"); 
				
			if(re) 
				transform.position = re.transform.position ;
		}
	}
	
	public void Check_State()
	{
		check_time += Time.deltaTime;
		
		if(monster_States == Monster_States_Troll.Idle)
		{
			Idle(); 
		}
		else if(monster_States == Monster_States_Troll.Walking)
		{
			Warking(); 
		}
		else if(monster_States == Monster_States_Troll.Chasing)
		{
			Chase_Target(); 
		}	
		else if(monster_States == Monster_States_Troll.Attack)
		{
			StartCoroutine(Attack()); 
		}	
		else if(monster_States == Monster_States_Troll.Stomp_Attack_Ready)
		{
			Stomp_Attack_Ready(); 
		}	
		else if(monster_States == Monster_States_Troll.Stomp_Attack)
		{
			StartCoroutine(Stomp_Attack()); 
		}	
		
		// Runs after the dispatch, so it also fires on the frame Idle has just switched to
		// Walking.
		if(monster_States == Monster_States_Troll.Walking)Check_Players(); 
	}
	
	public void Idle()
	{
		if (check_time >= idle_time)
		{
			monster_States = Monster_States_Troll.Walking;
			// Picks a wander point on the current height. Integer Random.Range gives offsets from
			// -10 to 9 on x and z.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
			check_time = 0;
			target = null;
			
			attack_flag = false; 
			attack_type = 0; 
			attack_Check_flag = false; 
			
			
			GetComponent<Rigidbody>().isKinematic = false;
			
			idleAnimation_type = 0; 
				
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1);
		
			// Kinematic while standing, so physics cannot push the troll. Every moving state sets
			// it back to non-kinematic first.
			GetComponent<Rigidbody>().isKinematic = true; 
		}
	}
	
	public void Warking()
	{
		if (check_time >= walk_time)
		{
			monster_States = Monster_States_Troll.Idle;
			
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1);
			
			// Turns at up to 180 degrees per second and always moves forward. Arrival is never
			// checked; only walk_time ends the walk.
			RotateTowardsPosition(freePosition, 180);
			
			GetComponent<Rigidbody>().MovePosition(_transform.position +  _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}
	
	public void Stomp_Attack_Ready()
	{ 
		if(check_time >= gameObject.GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
		{ 
			// The wind-up has played its full length, so the stomp begins. Attack_End resets
			// check_time, so the stomp times itself from zero.
			Attack_End(Monster_States_Troll.Stomp_Attack);		
		}
		else 
		if(stomp_Attack_ReadyAnimation_flag == false)
		{ 
			stomp_Attack_ReadyAnimation_flag = true; 
			
			Set_Animation(stomp_Attack_ReadyAnimation, 1);
		
			effect_Sound.Effect_Sound_Play(8, false);
		}
		else
		if(!gameObject.GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
		{
			// The wind-up clip stopped before check_time reached its length, so the stomp is
			// abandoned.
			Attack_End(Monster_States_Troll.Idle);
		}
	}
	
	public System.Collections.IEnumerator Stomp_Attack()
	{
		
		// A stomp reached through Attack_End always runs with attack_type 0, so its hits use the
		// type 0 damage and force.
		if(check_time >= gameObject.GetComponent<Animation>()[stomp_AttackAnimation.name].length)
		{ 
			Attack_End(Monster_States_Troll.Idle);		
			yield break; 
		}
			
		if (attack_flag == false)
		{ 
			attack_flag = true ; 
			
			// ClampForever holds the last frame, so IsPlaying stays true until check_time ends the
			// stomp.
			gameObject.GetComponent<Animation>()[stomp_AttackAnimation.name].wrapMode = WrapMode.ClampForever; 
			
			Set_Animation(stomp_AttackAnimation, 1);
			effect_Sound.Effect_Sound_Play(2, false);
			
			yield return new WaitForSeconds(0.8f);
			// Later coroutine runs may have ended the stomp during the 0.8 second wait, so the
			// shake and waves are skipped then.
			if(monster_States != Monster_States_Troll.Stomp_Attack) yield break; 
						
			cameraShake.SendMessage("Start_Shake",  SendMessageOptions.DontRequireReceiver);
			
			Create_ImpactWave(); 
			
			effect_Sound.Effect_Sound_Play(0, false);				
		}		
		else
		{
			if(!gameObject.GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
			{
				Attack_End(Monster_States_Troll.Idle);
				yield break; 
			}
			
			if(attack_Check_flag == false)
			{
				// The damage check fires once, when the clip passes its halfway point, against
				// players within 45 degrees of facing.
				if(gameObject.GetComponent<Animation>()[stomp_AttackAnimation.name].time >= gameObject.GetComponent<Animation>()[stomp_AttackAnimation.name].length/2)
				{ 
					attack_Check_flag = true; 
					Check_Multiple_Attack(45);
				}
			}
		}
	}
	
	public System.Collections.IEnumerator Attack()
	{
		if(target == null)
		{ 
			Attack_End(Monster_States_Troll.Idle);
			yield break; 
		}
		
		// Speeds above 1 do not shorten the wait. A 2 s clip at speed 0.5 waits 4 s; at speed 2 it
		// still waits 2 s.
		if(check_time >= gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].length / Mathf.Min(attackAnimation_speed[attack_type], 1))
		{ 
			attack_cur++; 
			// With min 1 and max 1, the first swing ends with cur 1 (2 > 1), which leads into the
			// stomp wind-up. With min 0 and max 2, swings 0, 1 and 2 play, then cur 3 returns to
			// Idle.
			if(attack_min + attack_cur > attack_max)
			{
				if(attack_cur <= 1 )Attack_End(Monster_States_Troll.Stomp_Attack_Ready); 
				else Attack_End(Monster_States_Troll.Idle);
				yield break; 
			}
			else
			{
				// Clearing the flags makes the next call start the next swing, attack_type =
				// attack_min + attack_cur.
				check_time = 0; 
				
				attack_type = attack_min + attack_cur;

				attack_flag = false; 
				attack_Check_flag = false; 
			}	
		}
		
		if(attack_flag == false)
		{ 
			attack_flag = true ; 
			
			gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever; 
			
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			effect_Sound.Effect_Sound_Play(Random.Range(1,6),  false);
	
			RotateTowardsPosition(target.position, 360); 
			
			// Angle() is the remaining yaw after the clamped turn, so rotating by it leaves the
			// troll facing the target exactly.
			_transform.Rotate(0,Angle(),0); 
			
			// Only types 0 and 2 slam the ground, shaking the camera and spawning impact waves
			// after 0.8 s.
			if(attack_type == 0 || attack_type == 2 )
			{
				yield return new WaitForSeconds(0.8f);
				if(monster_States != Monster_States_Troll.Attack) yield break; 
			
				cameraShake.SendMessage("Start_Shake",  SendMessageOptions.DontRequireReceiver);
			
				Create_ImpactWave(); 
			
				effect_Sound.Effect_Sound_Play(0, false);
			}
		}		
		else
		{
			if(!gameObject.GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
			{
				Attack_End(Monster_States_Troll.Idle);
				yield break; 
			}
			
			if(attack_Check_flag == false)
			{
				if(gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].time >= gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].length/2)
				{
					Debug.Log("Attack_Normal=============================="); 
					
					attack_Check_flag = true; 
					Check_Multiple_Attack(45);
				}
			}
		}
	}
	
	public void Create_ImpactWave()
	{
		Debug.Log("Create_ImpactWave==============================" + attack_type);
		Debug.Log("Monster_States_Troll==============================" + typeof(Monster_States_Troll));
		 
		if(ImpactWave)
		{ 
			// Offsets are in the troll's local space: two waves 8.5 ahead and 1.5 to either side,
			// or one wave 10 ahead for type 0. Type 1 spawns none.
			if(monster_States == Monster_States_Troll.Stomp_Attack || attack_type == 2 )
			{
				Instantiate(ImpactWave, transform.position + _transform.TransformDirection(Vector3.forward * 8.5f + Vector3.left * 1.5f), Quaternion.identity);
				Instantiate(ImpactWave, transform.position + _transform.TransformDirection(Vector3.forward * 8.5f + Vector3.right * 1.5f), Quaternion.identity);
			}
			else
			if(attack_type == 0)
			Instantiate(ImpactWave, transform.position + _transform.TransformDirection(Vector3.forward * 10), Quaternion.identity); 
		}
	}
	
	public void Damage(int _damage)
	{
		// A dead troll ignores all further damage, so Death cannot run twice.
		if (monster_States == Monster_States_Troll.Death)
		{
			return;
		}
		
		if(_damage > damage_max)
		{
			_damage = (int)damage_max; 
		}

		health -= _damage;
		
		Blood(); 
		
		if(health <= 0)
		{ 
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Troll.Death;
				
			check_time = 0;
			
			health = 0;
			Death(); 
		}
		else
		if(health_Max * 0.1f >= health)
		{
			if(PhotonNetwork.room.IsVisible == true)
			PhotonNetwork.room.IsVisible = false; 
		}
	}
	
	public void Death()
	{ 
		Debug.Log("Death======================"); 

		GameObject obj = GameObject.Find("BGM"); 
		if(obj)obj.GetComponent<AudioSource>().Stop(); 
		
		GameObject obj_win = GameObject.Find("BGM_Win"); 
		if(obj_win)obj_win.GetComponent<AudioSource>().Play();
		 
		PhotonNetwork.room.IsVisible = false; 
		
		PhotonNetwork.room.IsOpen = false; 
		

		// Death has no branch in Check_State, so the troll stays still after this. The layer and
		// tag mark it as a ragdoll.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll"); 
		gameObject.tag = "Ragdoll";

		effect_Sound.Effect_Sound_Play(6, false);
		
		// Once plays the death clip a single time, unlike the clamped attack clips.
		gameObject.GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once; 
		Set_Animation(deathAnimation, 1);
		
		gameObject.SendMessage("Set_Drop_ALL",  SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("Set_Death_Data_ALL",  SendMessageOptions.DontRequireReceiver);
	}
	
	public void Blood()
	{
		if (BloodEffect)
		{
			// Falls back to the troll's own transform and keeps that fallback for later hits.
			if(blood_position == null)
			blood_position = gameObject.transform; 
			
			// Spawns the effect one unit below the blood point and passes blood_size to it.
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size,  SendMessageOptions.DontRequireReceiver);
		}	
	}
	
	public void Chase_Target()
	{ 
		if(target == null)
		{ 
			Attack_End(Monster_States_Troll.Idle);
		}
		else
		{	
			Set_Animation(runAnimation, runAnimationSpeed);
		
			float angle; 
			Vector3 forwardDir; 
			
			angle = Mathf.Abs (RotateTowardsPosition(target.position, 360)) ; 
  			// Scales forward speed by how well the troll faces the target: 0 degrees gives full
  			// speed, 45 gives half, and 90 or more turns in place.
  			float _value = Mathf.Clamp01 ((90 - angle)/90); // 이동 방향 90 도 
		
			forwardDir = _transform.TransformDirection(Vector3.forward * _value) ; 
			
			GetComponent<Rigidbody>().MovePosition(_transform.position + forwardDir * run_speed * Time.deltaTime);
			
			Vector3 _distance = _transform.position - target.position;
			
			if (_distance.magnitude <= attack_Distance)
			{
				monster_States = Monster_States_Troll.Attack;
				
				// Integer Random.Range excludes its upper bound. With three clips, attack_min is 0
				// to 2 and attack_max lies between attack_min and 2.
				attack_min = Random.Range (0, attackAnimation.Length) ; 
				attack_max = Random.Range (attack_min, attackAnimation.Length);
				attack_cur = 0; 
				
				attack_type = attack_min; 
				
				check_time = 0;
				
				_transform.Rotate(0,Angle(),0); 
			}				
		}
	}
		
	public void Check_Players()
	{ 
		int _number = 0; 
		
		foreach (GameObject user in Player_Info.users_info)
		{ 
			if(user == null)

			continue; 
			
			if(user.gameObject.name == gameObject.name)
			{
				continue;			
			} 
			
			// After the first candidate, 8 of 11 rolls (0 to 7) keep the nearer of the current and
			// new player; otherwise the new player is taken.
			if(_number > 0 && Random.Range (0,11) < 8)
			{ 				
				target = Swap_Target(target.gameObject, user.gameObject); 
			}
			else
			{
				target = user.gameObject.transform; 
			}
			
			_number++;
			
			// Rolls of 6 to 10, 5 of 11, stop the scan early, so later players in the list may
			// never be considered.
			if(Random.Range (0,11) > 5)
			{
				break; 
			}
		}
		
		if(_number > 0)
		if(target != null)
		{
			monster_States = Monster_States_Troll.Chasing;
			
				check_time = 0;
		}
	}
		
	public void Attack_End(Monster_States_Troll _status)
	{
		// Clears the whole attack and stomp context, so any state entered next starts from fresh
		// flags and a zero timer.
		monster_States = _status;
				
		check_time = 0;
		
		target = null;
		
		attack_flag = false; 
		attack_type = 0; 
		attack_Check_flag = false; 
		
		
		GetComponent<Rigidbody>().isKinematic = false;
		
		
		effect_Sound.Effect_Sound_Stop();
		
		attack_min = 0; 
		attack_max = 0; 
		attack_cur = 0;
		
		stomp_Attack_ReadyAnimation_flag = false;
		stomp_AttackAnimation_flag = false;
		
		// Only a return to Idle plays sound 7. This comes after Effect_Sound_Stop, so it is not
		// cut off.
		if(monster_States == Monster_States_Troll.Idle)
		effect_Sound.Effect_Sound_Play(7, false);
	}
	
	public void Check_Multiple_Attack(int _attack_range)
	{ 
		foreach (GameObject user in Player_Info.users_info)
		{ 
			// 유저가 null 인지  
			if(user == null)
			{
				continue; 
			} 
			
			if(user.gameObject.name == gameObject.name)
			{
				continue;			
			} 

			Vector3 distance = _transform.position - user.gameObject.transform.position;

			// 유저와의 거리 체크 
			if  (distance.magnitude > attack_Distance + 5)
			{	
				continue; 
			}

			if (Mathf.Abs (Angle (user.transform)) > _attack_range)
			{
				continue; 
			} 
			
			float damage = 0; 
			Vector3 dirction = user.transform.position -	this.transform.position;
 			Vector3 direction = new Vector3();
 			float hit_Force = 0; 
			
			if(attack_type == 0)
			{
				damage = 100;
		        direction = dirction.normalized + this.transform.up;
		        hit_Force = 70;
			}
			else 
			if(attack_type == 1)
			{
				damage = 200; 
	   	 		direction = -this.transform.right; 
	   	 		hit_Force = 90; 
			}
			else
			if(attack_type == 2)
			{
				damage = 300;
				 direction = this.transform.up;
				 hit_Force = 100;
			}

		 	// Each Set_ message stages a value on this object before the matching Send_ call
		 	// carries it to the player. The order is kept per player.
		 	gameObject.SendMessage("Set_Damage", damage);  
				
			gameObject.SendMessage("Send_Damage", user);
			
		 	gameObject.SendMessage("Set_Direction", direction);  
			
		 	gameObject.SendMessage("Set_Hit_Force", hit_Force);  
			
			gameObject.SendMessage("Send_doHitReaction", user);
		}
	}
	
	public Transform Swap_Target(GameObject taget_0 , GameObject taget_1)
	{ 
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
		
		GameObject target; 
		
		// On equal distances the first object wins.
		if(distance_0.magnitude <= distance_1.magnitude) 
		target = taget_0; 
		else
		target = taget_1;  
		
		return target.transform; 
	}
	
	public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		// Converts the point to local space, so atan2(x, z) gives a signed yaw, positive to the
		// right.
		Vector3 dir = transform.InverseTransformPoint(targetPos);
		
		float angle = Mathf.Atan2(dir.x,dir.z) * Mathf.Rad2Deg; 
		float maxAngle = rotateSpeed * Time.deltaTime;
		// The turn is limited to rotateSpeed * deltaTime degrees, but the full angle is returned.
		// A target 90 degrees right at speed 360 with a frame of 0.02 s turns 7.2 degrees and
		// returns 90.
		float finalAngle = Mathf.Clamp (angle, -maxAngle, maxAngle); 
		transform.Rotate(0,finalAngle,0);
		
		return angle; 
	} 
										
	public float Angle()
	{
		if (target == null)
		{
			return 0;
		}
		// Same yaw as RotateTowardsPosition without turning. It is 0 when there is no target.
		Vector3 dir =  transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(dir.x,dir.z) * Mathf.Rad2Deg; 
		return angle;
	} 
										
	public float Angle(Transform _target)
	{
		if (_target == null)
		{
			return 0;
		}
		Vector3 dir =  transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(dir.x,dir.z) * Mathf.Rad2Deg; 
		return angle;
	} 
	
	public void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{ 	
		gameObject.GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		
		// Also sets the default clip. The string overload below only sets speed and cross-fades.
		gameObject.GetComponent<Animation>().clip = animation_clip; 
		gameObject.GetComponent<Animation>().CrossFade (animation_clip.name) ;
	}
	
	public void Set_Animation(string animation_clip, float animation_speed)
	{ 	
		gameObject.GetComponent<Animation>()[animation_clip].speed = animation_speed;
				
		gameObject.GetComponent<Animation>().CrossFade (animation_clip) ;
	}
}
