/*
 * Drives a boss ogre as a per-frame state machine: Update, while isControll is set, calls
 * Check_State, which dispatches on monster_States to one handler per state, and each handler
 * either advances its animation, movement and timer or hands over to another state, mostly through
 * Attack_End, which clears the shared combat fields. The shared check_time timer, target and the
 * attack flags carry progress between frames, so each state change resets them. Targets come from
 * Player_Info.users_info through Check_Players, and Check_Multiple_Attack turns hits into messages
 * on this object. Damage lowers health and, at zero, runs Death, which also closes the network
 * room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Check_State has no branch for the Death state, so once Damage sets it the ogre stops acting and
/// only the death clip plays out.
/// </summary>
[Serializable]
public class Ogre : MonoBehaviour
{
    public float health = 100f;
    public float health_Max = 100f;
    /// <summary>
    /// Largest damage one hit can deal, set in Start; health_Max cancels out, so for any nonzero
    /// health_Max it is 100 / (360 * 100 / 10000) = 100 / 3.6 ≈ 27.78.
    /// </summary>
    private float damage_max;
    public float walk_speed = 1f;
    public float run_speed = 3f;
    public float attack_Distance = 0.8f;
    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;
    private Transform _transform;
    /// <summary>
    /// While false, Update returns at once, so no state, timer or respawn logic runs.
    /// </summary>
    public bool isControll;
    /// <summary>
    /// Seconds since the current state or step began; Check_State adds to it each frame and most
    /// state changes reset it, so each handler measures its own duration from it.
    /// </summary>
    public float check_time;
    public AnimationClip[] idleAnimation;
    public int idleAnimation_type;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    /// <summary>
    /// Playback speed per attack clip, indexed by attack_type in parallel with attackAnimation.
    /// </summary>
    public float[] attackAnimation_speed;
    public AnimationClip deathAnimation;
    public AnimationClip running_AttackAnimation;
    public float runAnimationSpeed = 1f;
    public AnimationClip stomp_Attack_ReadyAnimation;
    public AnimationClip stomp_AttackAnimation;
    private bool stomp_Attack_ReadyAnimation_flag;
    private bool stomp_AttackAnimation_flag;
    /// <summary>
    /// Durations in seconds that Idle and Warking compare with check_time.
    /// </summary>
    private float idle_time = 3f;
    private float walk_time = 5f;
    private float attack_time = 1f;
    private Vector3 freePosition;
    private Transform target;
    private bool attack_flag;
    public int attack_type;
    private bool attack_Check_flag;
    private Effect_Sound effect_Sound;
    private GameObject cameraShake;
    public Monster_States_Ogre monster_States;
    public int monster_pattern;
    public CapsuleCollider body_collider;
    public int running_attack_count;
    public int running_attack_count_temp;
    public bool running_attack_ready_flag;
    /// <summary>
    /// Seconds after which a chase turns into a charge; running_attack_check_time grows every frame
    /// in every state but is only tested and reset while chasing.
    /// </summary>
    public float running_attack_time = 180f;
    public float running_attack_check_time;
    /// <summary>
    /// Describe the current melee combo: attack_type runs from attack_min up to attack_max, with
    /// attack_cur counting the steps taken; Attack_End zeroes all three.
    /// </summary>
    private int attack_min;
    private int attack_max;
    private int attack_cur;

    public virtual void Start()
    {
        _transform = transform;
        cameraShake = GameObject.Find("_CameraShake");
        effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
        damage_max = health_Max / (360 * health_Max / 10000f);
    }

    public virtual void Update()
    {
        if (!isControll)
        {
            return;
        }
        Check_State();
        // A fall to y = -1000 or below, or a position at the origin, moves the ogre to the object
        // tagged Respawn, if one exists.
        if (transform.position.y <= -1000f || _transform.position == Vector3.zero)
        {
            GameObject respawn = GameObject.FindWithTag("Respawn");
            if (respawn != null)
            {
                transform.position = respawn.transform.position;
            }
        }
    }

    public virtual void Check_State()
    {
        check_time += Time.deltaTime;
        running_attack_check_time += Time.deltaTime;
        // Each handler runs once per frame; Attack and Stomp_Attack are coroutines started anew
        // each frame, so each start runs one pass synchronously up to its first yield, and
        // attack_flag keeps their setup from repeating.
        if (monster_States == Monster_States_Ogre.Idle)
        {
            Idle();
        }
        else if (monster_States == Monster_States_Ogre.Walking)
        {
            Warking();
        }
        else if (monster_States == Monster_States_Ogre.Chasing)
        {
            Chase_Target();
        }
        else if (monster_States == Monster_States_Ogre.Attack)
        {
            StartCoroutine(Attack());
        }
        else if (monster_States == Monster_States_Ogre.Running_Attack_Ready)
        {
            Running_Attack_Ready();
        }
        else if (monster_States == Monster_States_Ogre.Running_Attack)
        {
            Running_Attack();
        }
        else if (monster_States == Monster_States_Ogre.Stomp_Attack_Ready)
        {
            Stomp_Attack_Ready();
        }
        else if (monster_States == Monster_States_Ogre.Stomp_Attack)
        {
            StartCoroutine(Stomp_Attack());
        }
        // These tests read the state as the handler left it, so a walk that just timed out into
        // Idle skips the player search, and a chase that just reached attack range is not turned
        // into a charge.
        if (monster_States == Monster_States_Ogre.Walking)
        {
            Check_Players();
        }
        else if (monster_States == Monster_States_Ogre.Chasing && running_attack_check_time >= running_attack_time)
        {
            // Resetting here puts the next charge a full running_attack_time away; Attack_End also
            // clears target, so Running_Attack_Ready picks a fresh one.
            running_attack_check_time = 0f;
            Attack_End(Monster_States_Ogre.Running_Attack_Ready);
        }
    }

    public virtual void Idle()
    {
        if (check_time >= idle_time)
        {
            monster_States = Monster_States_Ogre.Walking;
            // Integer Random.Range returns -10 to 9, so the wander point lies up to 10 units off
            // on x and z at the current height.
            freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
            check_time = 0f;
            target = null;
            attack_flag = false;
            attack_type = 0;
            attack_Check_flag = false;
            // The body is kinematic while idling so physics cannot push it, and dynamic again once
            // walking starts.
            GetComponent<Rigidbody>().isKinematic = false;
            idleAnimation_type = 0;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1f);
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public virtual void Warking()
    {
        // Walks along its facing for walk_time seconds, turning toward freePosition at up to 180
        // degrees per second; it stops only when the time is up, not on arrival.
        if (check_time >= walk_time)
        {
            monster_States = Monster_States_Ogre.Idle;
            check_time = 0f;
        }
        else
        {
            Set_Animation(walkAnimation, 1f);
            RotateTowardsPosition(freePosition, 180f);
            GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
    }

    public virtual void Running_Attack_Ready()
    {
        // Setup runs once per charge series: running_attack_ready_flag survives the Attack_End
        // calls that return here and is cleared only when Attack_End goes to Idle.
        if (!running_attack_ready_flag)
        {
            running_attack_ready_flag = true;
            // One charge per list entry: with 2 entries the count is 2; passes one and two raise
            // temp to 1 and 2 and start a charge, the third raises it to 3 and ends in Idle.
            running_attack_count = Player_Info.users_info.Count;
            running_attack_count_temp = 0;
            // Collisions with the four player layers are switched off so player bodies do not
            // block the charge.
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }
        // Check_Players leaves the state alone while it is Running_Attack_Ready, so here it only
        // updates target.
        Check_Players();
        if (target == null)
        {
            Attack_End(Monster_States_Ogre.Idle);
        }
        else
        {
            running_attack_count_temp++;
            if (running_attack_count_temp > running_attack_count)
            {
                Attack_End(Monster_States_Ogre.Idle);
            }
            else
            {
                monster_States = Monster_States_Ogre.Running_Attack;
            }
        }
    }

    public virtual void Stomp_Attack_Ready()
    {
        // The timeout is tested first, so the stomp begins once check_time reaches the clip
        // length; the next branch starts clip and sound once, and later passes fall back to Idle
        // if the clip stopped early.
        if (check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
        {
            Attack_End(Monster_States_Ogre.Stomp_Attack);
        }
        else if (!stomp_Attack_ReadyAnimation_flag)
        {
            stomp_Attack_ReadyAnimation_flag = true;
            Set_Animation(stomp_Attack_ReadyAnimation, 1f);
            effect_Sound.Effect_Sound_Play(1, false);
        }
        else if (!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
        {
            Attack_End(Monster_States_Ogre.Idle);
        }
    }

    public virtual IEnumerator Stomp_Attack()
    {
        // Same pattern as Attack: timeout first, then one-time setup, then watching the clip.
        if (check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
        {
            Attack_End(Monster_States_Ogre.Idle);
            yield break;
        }
        if (!attack_flag)
        {
            attack_flag = true;
            Set_Animation(stomp_AttackAnimation, 1f);
            // The coroutine resumes a second later, so it rechecks the state and skips shake and
            // sound if the stomp ended meanwhile.
            yield return new WaitForSeconds(1f);
            if (monster_States != Monster_States_Ogre.Stomp_Attack)
                yield break;
            cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
            effect_Sound.Effect_Sound_Play(2, false);
        }
        else
        {
            if (!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
            {
                Attack_End(Monster_States_Ogre.Idle);
                yield break;
            }
            // Damage lands once, when the clip passes its midpoint; attack_Check_flag blocks
            // further hits until Attack_End clears it.
            if (!attack_Check_flag && GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2f)
            {
                attack_Check_flag = true;
                Check_Multiple_Attack(45);
            }
        }
    }

    public virtual void Running_Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Ogre.Idle);
            return;
        }
        Set_Animation(running_AttackAnimation, 2f);
        // speed_factor comes from the unclamped angle: 1 when facing the target, 0.5 at 45 degrees
        // and 0 at 90 or more, so the ogre turns in place before moving toward a target at its
        // side or behind.
        float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
        float speed_factor = Mathf.Clamp01((90f - angle) / 90f);
        Vector3 forward_dir = _transform.TransformDirection(Vector3.forward * speed_factor);
        GetComponent<Rigidbody>().MovePosition(_transform.position + forward_dir * run_speed * 2f * Time.deltaTime);
        Vector3 distance = _transform.position - target.position;
        // Contact ends this charge with a hit and returns to Running_Attack_Ready, which counts
        // the next charge or ends the series.
        if (attack_Distance >= distance.magnitude)
        {
            Check_Multiple_Attack(45);
            Attack_End(Monster_States_Ogre.Running_Attack_Ready);
        }
        else if (check_time >= 1f)
        {
            check_time = 0f;
            Check_Multiple_Attack(45);
            effect_Sound.Effect_Sound_Play(0, false);
        }
    }

    public virtual IEnumerator Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Ogre.Idle);
            yield break;
        }
        // A step lasts the clip length divided by its speed capped at 1: a 1.2 s clip at speed 0.5
        // lasts 2.4 s, while at speed 2 it still waits the full 1.2 s.
        if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / Mathf.Min(attackAnimation_speed[attack_type], 1f))
        {
            attack_cur = attack_cur + 1;
            // With attack_min 1 and attack_max 2, type 1 plays, attack_cur 1 gives type 2, then
            // attack_cur 2 makes 3 > 2 and the combo ends in Idle; when attack_min equals
            // attack_max the first step already overflows with attack_cur 1, so a single-hit combo
            // goes on to the stomp.
            if (attack_min + attack_cur > attack_max)
            {
                if (attack_cur <= 1)
                {
                    Attack_End(Monster_States_Ogre.Stomp_Attack_Ready);
                }
                else
                {
                    Attack_End(Monster_States_Ogre.Idle);
                }
                yield break;
            }
            check_time = 0f;
            attack_type = attack_min + attack_cur;
            attack_flag = false;
            attack_Check_flag = false;
        }
        if (!attack_flag)
        {
            attack_flag = true;
            // ClampForever holds the clip on its last frame when it finishes.
            GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
            Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
            RotateTowardsPosition(target.position, 360f);
            // Snaps to face the target after the clamped turn above.
            _transform.Rotate(0f, Angle(), 0f);
            // Types 2 and 5 shake the camera and play sound 2 after 0.6 s instead of the plain
            // swing sound.
            if (attack_type == 2 || attack_type == 5)
            {
                yield return new WaitForSeconds(0.6f);
                if (monster_States != Monster_States_Ogre.Attack)
                    yield break;
                cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
                effect_Sound.Effect_Sound_Play(2, false);
            }
            else
            {
                effect_Sound.Effect_Sound_Play(0, false);
            }
        }
        else
        {
            if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
            {
                Attack_End(Monster_States_Ogre.Idle);
                yield break;
            }
            if (!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2f)
            {
                attack_Check_flag = true;
                Check_Multiple_Attack(45);
            }
        }
    }

    public virtual void Damage(int _damage)
    {
        if (monster_States == Monster_States_Ogre.Death)
        {
            return;
        }
        // With damage_max ≈ 27.78, a 40 damage hit becomes 27 through the int cast, while 20 stays
        // 20.
        if (_damage > damage_max)
        {
            _damage = (int)damage_max;
        }
        health -= _damage;
        Blood();
        if (health <= 0f)
        {
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
            monster_States = Monster_States_Ogre.Death;
            check_time = 0f;
            health = 0f;
            Death();
        }
        else if (health_Max * 0.1f >= health && PhotonNetwork.room.IsVisible)
        {
            PhotonNetwork.room.IsVisible = false;
        }
    }

    public virtual void Death()
    {
        Debug.Log("Death======================");
        var bgm = GameObject.Find("BGM");
        if (bgm != null)
        {
            bgm.GetComponent<AudioSource>().Stop();
        }
        var bgmWin = GameObject.Find("BGM_Win");
        if (bgmWin != null)
        {
            bgmWin.GetComponent<AudioSource>().Play();
        }
        // Hides and closes the network room so no one else can join the finished fight.
        PhotonNetwork.room.IsVisible = false;
        PhotonNetwork.room.IsOpen = false;
        gameObject.layer = LayerMask.NameToLayer("Ragdoll");
        gameObject.tag = "Ragdoll";
        effect_Sound.Effect_Sound_Play(3, false);
        // WrapMode.Once and half speed make the death clip play through a single time.
        GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
        Set_Animation(deathAnimation, 0.5f);
        gameObject.SendMessage("Set_Drop_ALL", SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("Set_Death_Data_ALL", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Blood()
    {
        if (BloodEffect)
        {
            if (blood_position == null)
            {
                blood_position = gameObject.transform;
            }
            // Spawns the effect one unit below blood_position, which falls back to the ogre's own
            // transform, and passes blood_size through Set_Blood.
            GameObject blood = (GameObject)Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity);
            blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Chase_Target()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Ogre.Idle);
            return;
        }
        Set_Animation(runAnimation, runAnimationSpeed);
        float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
        float speed_factor = Mathf.Clamp01((90f - angle) / 90f);
        Vector3 forward_dir = _transform.TransformDirection(Vector3.forward * speed_factor);
        GetComponent<Rigidbody>().MovePosition(_transform.position + forward_dir * run_speed * Time.deltaTime);
        Vector3 distance = _transform.position - target.position;
        // Switches to Attack at twice attack_Distance (1.6 units by default), so swings start just
        // before contact range.
        if (attack_Distance * 2f >= distance.magnitude)
        {
            monster_States = Monster_States_Ogre.Attack;
            // Integer Random.Range excludes the upper bound, so attack_min is a valid index and
            // attack_max lies between attack_min and the last index.
            attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
            attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
            attack_cur = 0;
            attack_type = attack_min;
            check_time = 0f;
            // Turn by the angle still left to the target when the combo starts, since
            // RotateTowardsPosition only turned a clamped step this frame.
            _transform.Rotate(0f, Angle(), 0f);
        }
    }

    public virtual void Check_Players()
    {
        int count = 0;
        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
            {
                continue;
            }
            // Entries with the same name as this ogre are skipped.
            if (user.gameObject.name == gameObject.name)
            {
                continue;
            }
            // Range(0, 11) yields 0 to 10: from the second accepted player on, 8 of 11 draws keep
            // the nearer of the current target and this player, the rest take this player
            // outright; after each accepted player, 5 of 11 draws end the search.
            if (count > 0 && UnityEngine.Random.Range(0, 11) < 8)
            {
                target = Swap_Target(target.gameObject, user.gameObject);
            }
            else
            {
                target = user.gameObject.transform;
            }
            count++;
            if (UnityEngine.Random.Range(0, 11) > 5)
            {
                break;
            }
        }
        // count > 0 means at least one player entry was taken as a target.
        if (monster_States != Monster_States_Ogre.Running_Attack_Ready && count > 0 && target != null)
        {
            monster_States = Monster_States_Ogre.Chasing;
            check_time = 0f;
        }
    }

    /// <summary>
    /// Central reset for every state change that ends a phase: clears target, timer, flags, combo
    /// fields and sound, so the next state starts clean and target-seeking states must find a
    /// target again.
    /// </summary>
    public virtual void Attack_End(Monster_States_Ogre _status)
    {
        monster_States = _status;
        check_time = 0f;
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
        // running_attack_ready_flag is kept on other moves so a charge series keeps counting.
        if (monster_States == Monster_States_Ogre.Idle)
        {
            running_attack_ready_flag = false;
        }
        if (monster_States == Monster_States_Ogre.Idle)
        {
            effect_Sound.Effect_Sound_Play(4, false);
        }
    }

    public virtual void Check_Multiple_Attack(int _attack_range)
    {
        // Hits each player within attack_Distance + 5 units (5.8 by default) and within
        // _attack_range degrees either side of the ogre's facing, so 45 gives a 90 degree cone.
        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
            {
                continue;
            }
            if (user.gameObject.name == gameObject.name)
            {
                continue;
            }
            Vector3 distance = _transform.position - user.gameObject.transform.position;
            if (distance.magnitude > attack_Distance + 5f || Mathf.Abs(Angle(user.transform)) > _attack_range)
            {
                continue;
            }
            float damage = 0f;
            Vector3 to_user = user.transform.position - transform.position;
            Vector3 direction = Vector3.zero;
            float hit_force = 0f;
            // Attack types 0 to 2 have fixed damage and knockback; any other attack type, and any
            // state besides these three, sends zero damage, force and direction.
            if (monster_States == Monster_States_Ogre.Attack)
            {
                if (attack_type == 0)
                {
                    damage = 70f;
                    hit_force = 80f;
                    direction = -transform.right;
                }
                else if (attack_type == 1)
                {
                    damage = 60f;
                    hit_force = 70f;
                    direction = transform.right;
                }
                else if (attack_type == 2)
                {
                    damage = 100f;
                    hit_force = 80f;
                    direction = transform.up;
                }
            }
            else if (monster_States == Monster_States_Ogre.Running_Attack)
            {
                damage = 80f;
                direction = to_user.normalized;
                hit_force = 60f;
            }
            else if (monster_States == Monster_States_Ogre.Stomp_Attack)
            {
                damage = 100f;
                direction = to_user.normalized;
                hit_force = 80f;
            }
            // Results go out as messages to this object's own components in this fixed order;
            // without DontRequireReceiver, Unity logs an error when no component handles one.
            gameObject.SendMessage("Set_Damage", damage);
            gameObject.SendMessage("Send_Damage", user);
            gameObject.SendMessage("Set_Direction", direction);
            gameObject.SendMessage("Set_Hit_Force", hit_force);
            gameObject.SendMessage("Send_doHitReaction", user);
        }
    }

    public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
        Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
        // Ties keep taget_0, the current target.
        return (distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1).transform;

    }

    /// <summary>
    /// Atan2 of local x over z gives the signed yaw to the point: 0 ahead, positive to the right,
    /// up to ±180 behind. Only a step of rotateSpeed * deltaTime is turned, but the full angle is
    /// returned; a point at local (1, 0, 1) gives 45, and at 360 degrees per second with a 0.02 s
    /// frame the ogre turns 7.2 degrees.
    /// </summary>
    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        float max_angle = rotateSpeed * Time.deltaTime;
        float clamped_angle = Mathf.Clamp(angle, -max_angle, max_angle);
        transform.Rotate(0f, clamped_angle, 0f);
        return angle;
    }

    /// <summary>
    /// Same signed yaw to target without turning; returns 0 with no target, so the snap turns then
    /// do nothing.
    /// </summary>
    public virtual float Angle()
    {
        if (target == null)
        {
            return 0f;
        }
        Vector3 relative = transform.InverseTransformPoint(target.position);
        return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    }

    public virtual float Angle(Transform _target)
    {
        if (_target == null)
        {
            return 0f;
        }
        Vector3 relative = transform.InverseTransformPoint(_target.position);
        return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Sets the clip's speed, makes it the default clip and crossfades to it; the string overload
    /// leaves the default clip unchanged.
    /// </summary>
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }

    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip].speed = animation_speed;
        GetComponent<Animation>().CrossFade(animation_clip);
    }

    public virtual void Main()
    {
    }
}
