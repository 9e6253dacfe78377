/*
 * Runs a boss enemy as a timed state machine: each frame Update calls Check_State, which advances
 * shared timers and dispatches on monster_States to one handler per state. Handlers move between
 * states mostly through Attack_End, which resets check_time, target and the combo fields, so
 * check_time always means time spent in the current state. Targets come from
 * Player_Info.users_info. Check_Multiple_Attack hits players within reach and angle by sending
 * damage and knockback messages to other components on this object. Damage caps each hit, can
 * switch to Protection, and calls Death once health reaches zero.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Werewolf : MonoBehaviour
{
    public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Set in Start. Damage lowers any larger hit to this cap.
	/// </summary>
	private float damage_max;
    public float walk_speed = 1f;
	public float run_speed = 3f;
	/// <summary>
	/// Chase_Target starts a melee combo inside this distance, and Check_Multiple_Attack reaches
	/// five units beyond it.
	/// </summary>
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	
	private Transform _transform;
	
	/// <summary>
	/// Update does nothing until this is true.
	/// </summary>
	public bool isControll;
	
	/// <summary>
	/// Seconds spent in the current state. Handlers compare it against their own limits, and every
	/// state change sets it back to zero.
	/// </summary>
	public float check_time;
		
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	/// <summary>
	/// Indexed in parallel with attackAnimation, so it needs at least as many entries.
	/// </summary>
	public float[] attackAnimation_speed;
	public AnimationClip deathAnimation;
	
	// Werewolf
	public AnimationClip straight_AttackAnimation;
	public AnimationClip protection_AttackAnimation;
	/// <summary>
	/// Index 0 is the leap clip played in Jump_Attack_Start, and index 1 is the landing clip played
	/// in Jump_Attack_End.
	/// </summary>
	public AnimationClip[] jump_AttackAnimation;
	
	public float runAnimationSpeed = 1.0f;

	
	/// <summary>
	/// Idle lasts idle_time seconds before Walking starts, and Walking lasts walk_time seconds
	/// before returning to Idle.
	/// </summary>
	private float idle_time = 3;
	private float walk_time = 5;	
	private float attack_time = 1;
	
	private Vector3 freePosition;
	private Transform target;
	/// <summary>
	/// attack_flag marks that the current swing has started, and attack_Check_flag marks that its
	/// hit has already been applied.
	/// </summary>
	private bool attack_flag;
	public int attack_type;
	private bool attack_Check_flag;
	
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;
	
	// Werewolf	
	public Monster_States_Werewolf monster_States;
	public int monster_pattern;
	
	public CapsuleCollider body_collider;
	
	/// <summary>
	/// straight_attack_check_time grows in every state. Idle launches Straight_Attack once it
	/// reaches straight_attack_time, and the charge lasts straight_attack_delay_time.
	/// </summary>
	public float straight_attack_time = 180;
	public float straight_attack_check_time;
	public float straight_attack_delay_time = 10;
	
	/// <summary>
	/// attackAnimation indices for a combo: it plays attack_min + attack_cur for attack_cur
	/// counting up from 0 until the sum passes attack_max.
	/// </summary>
	private int attack_min, attack_max, attack_cur;

	
	
	// protection
	public float protection_time = 3;
	/// <summary>
	/// Grows in every state. Damage compares it with the delay before raising Protection, and
	/// Protection then uses it as its own elapsed time.
	/// </summary>
	public float protection_check_time = 0;
	public float protection_dealy_time = 60;	// HP 50%이하 30초
	
	/// <summary>
	/// Layers the ground ray in Check_Ground can hit.
	/// </summary>
	public LayerMask raycastMask;
	
	public virtual void Start()
	{
		_transform = transform;
		
		cameraShake = GameObject.Find("_CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		
		// health_Max cancels out, so the cap is 10000 / 360 ≈ 27.78 for any nonzero health_Max; a
		// hit of 50 becomes (int)27.78 = 27.
		damage_max = health_Max / (360 * health_Max / 10000);
	}
	
	public virtual void Update()
	{
		if(!isControll)return;
		
		Check_State();
		
		GameObject Respawns;
		
		// Falling below y -1000 or sitting exactly at the origin moves the boss to the first
		// object tagged Respawn, if one exists.
		if(transform.position.y <= -1000 || _transform.position == Vector3.zero) {
			Respawns = GameObject.FindWithTag("Respawn");
			if(Respawns)transform.position = Respawns.transform.position;
		
		}
	}
	
	public virtual void Check_State()
	{
		// The timers advance before dispatch, so handlers compare against the time including this
		// frame.
		check_time += Time.deltaTime;
		// status
		straight_attack_check_time += Time.deltaTime;
		protection_check_time += Time.deltaTime;
		
		if(monster_States == Monster_States_Werewolf.Idle) Idle();
		else if(monster_States == Monster_States_Werewolf.Walking) Warking();
		else if(monster_States == Monster_States_Werewolf.Chasing) Chase_Target();
		else if(monster_States == Monster_States_Werewolf.Attack) Attack();
		else if(monster_States == Monster_States_Werewolf.Straight_Attack) Straight_Attack();
		else if(monster_States == Monster_States_Werewolf.Protection) Protection();
		else if(monster_States == Monster_States_Werewolf.Jump_Attack_Start) Jump_Attack_Start();
		else if(monster_States == Monster_States_Werewolf.Jump_Attack) Jump_Attack();
		else if(monster_States == Monster_States_Werewolf.Jump_Attack_End) Jump_Attack_End();
		
			
		// Runs after the handler, so a state the handler entered this frame is acted on at once;
		// for example, Idle turning into Walking scans for players in the same frame.
		if(monster_States == Monster_States_Werewolf.Walking) Check_Players();
		else if(monster_States == Monster_States_Werewolf.Idle) {
			if(straight_attack_check_time >= straight_attack_time) {
				straight_attack_check_time = 0;
				
			    Attack_End(Monster_States_Werewolf.Straight_Attack);
		    }
		}
	}
		
	public virtual void Idle()
	{
		if(check_time >= idle_time) {
			monster_States = Monster_States_Werewolf.Walking;
			// The integer Random.Range excludes its upper bound, so each offset is -10 to 9 whole
			// units from the current spot.
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			// The body is kinematic while idling and made dynamic again before walking.
			GetComponent<Rigidbody>().isKinematic = false; 
			
			idleAnimation_type = 0;
		}
		else {
			Set_Animation(idleAnimation[idleAnimation_type], 1.0f);
			
			GetComponent<Rigidbody>().isKinematic = true; 
		}
	}
		
	public virtual void Warking()
	{
		if(check_time >= walk_time) {
			monster_States = Monster_States_Werewolf.Idle;
			check_time = 0;
		}
		else {
			Set_Animation(walkAnimation, 1.0f);
			
			// Turns at most 180 degrees per second toward freePosition and always moves forward,
			// so the path curves toward the point without stopping there; walking ends only by
			// timeout or by finding a player.
			RotateTowardsPosition(freePosition, 180.0f);
			
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);	
		}
	}
		
	public virtual void Protection()
	{
		// Damage returns early while in this state, so the clip plays during an invulnerable
		// window of protection_time seconds.
		Set_Animation(protection_AttackAnimation, 1.0f);
		
		if(protection_check_time >= protection_time) {
			protection_check_time = 0;
			Attack_End(Monster_States_Werewolf.Walking);
		}
		else {
			 if(!GetComponent<Animation>().IsPlaying(protection_AttackAnimation.name)) effect_Sound.Effect_Sound_Play(1, false);
		}
	}
	
	
	public virtual void Jump_Attack_Start()
	{
		// Chase_Target enters this state by direct assignment rather than Attack_End, which is
		// what keeps target set here.
		if(target == null) {
			Attack_End(Monster_States_Werewolf.Idle);
		}
		else {
			// The upward impulse and sound fire when the leap clip is not playing, which includes
			// the first frame before Set_Animation below starts it.
			if(!GetComponent<Animation>().IsPlaying(jump_AttackAnimation[0].name)) {
				GetComponent<Rigidbody>().AddForce(Vector3.up * 1500);
				effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(2,7), false);
			}
			
			Set_Animation(jump_AttackAnimation[0], 1.0f);
											
			// 2초 + 시전 시간
			if(check_time >= GetComponent<Animation>()[jump_AttackAnimation[0].name].length + 2) {
				// After the clip length plus two seconds, the boss is placed three units above the
				// target. Attack_End then clears target and makes the body non-kinematic before
				// the downward force is applied.
				transform.position = target.position + Vector3.up * 3;
				Attack_End(Monster_States_Werewolf.Jump_Attack);
				
				GetComponent<Rigidbody>().AddForce(Vector3.down * 1000);
			}
		}
	}
	
	public virtual void Jump_Attack()
	{
		// The fall ends when the ground ray hits within one unit or after two seconds, whichever
		// comes first.
		if(Check_Ground(1) || (check_time >= 2))
			Attack_End(Monster_States_Werewolf.Jump_Attack_End);
	}
	
	public virtual void Jump_Attack_End()
	{
		// On the frame before the landing clip plays, it hits every player in reach regardless of
		// angle and starts the camera shake.
		if(!GetComponent<Animation>().IsPlaying(jump_AttackAnimation[1].name)) {
			Check_Multiple_Attack(360);
		
			StartCoroutine(Set_Start_Shake(0));
		}
		
		Set_Animation(jump_AttackAnimation[1], 1.0f);
		
		if(check_time >= GetComponent<Animation>()[jump_AttackAnimation[1].name].length) {
			Attack_End(Monster_States_Werewolf.Idle);
		}
	}
	
	/// <summary>
	/// Charges straight ahead at run_speed without steering. Entry from Idle zeroes
	/// straight_attack_check_time, so with the default 10-second delay and the 0.5-second hit
	/// interval it makes about 20 hit checks.
	/// </summary>
	public virtual void Straight_Attack()
	{
		Set_Animation(straight_AttackAnimation, 1.0f);
		
		GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * run_speed * Time.deltaTime);	
		
		if(check_time >= 0.5f) {
			check_time = 0;
			effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(2,7), false);
			
			Check_Multiple_Attack(45);
		}
		
		if(straight_attack_check_time >= straight_attack_delay_time) {
			straight_attack_check_time = 0;
			
		    Attack_End(Monster_States_Werewolf.Walking);
		}
	}
	
	public virtual void Attack()
	{
		if(target == null) {
			Attack_End(Monster_States_Werewolf.Idle);
		}
		else
		{				
			// A swing lasts its clip length divided by min(speed, 1), so speeds above 1 do not
			// shorten the wait: a 1.2 s clip waits 2.4 s at speed 0.5 and 1.2 s at speed 2.
			if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / Mathf.Min(attackAnimation_speed[attack_type], 1.0f)) {
				 // attack_max까지 연속으로 공격한다.
				attack_cur ++;
				// Example with attack_min 1 and attack_max 3: indices 1, 2 and 3 play, then
				// attack_cur becomes 3 and 1 + 3 > 3 returns to Idle.
				if(attack_min + attack_cur > attack_max) {
					Attack_End(Monster_States_Werewolf.Idle);
					return;
				}
				else {				
					check_time = 0;
					attack_type = attack_min + attack_cur;
					attack_flag = false;
					attack_Check_flag = false;
				}
			}
			
			if(!attack_flag) {
				attack_flag = true;
				GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
				Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
				effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(2,7), false);
				
				// RotateTowardsPosition turns only 360 * deltaTime degrees, so the Rotate by
				// Angle() turns the remainder and faces the target exactly when the swing starts.
				RotateTowardsPosition(target.position, 360);
				_transform.Rotate(0, Angle(), 0);
							
			} else {
				if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
					Attack_End(Monster_States_Werewolf.Idle);
				else {
					// The hit lands once per swing, on the first frame at or past half the clip
					// length.
					if(!attack_Check_flag && (GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)) {
						attack_Check_flag = true;
						Check_Multiple_Attack(45);
					}
				}
			}
		}
	}
		
	public virtual IEnumerator Set_Start_Shake(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Relies on cameraShake having been found by name in Start.
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		
		effect_Sound.Effect_Sound_Play(0, false);
	}
	
	public virtual void Damage(int _damage)
	{
		// The cap is applied before the Protection check, and Blood plays only for hits that
		// reduce health.
		if(monster_States == Monster_States_Werewolf.Death) return;
		
		if(_damage > damage_max) _damage = (int)damage_max;		
				
		// 방어막이 발동된 상태라면 무시
		if(monster_States == Monster_States_Werewolf.Protection) return;
		
		health -= _damage;
				
		Blood();
		
		if(health > 0) {
			float protection_delay = protection_dealy_time;
			
			// 50% 이하시
			if(health <= health_Max / 2)
				protection_delay = protection_dealy_time/2;
						
			// Protection starts only from Idle, Chasing or Walking. A timer that is ready in
			// another state stays ready for a later hit.
			if(protection_check_time >= protection_delay) {
				// 상태가 Idle, Chasing, Walking일 때
				if(monster_States == Monster_States_Werewolf.Idle || monster_States == Monster_States_Werewolf.Chasing || monster_States == Monster_States_Werewolf.Walking) {
					protection_check_time = 0;
					
				    Attack_End(Monster_States_Werewolf.Protection);
				}
			}
			
			
			// 체력이 10%이하 시 로비에서 보이지 않도록 한다.
			if(health <= health_Max * 0.1f && PhotonNetwork.room.IsVisible) {
				PhotonNetwork.room.IsVisible = false;
			}
		}
		else {
			// Death_Boss is sent before the state changes. Once the state is Death, later Damage
			// calls return at once, and Check_State has no handler for it.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
						
			monster_States = Monster_States_Werewolf.Death;
			
			check_time = 0;
			
			health = 0;
			
			Death();
		}
	}
		
	public virtual void Death()
	{
		Debug.Log("Death======================");
				
		GameObject bgm = GameObject.Find("BGM");
		if(bgm)bgm.GetComponent<AudioSource>().Stop();
				
		GameObject bgm_win = GameObject.Find("BGM_Win");
		if(bgm_win)bgm_win.GetComponent<AudioSource>().Play();
		
		
		// Closes the Photon room and hides it from the lobby.
		PhotonNetwork.room.IsVisible = false;
		PhotonNetwork.room.IsOpen = false;
		
		
		// The "Ragdoll" layer must exist; NameToLayer returns -1 for an unknown name.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";
		
		
		effect_Sound.Effect_Sound_Play(8, false);
		
		// animation
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		// Plays once at half speed.
		Set_Animation(deathAnimation, 0.5f);
				
		// Drop Item All
		gameObject.SendMessage("Set_Drop_ALL", SendMessageOptions.DontRequireReceiver);
					
		gameObject.SendMessage("Set_Death_Data_ALL", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Blood()
	{
		if(BloodEffect) {
			// Falls back to this object's transform. The effect spawns one unit below that
			// position and receives blood_size.
			if(blood_position == null) blood_position = gameObject.transform;
			
			GameObject BE = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			
			BE.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void Chase_Target()
	{
		if(target == null) {
			Attack_End(Monster_States_Werewolf.Idle);
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			
			float angle;
			Vector3 newPos;
			
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			
			// 타겟을 바라보는 방향으로 공격하기 위해
			float ar = Mathf.Clamp01((90 - angle) / 90);
			newPos = _transform.TransformDirection(Vector3.forward * ar);
			
			GetComponent<Rigidbody>().MovePosition(_transform.position + newPos * run_speed * Time.deltaTime);	
			
			Vector3 check_position = _transform.position - target.position;
			
			if(attack_Distance >= check_position.magnitude) {
				monster_States = Monster_States_Werewolf.Attack;			
				
				// attack_max is drawn from attack_min up to Length - 1, so the combo holds at
				// least one swing and at most every index.
				attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
				attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
				attack_cur = 0;
				attack_type = attack_min;			
	
				check_time = 0;
				
				// 타겟과 나의 각도 차이가 벌어질 경우
				_transform.Rotate(0, Angle(), 0);
			}
			else if(check_position.magnitude >= 30) {
				check_time = 0;
				monster_States = Monster_States_Werewolf.Jump_Attack_Start;
			}
		}
	}
		
	public virtual void Check_Players()
	{		
		int cnt = 0;
		
		foreach(GameObject users_info_temp in Player_Info.users_info) {
			if(users_info_temp == null)continue;
			
			if(users_info_temp.gameObject.name == gameObject.name)continue;
						
			// Skips null entries and any object named like this one. The first player becomes the
			// target; each later one has an 8 in 11 chance of replacing it if nearer, and after
			// each player there is a 5 in 11 chance to stop scanning.
			if((cnt > 0) && UnityEngine.Random.Range(0,11) < 8) {				
				target = Swap_Target(target.gameObject, users_info_temp.gameObject);
			}
			else { 
				target = users_info_temp.gameObject.transform;			
			}
			
			cnt ++;
						
			if(UnityEngine.Random.Range(0, 11) > 5) {
				break;
			}
		}
				
		if((cnt > 0) && (target != null)) {
			monster_States = Monster_States_Werewolf.Chasing;
			check_time = 0;
		}
	}

	/// <summary>
	/// Resets everything tied to the previous state, including target, so callers that need target
	/// afterward must capture it first.
	/// </summary>
	public virtual void Attack_End(Monster_States_Werewolf _status)
	{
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
		
		if(monster_States == Monster_States_Werewolf.Straight_Attack) return;
		if(monster_States == Monster_States_Werewolf.Jump_Attack) return;
		
		// Only a return to Idle plays sound 9.
		if(monster_States == Monster_States_Werewolf.Idle)
			effect_Sound.Effect_Sound_Play(9, false);
	}
	
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		foreach(GameObject users_info_temp in Player_Info.users_info) {
			if(users_info_temp == null)continue;
		
			if(users_info_temp.gameObject.name == gameObject.name)continue;
			
			Vector3 check_position = _transform.position - users_info_temp.gameObject.transform.position;
			
			// 일정범위에 있는 사람에게만 데미지
			if(check_position.magnitude <= attack_Distance + 5) {
				// 각도가 일정 각도 안에 있을때만 공격
                if (Mathf.Abs(Angle(users_info_temp.transform)) <= _attack_range) {
                    // 최종 공격력
                    float damage2 = 0.0f;

                    // 공격
                    Vector3 dir = users_info_temp.transform.position - transform.position;

                    // 넉백
                    Vector3 dir2 = Vector3.zero;

                    float hitForce = 0.0f;

                    // Damage and knockback depend on the current state; any other state sends zero
                    // damage and zero force.
                    if (monster_States == Monster_States_Werewolf.Attack) {
                        damage2 = 80.0f;
                        dir2 = dir.normalized;
                        hitForce = 50f;
                    }
                    else if (monster_States == Monster_States_Werewolf.Straight_Attack) {
                        damage2 = 100.0f;
                        dir2 = dir.normalized;
                        hitForce = 60f;
                    }
                    else if (monster_States == Monster_States_Werewolf.Jump_Attack_End) {
                        damage2 = 300.0f;
                        // Landing knockback adds this object's up vector, so players are thrown
                        // upward as well as away.
                        dir2 = dir.normalized + transform.up;
                        hitForce = 80.0f;
                    }

                    // Each value is set on this object before the matching Send_ message names the
                    // player, so the order of these calls matters.
                    gameObject.SendMessage("Set_Damage", damage2);
                    gameObject.SendMessage("Send_Damage", users_info_temp);

                    gameObject.SendMessage("Set_Direction", dir2);
                    gameObject.SendMessage("Set_Hit_Force", hitForce);
                    gameObject.SendMessage("Send_doHitReaction", users_info_temp);
                }
			}
		}
	}
	
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{		
		Vector3 pos_dif0 = _transform.position - taget_0.gameObject.transform.position;		
		Vector3 pos_dif1 = _transform.position - taget_1.gameObject.transform.position;		
		
		// Returns the nearer of the two; on a tie it keeps taget_0.
		GameObject swap_target = pos_dif0.magnitude <= pos_dif1.magnitude ? taget_0 : taget_1;
				
		return swap_target.transform;
	}

	// Here we calculate the local angle
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		
		// Signed local yaw to the point: 0 straight ahead, positive to the right, ±180 behind.
		float angle = Mathf.Atan2(relative.x,relative.z) * Mathf.Rad2Deg;
		
		// clamp the rotation to be no more than max rotation
		float clampedAngle = Mathf.Clamp(angle, -rotateSpeed * Time.deltaTime, rotateSpeed * Time.deltaTime);

		transform.Rotate(0,clampedAngle,0);
		
		// return the angle that we couldn't turn - use to test for facing
		return angle;
	}
	
	// Here we calculate the local angle
	public virtual float Angle ()
	{
		if(target == null)return 0;
		
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x,relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	// Here we calculate the local angle
	public virtual float Angle (Transform _target)
	{
		if(_target == null)return 0;
		
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x,relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{    	
		// Called every frame by the handlers; the clip's speed is set before the cross-fade.
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}
	
	public virtual void Set_Animation(String animation_clip, float animation_speed)
	{    	
		// Unlike the clip overload, this leaves Animation.clip unchanged.
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}
	
	public virtual bool Check_Ground(float distance)
	{		
		Vector3 direction = _transform.TransformDirection(Vector3.down);
		
		// Starts 0.1 units up so the ray begins above a floor the boss is standing on.
		bool hit = Physics.Raycast (_transform.position + Vector3.up * 0.1f, direction, distance, raycastMask.value);
		
		if(hit) return true;
		
		return false;
	}
}
