/*
 * Drives a boss monster as a per-frame state machine: Update calls Check_State, which dispatches
 * on monster_States to one handler that animates, moves, picks targets or starts an attack. The
 * shared timer check_time counts seconds in the current state and is reset on transitions. Most
 * transitions go through Attack_End, which also clears the target, the attack flags and the combo
 * indices. Damage lowers health, caps each hit, starts a transparency cycle at half health and
 * calls Death at zero. Hits on players go out as messages to sibling components on the same
 * object, through Check_Multiple_Attack.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Vampire : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
	private float damage_max;
	public float walk_speed = 1f;
	public float run_speed = 3f;
	public float attack_Distance = 0.8f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	private Transform _transform;
	public bool isControll;
	/// <summary>
	/// Seconds spent in the current state. Handlers compare it with clip lengths or durations, and
	/// transitions reset it to 0.
	/// </summary>
	public float check_time;
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	/// <summary>
	/// Parallel to attackAnimation and indexed by attack_type, so it needs at least as many
	/// entries.
	/// </summary>
	public float[] attackAnimation_speed;
	public AnimationClip deathAnimation;
	public AnimationClip running_AttackAnimation;
	public float runAnimationSpeed = 1f;
	public AnimationClip stomp_Attack_ReadyAnimation;
	public AnimationClip stomp_AttackAnimation;
	private bool stomp_Attack_ReadyAnimation_flag;
	private bool stomp_AttackAnimation_flag;
	private float idle_time = 3;
	private float walk_time = 5;
	private float attack_time = 1;
	/// <summary>
	/// Wander target picked when leaving Idle. The integer Random.Range excludes its max, so the x
	/// and z offsets fall in -10..9.
	/// </summary>
	private Vector3 freePosition;
	private Transform target;
	/// <summary>
	/// Marks that the current swing's animation has started. Attack and Stomp_Attack are restarted
	/// every frame, so this stops them from restarting the clip.
	/// </summary>
	private bool attack_flag;
	public int attack_type;
	/// <summary>
	/// Ensures only one hit check per swing, taken at half the clip length.
	/// </summary>
	private bool attack_Check_flag;
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;
	public Monster_States_Vampire monster_States;
	public int monster_pattern;
	public SphereCollider body_collider;
	/// <summary>
	/// Charge budget: the users_info count taken when a charge sequence begins;
	/// running_attack_count_temp counts the charges used.
	/// </summary>
	public int running_attack_count;
	public int running_attack_count_temp;
	public bool running_attack_ready_flag;
	/// <summary>
	/// Seconds of running_attack_check_time needed before a chase turns into a charge sequence. The
	/// timer runs in every state but is only tested while Chasing.
	/// </summary>
	public float running_attack_time = 180f;
	public float running_attack_check_time;
	/// <summary>
	/// Combo range chosen in Chase_Target; the active swing is attack_type = attack_min +
	/// attack_cur.
	/// </summary>
	private int attack_min;
	private int attack_max;
	private int attack_cur;
	public bool transparent_flag;
	/// <summary>
	/// Transparency cycle: 0 switches to shader 1, 1 holds it for transparent_time and ignores
	/// damage, 2 waits transparent_delay_time on shader 0, then goes back to 0.
	/// </summary>
	public int transparent_state;
	private float transparent_time = 10f;
	public float transparent_check_time;
	private float transparent_delay_time = 70f;
	public Change_Shader change_shader;

	public virtual void  Start()
	{
		_transform = transform;
		cameraShake = GameObject.Find("_CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		change_shader = (Change_Shader)gameObject.GetComponentInChildren(typeof(Change_Shader));
		// Always about 27.78 for any nonzero health_Max, since the value reduces to 10000/360. For
		// health_Max 100: 100 / 3.6 = 27.78.
		damage_max = health_Max / (360 * health_Max / 10000);
	}

	public virtual void  Update()
	{
		// When not controlled, nothing runs, not even the transparency timers.
		if (!isControll) return;
		if (transparent_flag)
		{
			transparent_check_time += Time.deltaTime;
			// The 0→1 step does not reset the timer; steps 1→2 and 2→0 do. With the defaults the
			// boss is shielded 10 s out of every 80 s.
			if (transparent_state == 0)
			{
				change_shader.Set_Shader(1);
				transparent_state = 1;
			}
			else if (transparent_state == 1)
			{
				if (transparent_check_time >= transparent_time)
				{
					transparent_check_time = 0;
					transparent_state = 2;
					change_shader.Set_Shader(0);
				}
			}
			else if (transparent_state == 2)
			{
				if (transparent_check_time >= transparent_delay_time)
				{
					transparent_check_time = 0;
					transparent_state = 0;
				}
			}
		}
		Check_State();
		// Recovers from a fall below -1000 or from sitting exactly at the origin by moving to the
		// first Respawn-tagged object, if one exists.
		if (transform.position.y <= -1000 || _transform.position == Vector3.zero)
		{
			GameObject spwanPoint = GameObject.FindWithTag("Respawn");
			if (spwanPoint)
				transform.position = spwanPoint.transform.position;
		}
	}

	public virtual void  Check_State()
	{
		// Both timers advance before dispatch, so a handler sees this frame's time.
		check_time += Time.deltaTime;
		running_attack_check_time += Time.deltaTime;
		if (monster_States == Monster_States_Vampire.Idle)
		{
			Idle();
		}
		else if (monster_States == Monster_States_Vampire.Walking)
		{
			Warking();
		}
		else if (monster_States == Monster_States_Vampire.Chasing)
		{
			Chase_Target();
		}
		else if (monster_States == Monster_States_Vampire.Attack)
		{
			// A new coroutine starts each frame. Only the heavy swing yields, so most calls finish
			// within the frame.
			StartCoroutine(Attack());
		}
		else if (monster_States == Monster_States_Vampire.Running_Attack_Ready)
		{
			Running_Attack_Ready();
		}
		else if (monster_States == Monster_States_Vampire.Running_Attack)
		{
			Running_Attack();
		}
		else if (monster_States == Monster_States_Vampire.Stomp_Attack_Ready)
		{
			Stomp_Attack_Ready();
		}
		else if (monster_States == Monster_States_Vampire.Stomp_Attack)
		{
			StartCoroutine(Stomp_Attack());
		}
		// Runs after the handler, so it sees any state the handler just set. An Idle→Walking
		// change scans for players in the same frame.
		if (monster_States == Monster_States_Vampire.Walking)
		{
			Check_Players();
		}
		else if (monster_States == Monster_States_Vampire.Chasing)
		{
			if (running_attack_check_time >= running_attack_time)
			{
				running_attack_check_time = 0;
				// Attack_End clears the target, so Running_Attack_Ready picks a target again.
				Attack_End(Monster_States_Vampire.Running_Attack_Ready);
			}
		}
	}

	public virtual void  Idle()
	{
		if (check_time >= idle_time)
		{
			monster_States = Monster_States_Vampire.Walking;
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(- 10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(- 10, 10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			// The body is kinematic only while idling and becomes physical again on leaving Idle
			// or in Attack_End.
			GetComponent<Rigidbody>().isKinematic = false;
			idleAnimation_type = 0;
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	/// <summary>
	/// Turns at up to 180°/s toward freePosition while stepping forward. It does not stop on
	/// arrival; only walk_time ends the walk.
	/// </summary>
	public virtual void  Warking()
	{
		if (check_time >= walk_time)
		{
			monster_States = Monster_States_Vampire.Idle;
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1);
			RotateTowardsPosition(freePosition, 180);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}

	public virtual void  Running_Attack_Ready()
	{
		// running_attack_ready_flag survives Running_Attack→Ready returns and is cleared only by
		// Attack_End(Idle). That lets the count persist across charges.
		if (!running_attack_ready_flag)
		{
			running_attack_ready_flag = true;
			running_attack_count = Player_Info.users_info.Count;
			running_attack_count_temp = 0;
		}
		// In this state Check_Players only sets target and leaves monster_States alone.
		Check_Players();
		if (target == null)
		{
			Attack_End(Monster_States_Vampire.Idle);
		}
		else
		{
			running_attack_count_temp += 1;
			// With 3 users: charges happen at temp 1, 2 and 3, and temp 4 ends in Idle.
			if (running_attack_count_temp > running_attack_count)
			{
				Attack_End(Monster_States_Vampire.Idle);
			}
			else
			{
				monster_States = Monster_States_Vampire.Running_Attack;
			}
		}
	}

	public virtual void  Stomp_Attack_Ready()
	{
		// check_time was reset on entry, so this measures the wind-up against its clip length. The
		// length check comes first, so the stomp follows once that much time has passed.
		if (check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
		{
			Attack_End(Monster_States_Vampire.Stomp_Attack);
		}
		else if (!stomp_Attack_ReadyAnimation_flag)
		{
			stomp_Attack_ReadyAnimation_flag = true;
			Set_Animation(stomp_Attack_ReadyAnimation, 1);
			effect_Sound.Effect_Sound_Play(7, false);
		}
		else if (!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
		{
			Attack_End(Monster_States_Vampire.Idle);
		}
	}

	public System.Collections.IEnumerator  Stomp_Attack()
	{
		if (check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
		{
			Attack_End(Monster_States_Vampire.Idle);
			yield break;
		}
		else if (!attack_flag)
		{
			attack_flag = true;
			Set_Animation(stomp_AttackAnimation, 1);
			effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0, 5), false);
			yield return new WaitForSeconds(1);
			// The coroutine resumes a second later, when the state may have changed. The shake is
			// skipped unless the stomp is still running.
			if (monster_States != Monster_States_Vampire.Stomp_Attack) yield break;
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			if (!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
			{
				Attack_End(Monster_States_Vampire.Idle);
				yield break;
			}
			else if (!attack_Check_flag)
			{
				// A 2 s clip deals its hits once playback reaches 1 s.
				if (GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2)
				{
					attack_Check_flag = true;
					Check_Multiple_Attack(45);
				}
			}
		}
	}

	public virtual void  Running_Attack()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Vampire.Idle);
		}
		else
		{
			Set_Animation(running_AttackAnimation, 2);
			var angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			// The factor is 1 when facing the target, 0.5 at 45°, and 0 at 90° or more, so the
			// boss turns in place before charging. Charges move at twice run_speed.
			var speed_factor = Mathf.Clamp01((90 - angle) / 90);
			var forward_dir = _transform.TransformDirection(Vector3.forward * speed_factor);
			GetComponent<Rigidbody>().MovePosition(_transform.position + forward_dir * run_speed * 2 * Time.deltaTime);
			var dir = _transform.position - target.position;
			// Contact hits once and returns to Ready for the next charge. Otherwise the boss hits
			// anything in its cone every 0.5 s along the way.
			if (dir.magnitude <= attack_Distance)
			{
				Check_Multiple_Attack(45);
				Attack_End(Monster_States_Vampire.Running_Attack_Ready);
			}
			else if (check_time >= 0.5f)
			{
				check_time = 0;
				Check_Multiple_Attack(45);
				effect_Sound.Effect_Sound_Play_isPlaying(UnityEngine.Random.Range(0, 5), false);
			}
		}
	}

	/// <summary>
	/// Plays a combo of swings attack_min..attack_max, one per timed slot. When the range runs out,
	/// a single-swing combo leads to a stomp and a longer one to Idle.
	/// </summary>
	public System.Collections.IEnumerator  Attack()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Vampire.Idle);
			yield break;
		}
		else if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / Mathf.Min(attackAnimation_speed[attack_type], 1f))
		{
			attack_cur += 1;
			// Example: min 1, max 2 plays swings 1 and 2, then cur = 2 goes to Idle. With min =
			// max = 2, cur = 1 leads to Stomp_Attack_Ready.
			if (attack_min + attack_cur > attack_max)
			{
				Debug.Log("Attack ================================== " + attack_max);
				if (attack_cur <= 1)
					Attack_End(Monster_States_Vampire.Stomp_Attack_Ready);
				else
					Attack_End(Monster_States_Vampire.Idle);
				yield break;
			}
			check_time = 0;
			attack_type = attack_min + attack_cur;
			attack_flag = false;
			attack_Check_flag = false;
		}
		if (!attack_flag)
		{
			attack_flag = true;
			// ClampForever holds the last frame, so the slot timer ends the swing rather than the
			// clip stopping.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			RotateTowardsPosition(target.position, 360);
			// RotateTowardsPosition turns only partway. Rotating by the remaining Angle() snaps
			// the boss to face the target.
			_transform.Rotate(0, Angle(), 0);
			// Swing 2 is the heavy one: after 0.6 s it shakes the camera and plays sound 5, if the
			// Attack state still holds.
			if (attack_type == 2)
			{
				yield return new WaitForSeconds(0.6f);
				if (monster_States != Monster_States_Vampire.Attack) yield break;
				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
				effect_Sound.Effect_Sound_Play(5, false);
			}
			else
				effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0, 5), false);
		}
		else
		{
			if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
			{
				Attack_End(Monster_States_Vampire.Idle);
				yield break;
			}
			else if (!attack_Check_flag)
			{
				if (GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
				{
					Debug.Log("Attack_Normal==============================");
					attack_Check_flag = true;
					Check_Multiple_Attack(45);
				}
			}
		}
	}

	/// <summary>
	/// Ignored while dead or shielded. Each hit is capped at (int)damage_max = 27, so a 40-point
	/// hit on 100 health leaves 73.
	/// </summary>
	public virtual void  Damage(int _damage)
	{
		if (monster_States == Monster_States_Vampire.Death || transparent_state == 1) return;
		if (_damage > damage_max)
			_damage = (int)damage_max;
		health -= _damage;
		// Once health is at or below half, the transparency cycle starts and keeps running until
		// Death clears it.
		if (health_Max / 2 >= health)
			transparent_flag = true;
		Blood();
		if (health <= 0)
		{
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Vampire.Death;
			check_time = 0;
			health = 0;
			Death();
		}
		else if (health <= health_Max * 0.1f)
			if (PhotonNetwork.room.IsVisible)
				PhotonNetwork.room.IsVisible = false;
	}

	/// <summary>
	/// Closes out the fight: swaps the music, hides and closes the room, ends transparency, moves
	/// the body to the Ragdoll layer and tag, and plays the death clip once at half speed. Death
	/// has no handler in Check_State, so the boss stays still afterwards.
	/// </summary>
	public virtual void  Death()
	{
		Debug.Log("Death======================");
		GameObject bgm = GameObject.Find("BGM");
		if (bgm)
			bgm.GetComponent<AudioSource>().Stop();
		GameObject BGM_Win = GameObject.Find("BGM_Win");
		if (BGM_Win)
			BGM_Win.GetComponent<AudioSource>().Play();
		PhotonNetwork.room.IsVisible = false;
		PhotonNetwork.room.IsOpen = false;
		transparent_flag = false;
		change_shader.Set_Shader(0);
		gameObject.layer = LayerMask.NameToLayer("Ragdoll");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(6, false);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
		gameObject.SendMessage("Set_Drop_ALL", SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("Set_Death_Data_ALL", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void  Blood()
	{
		if (BloodEffect)
		{
			// Falls back to the object's own transform and keeps it for later calls.
			if (blood_position == null)
				blood_position = gameObject.transform;
			// Spawned one unit below the anchor; blood_size is passed on to the new object.
			GameObject go = UnityEngine.Object.Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			go.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void  Chase_Target()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Vampire.Idle);
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			var angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			var speed_factor = Mathf.Clamp01((90 - angle) / 90);
			var forward_dir = _transform.TransformDirection(Vector3.forward * speed_factor);
			GetComponent<Rigidbody>().MovePosition(_transform.position + forward_dir * run_speed * Time.deltaTime);
			var dir = _transform.position - target.position;
			// Attacks start at twice attack_Distance, while charges need contact at
			// attack_Distance.
			if (dir.magnitude <= attack_Distance * 2)
			{
				monster_States = Monster_States_Vampire.Attack;
				attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
				// The max is exclusive, so attack_max falls in attack_min..Length-1.
				attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
				attack_cur = 0;
				attack_type = attack_min;
				check_time = 0;
				_transform.Rotate(0, Angle(), 0);
				// Keeping only the y and w components of the rotation drops pitch and roll,
				// leaving only yaw.
				var yaw = Quaternion.identity;
				yaw.y = _transform.rotation.y;
				yaw.w = _transform.rotation.w;
				transform.rotation = yaw;
			}
		}
	}

	/// <summary>
	/// Walks users_info and skips null entries and any entry sharing this object's name. The first
	/// valid player becomes the target. A later one, with an 8-in-11 chance, is compared with the
	/// current target and the nearer one kept; otherwise it replaces the target. After each valid
	/// player there is a 5-in-11 chance to stop scanning.
	/// </summary>
	public virtual void  Check_Players()
	{
		var count = 0;
	    foreach (GameObject user in Player_Info.users_info) {
			if (user == null)
			{
				continue;
			}
			if (user.gameObject.name == gameObject.name)
			{
				continue;
			}
			if (count > 0 && UnityEngine.Random.Range(0, 11) < 8)
			{
				target = Swap_Target( target.gameObject, user.gameObject);
			}
			else
			{
				target = user.gameObject.transform;
			}
			count += 1;
			if (UnityEngine.Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		if (monster_States == Monster_States_Vampire.Running_Attack_Ready)
			return;
		// With no valid player, the state stays the same.
		if (count > 0 && target != null)
		{
			monster_States = Monster_States_Vampire.Chasing;
			check_time = 0;
		}
	}

	/// <summary>
	/// Shared transition. It sets the next state and clears the target, the swing flags, the combo
	/// range and the stomp flags. It also stops sounds, plays sound 8 on Idle, and ends a charge
	/// sequence only on Idle.
	/// </summary>
	public virtual void  Attack_End(Monster_States_Vampire _status)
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
		stomp_Attack_ReadyAnimation_flag = false;
		stomp_AttackAnimation_flag = false;
		if (monster_States == Monster_States_Vampire.Idle)
			running_attack_ready_flag = false;
		if (monster_States == Monster_States_Vampire.Idle)
			effect_Sound.Effect_Sound_Play(8, false);
	}

	/// <summary>
	/// Hits players within attack_Distance + 5 (5.8 at the default) and within ±_attack_range
	/// degrees of forward; 45 gives a 90° cone. Damage/force is 50/50 for swings, 80/60 for charges
	/// and 100/80 for stomps. Swings 0 and 1 push players sideways, and the other hits push them
	/// away.
	/// </summary>
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		foreach (GameObject taegetObj in Player_Info.users_info) {
			if (taegetObj == null)
			{
				continue;
			}
			if (taegetObj.gameObject.name == gameObject.name)
			{
				continue;
			}
			var dir = _transform.position - taegetObj.gameObject.transform.position;
			if (dir.magnitude > attack_Distance + 5f)
				continue;
			if (Mathf.Abs(Angle(taegetObj.transform)) > _attack_range)
				continue;
			var damage = 0f;
			var to_target = taegetObj.transform.position - transform.position;
		    Vector3 dirv_set = Vector3.zero;
		    float force = 0;
			if (monster_States == Monster_States_Vampire.Attack)
			{
				if (attack_type == 0)
					dirv_set = -transform.right;
				else if (attack_type == 1)
					dirv_set = transform.right;
				else if (attack_type == 2)
					dirv_set = to_target.normalized;
				damage = 50;
				force = 50;
			}
			else if (monster_States == Monster_States_Vampire.Running_Attack)
			{
				damage = 80;
				dirv_set = to_target.normalized;
				force = 60;
			}
			else if (monster_States == Monster_States_Vampire.Stomp_Attack)
			{
				damage = 100;
				dirv_set = to_target.normalized;
				force = 80;
			}
			// Damage, direction and force are sent before the Send_ messages that carry the target
			// object.
			gameObject.SendMessage("Set_Damage", damage);
			gameObject.SendMessage("Send_Damage", taegetObj);
			gameObject.SendMessage("Set_Direction", dirv_set);
			gameObject.SendMessage("Set_Hit_Force", force);
			gameObject.SendMessage("Send_doHitReaction", taegetObj);
		}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		var dir_0 = _transform.position - taget_0.gameObject.transform.position;
		var dir_1 = _transform.position - taget_1.gameObject.transform.position;
		// On a tie the first argument wins.
		var nearer = dir_0.magnitude <= dir_1.magnitude ? taget_0 : taget_1;
		return nearer.transform;
	}

	/// <summary>
	/// Returns the signed yaw to targetPos in degrees (positive means to the right) and turns at
	/// most rotateSpeed × deltaTime. At 360°/s and 60 fps, a target at 30° gives a 6° turn and a
	/// return value of 30.
	/// </summary>
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		var relative = transform.InverseTransformPoint(targetPos);
		var angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		var maxRotate = rotateSpeed * Time.deltaTime;
		var finalAngle = Mathf.Clamp(angle, - maxRotate, maxRotate);
		transform.Rotate(0, finalAngle, 0);
		return angle;
	}

	public virtual float Angle()
	{
		// Same signed yaw as RotateTowardsPosition, without turning; 0 when there is no target.
		return target == null
			? 0
			: Mathf.Atan2(transform.InverseTransformPoint(target.position).x, transform.InverseTransformPoint(target.position).z) * Mathf.Rad2Deg;
	}

	public virtual float Angle(Transform _target)
	{
		return _target == null
			? 0
			: Mathf.Atan2(transform.InverseTransformPoint(_target.position).x, transform.InverseTransformPoint(_target.position).z) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Calling this every frame with the same clip keeps it playing. The speed is set on the clip's
	/// state before the crossfade.
	/// </summary>
	public virtual void  Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	/// <summary>
	/// Unlike the clip overload, this does not change the default clip.
	/// </summary>
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}

	public virtual void  Main()
	{
	}
}


/// <summary>
/// Warning, Street, Hit, Boss_Attack and Death have no branch in Check_State, so the boss does
/// nothing in those states.
/// </summary>
public enum Monster_States_Vampire {
	Idle,
	Walking,
	Chasing,
	Attack,
	Warning,
	Street,
	Running_Attack_Ready,
	Running_Attack,
	Hit,
	Boss_Attack,
	Stomp_Attack_Ready,
	Stomp_Attack,
	Death
}
