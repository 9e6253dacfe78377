/*
 * Runs a player creature built on CharacterController. Each Update reads joystick or keyboard
 * input, turns it into a camera-relative direction and a smoothed speed, applies gravity and any
 * pending jump, and moves the controller. It then chooses an animation from the resulting
 * CharacterState. Trigger callbacks set shared target and food fields: Update's attack swing
 * damages attackAnimal partway through the clip, and FixedUpdate fills the eat meter and heals
 * when it is full. Start captures base stats before SetStatus derives upgraded values from
 * ObscuredPrefs, and Damage records deaths and asks a Master_Join object to create a ragdoll.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ThirdPersonController : MonoBehaviour
{
		public int dino_kind;
		public float size_grade=1;
		/// <summary>
		/// Base size_grade captured in Start; Set_Scale recomputes size_grade from it, so repeated
		/// scale changes don't accumulate.
		/// </summary>
		private float size_grade_origianl;
		public Transform blood_position;
	
		public float damage=3;
		/// <summary>
		/// Base damage captured in Start, so SetStatus can recompute damage on each call without
		/// compounding upgrades.
		/// </summary>
		private float damage_temp;
	
		public float hp=100;
		public float hpmax=100;
		private float hpmax_temp;
	
		public float eat=0;
		public float eatmax=100;
		/// <summary>
		/// Eat-meter points gained per second in FixedUpdate; with eatmax 100 and 30 here, a meal
		/// takes about 3.3 s.
		/// </summary>
		public float eat_spped=30;
		GameObject eat_blood;
	
		/// <summary>
		/// Food collider being eaten; set by the trigger callbacks and cleared when the meal ends
		/// or the food leaves the trigger.
		/// </summary>
		Collider eat_animal;

		public AnimationClip[] idleAnimation;
		/// <summary>
		/// Index into idleAnimation; Set_Animation randomises it in non-idle states, and it is set
		/// to 1 after a jump pose or a finished meal.
		/// </summary>
		private int idleAnimation_cur;
		public AnimationClip idleDownAnimation;
		/// <summary>
		/// Accumulates deltaTime while Set_Animation is called in Idle; at 30 s the idle clip is
		/// swapped for idleDownAnimation.
		/// </summary>
		private float idleDownAnimation_timer;

		public AnimationClip walkAnimation;
		public AnimationClip runAnimation;
		public AnimationClip jumpPoseAnimation;
		public AnimationClip eatAnimation;
		public float eatAnimationSpeed=1;
	
		public AnimationClip howlAnimation;
		public float howlAnimationSpeed=1;

		public AnimationClip[] _attackAnimation;
		/// <summary>
		/// Parallel to _attackAnimation and indexed by attack_animation_cur.
		/// </summary>
		public float[] _attackAnimationSpeed;
		public AnimationClip hitAnimation;

		public float walkMaxAnimationSpeed=1;
		public float runMaxAnimationSpeed=1;

		public Animation _animation;
	
		public GameObject	ragdoll;
		public GameObject	attackEffect;
		public GameObject	attackEffect2;
		/// <summary>
		/// Divisor for the hit moment in an attack clip; a 1.2 s clip with 2 lands its hit at 0.6
		/// s.
		/// </summary>
		public float attack_time=2;
		/// <summary>
		/// Effect spawn points, indexed in step with _attackAnimation.
		/// </summary>
		public Transform[] attack_position;

		/// <summary>
		/// Set when a swing starts and cleared once its hit moment passes, so each swing deals
		/// damage at most once.
		/// </summary>
		private bool attackEffect_flag=false;
	
		/// <summary>
		/// Current attack target; the trigger callbacks only assign it when no target is already
		/// held.
		/// </summary>
		public Collider attackAnimal;
		private bool attackAnimal_flag=false;
	
		/// <summary>
		/// Distinct root objects of hostile colliders in range, filled by OnTriggerStay and emptied
		/// by Send_Attack_AttackAnimals.
		/// </summary>
		private ArrayList attackAnimals = new ArrayList();

		/// <summary>
		/// True between AttackON and AttackOFF; it forces the Attack state and a zero target speed.
		/// </summary>
		private bool attack_flag=false;

		public GameObject		BloodEffect;
		public GameObject		BloodEffect2;
		public GameObject		HealEffect;

		public CharacterState _characterState;
	
		// The speed when walking
		public float walkSpeed = 2.0f;
		public float runSpeed = 6.0f;
		private float runSpeed_temp=6.0f;
	
		public float jumpHeight = 1.0f;
	
		/// <summary>
		/// Jump_Weightless switches this between 1 and 20.
		/// </summary>
		private float gravity = 20.0f;
		private float speedSmoothing = 10.0f;
		private float rotateSpeed = 500.0f;
		private float trotAfterSeconds = 3.0f;
	
		public bool canJump = true;
	
		private float jumpRepeatTime = 0.05f;
		/// <summary>
		/// Whole seconds during which a buffered jump press still triggers a jump on landing.
		/// </summary>
		private int jumpTimeout=1;
		
		private Vector3 moveDirection = Vector3.zero;
		private float verticalSpeed = 0.0f;
		private float moveSpeed = 0.0f;
	
		private CollisionFlags collisionFlags;
	
		private bool jumping = false;
		private bool jumpingReachedApex = false;
	
		private float walkTimeStart = 0.0f;
		
		/// <summary>
		/// -10 marks "no pending press"; ApplyJumping fires while Time.time is below this plus
		/// jumpTimeout.
		/// </summary>
		private float lastJumpButtonTime = -10.0f;
		private float lastJumpTime = -1.0f;

		private float lastJumpStartHeight = 0.0f;
	
		private Vector3 inAirVelocity = Vector3.zero;
		
		private float lastGroundedTime = 0.0f;
	
		public bool isControllable = true;

		public UIJoystick NGUI_Joystic;
	
		private bool eat_enable=false;
	
		/// <summary>
		/// Last input values, also read by Update to allow eating only when input is nearly zero.
		/// </summary>
		private float v;
		private float h;
	
		private int level_attack;
		private int level_defence;
		private int level_move;
		private int level_strength;
		private int level_mouse;

		private Transform cameraTransform;
		private bool run_walk_flag;

		public PlayerSound sound;
	
	
		public int attack_animation_cur=0;
	
		/// <summary>
		/// While set, eating can't start; Release_Animal clears it.
		/// </summary>
		private bool catch_animal_flag=false;
		public GameObject	catch_animal;
	
		/// <summary>
		/// Mirrors the target speed in the river scene while below 0.8 height, and is 0 otherwise.
		/// </summary>
		public float water_splash_speed=0.0f;
		private  bool water_splash_flag;

		private int mission;
 
		/// <summary>
		/// Regeneration: after each 3 s spent below hpmax, 7 hp is added.
		/// </summary>
		private float autoHP_deltaTime;
		private float autoHp_Time=3;
		private float autoHP=7;

		private int game_type;

		/// <summary>
		/// Passed to Set_HP, where any positive amount refills hp to hpmax.
		/// </summary>
		private int eat_value=30;
	
		/// <summary>
		/// Applied by Set_Scale every Update; SetStatus enlarges it for later missions.
		/// </summary>
		public float body_size=1;
		private float body_size_temp;

	
		public CharacterController controller;

		/// <summary>
		/// Seconds since Start, counted in Update; Damage ignores hits during the first 3 s.
		/// </summary>
		float respawn_time;
	
		public int _EFFECT_WOLF_FIRE_EX=0;

		public Transform camera_target;
		/// <summary>
		/// Set by Damage; while standing still, the hit clip plays until it reaches its end.
		/// </summary>
		private bool hit_flag;
		/// <summary>
		/// Set by Jump_Weightless; lets movement update in the air and multiplies the next jump
		/// height once.
		/// </summary>
		private bool trampoline_flag;
		private int trampoline_force;
		private bool damage_AddForce_flag;
		public bool change_mode_flag;
		/// <summary>
		/// One unit above the spawn point; Update returns the player here after falling below
		/// -1000.
		/// </summary>
		private Vector3 init_position;
		private AnimationClip animation_clip_pre;

		public virtual void  Awake (){

		}
		// Use this for initialization
		public virtual void  Start (){

				// Lifted one unit so a reset after falling doesn't place the player into the
				// ground.
				init_position=transform.position+Vector3.up;

				// Only x is read, so the scale is treated as uniform.
				body_size_temp=gameObject.transform.localScale.x;
		
				// ClampForever holds the last pose instead of looping, so Update's time >= length
				// check can end the hit.
				if(hitAnimation)
						_animation[hitAnimation.name].wrapMode = WrapMode.ClampForever;
				if(eatAnimation)
						_animation[eatAnimation.name].wrapMode = WrapMode.Loop;
				// The idle clips' own wrapMode is set here, not the Animation state's.
				for(int i=0;i<idleAnimation.Length;i++)
						idleAnimation[i].wrapMode = WrapMode.Loop;

				if(idleDownAnimation)
						_animation[idleDownAnimation.name].wrapMode = WrapMode.Loop;
				if(walkAnimation)
						_animation[walkAnimation.name].wrapMode = WrapMode.Loop;
				if(runAnimation)
						_animation[runAnimation.name].wrapMode = WrapMode.Loop;
				if(howlAnimation)
						_animation[howlAnimation.name].wrapMode = WrapMode.Loop;

				if(BloodEffect2)
						BloodEffect2.SetActive(false);


				// Captured before any Set_Scale call changes size_grade.
				size_grade_origianl=size_grade;


				controller = (CharacterController)GetComponent(typeof(CharacterController));

				// Water splash speed is only computed in this scene.
				if(Application.loadedLevelName=="Life of Deer Map River")
						water_splash_flag=true;

				// Baselines must be stored before SetStatus, which derives damage and runSpeed
				// from them.
				damage_temp	=damage;
				runSpeed_temp=runSpeed;

				moveDirection = transform.TransformDirection(Vector3.forward);

		
				Debug.Log("ThirdPersonController ==============");
		
				Set_NGUI_Joystic();

				// hpmax_temp must be set before SetStatus, and hp is filled afterwards so play
				// starts at the upgraded maximum.
				hpmax_temp=hpmax;
				SetStatus();
				hp=hpmax;
		
				cameraTransform = (Transform)GameObject.Find("Camera").GetComponent(typeof(Transform));
				cameraTransform=Camera.main.transform;
				respawn_time=0;

				// DontRequireReceiver makes this a no-op if the camera lacks a handler.
				if(camera_target!=null)
						Camera.main.SendMessage("Set_Camera_Target", camera_target, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Looks the joystick up by tag and keeps the previous reference if none is found; movement
		/// calls this again every frame while it is null.
		/// </summary>
		public virtual void  Set_NGUI_Joystic (){
		
				GameObject joystick_master=GameObject.FindWithTag("NGUI_JOYSTICK");
				if(joystick_master)
						NGUI_Joystic =(UIJoystick) joystick_master.GetComponent("UIJoystick");
		

				Debug.Log("Set_NGUI_Joystic NGUI_Joystic================================== "+NGUI_Joystic);
		
		}


		public virtual void  SetStatus (){


				// Non-controllable instances keep their inspector stats untouched.
				if(!isControllable) return;

			
				// The stored character number is 1-based, while the keys use 0-based indices:
				// START_CHARACTER 3 reads "STATUS_LEVEL_0_2" and so on.
				int player_level=ObscuredPrefs.GetInt("START_CHARACTER")-1;
				level_attack   = ObscuredPrefs.GetInt("STATUS_LEVEL_0_"+player_level);
				level_defence  = ObscuredPrefs.GetInt("STATUS_LEVEL_1_"+player_level);
				level_move     = ObscuredPrefs.GetInt("STATUS_LEVEL_2_"+player_level);
				level_strength = ObscuredPrefs.GetInt("STATUS_LEVEL_3_"+player_level);
				level_mouse    = ObscuredPrefs.GetInt("STATUS_LEVEL_5_"+player_level);
		
				int player_assist=ObscuredPrefs.GetInt("PLAYER_ASSIST_"+player_level);

		
				// Example: base 3, attack level 5, assist 10 gives 3 + 1.5 + 0.03 = 4.53.
				damage=damage_temp+((damage_temp*(level_attack*0.1f))+(player_assist*0.003f));
				gameObject.SendMessage("Set_Damage", damage, SendMessageOptions.DontRequireReceiver);
		


				// In change mode only damage is upgraded; speed, hp and size keep their current
				// values.
				if(change_mode_flag==true) return;

				runSpeed=runSpeed_temp+level_move*0.01f;
				// Example: base 100 with strength level 2 gives 150.
				hpmax=hpmax_temp+hpmax_temp*level_strength*0.25f;

		
				mission=ObscuredPrefs.GetInt("LIFEOFDEER_MISSION");


				// From mission 24 on, except mission 38, these values replace the strength and
				// attack results above. Mission 54 gives body_size +0.2, hpmax 100 + 100*30*0.15 =
				// 550 and damage 3 + 30 = 33; the attack code sends Set_Damage with the current
				// value before each hit.
				if(mission!=38){
						if(mission>=24){
								body_size=body_size_temp+(mission-24)*(2f/300f);
								hpmax=hpmax_temp+hpmax_temp*(mission-24)*0.15f;
								damage=damage_temp+(mission-24)*1;
						}
				}

		}
	
		public virtual bool  UpdateSmoothedMovementDirection (){

				// Reads collision flags from the previous Move, so this is last frame's ground
				// contact.
				bool isGrounded = IsGrounded();

				Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
				forward.y = 0;
				forward = forward.normalized;
				// Rotates forward 90° clockwise about y: forward (0,0,1) gives right (1,0,0).
				Vector3 right = new Vector3(forward.z, 0.0f, -forward.x);

				v=0;
				h=0;
				// The joystick wins; each keyboard axis is used only where the joystick reports
				// exactly zero.
				if(NGUI_Joystic!=null)
				{
						v=NGUI_Joystic.position.y;
						h=NGUI_Joystic.position.x;
				}
		
				else
					Set_NGUI_Joystic();



				if(v==0) v = Input.GetAxisRaw ("Vertical");
				if(h==0) h = Input.GetAxisRaw ("Horizontal");


				// Example: h = 1, v = 0 gives a move straight to the camera's right.
				Vector3 targetDirection = h * right + v * forward;

				// In the air without a trampoline, direction and speed keep last frame's values.
				if (isGrounded || trampoline_flag)
				{
				
						if (targetDirection != Vector3.zero)
						{
								// The step is at most 500*deltaTime radians, about 8.3 at 60 fps,
								// which exceeds π, so the turn completes in one frame.
								moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed* Time.deltaTime, 0);
								moveDirection = moveDirection.normalized;		
								// Both resets to Idle are provisional; the branches below raise
								// the state to Attack, Running or Walking.
								_characterState = CharacterState.Idle;
						
						}
			

						float curSmooth = speedSmoothing * Time.deltaTime;
						// Caps keyboard diagonals (magnitude 1.414) at 1.
						float targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);

						if(water_splash_flag){
								water_splash_speed=targetSpeed;
								if(transform.position.y>0.8f) water_splash_speed=0;
						}else {
								water_splash_speed=0;
						}

						if(_characterState!=CharacterState.Eating)
							_characterState = CharacterState.Idle;
					
						if(Application.platform == RuntimePlatform.OSXEditor){
				 
								if(Input.GetButtonDown("Fire3") && catch_animal_flag){
										Release_Animal();
										return false;
								}
						}
			
						if(attack_flag){
								targetSpeed=0;
								_characterState = CharacterState.Attack;
						}
				       	else if ( Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) ||  Input.touchCount>1 ||  Mathf.Abs(v)+Mathf.Abs(h)>1){
								targetSpeed *= runSpeed;
								_characterState = CharacterState.Running;
						} else if (controller.velocity.sqrMagnitude >= 0.01f && _characterState!=CharacterState.Eating ) {
								targetSpeed *= walkSpeed;
								_characterState = CharacterState.Walking;
						}


						if(_characterState==CharacterState.Eating)
							targetSpeed=0;

						// Factor 10*deltaTime is about 0.17 at 60 fps, closing roughly a sixth of
						// the gap each frame.
						moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);
			
				}

				// The result is always false.
				return false;
		}

		public virtual void  ApplyJumping (){
				// Prevent jumping too fast after each other
				if (lastJumpTime + jumpRepeatTime > Time.time)
					return;

				if (IsGrounded() ) {
						// Jump
						// - Only when pressing the button down
						// - With a timeout so you can press the button slightly before landing		
						if (Time.time < lastJumpButtonTime + jumpTimeout ) {
								// Larger creatures jump higher: scale 1.5 adds 0.5 to jumpHeight.
								verticalSpeed = CalculateJumpVerticalSpeed (jumpHeight + (transform.localScale.x-1));
								DidJump ();
						}



				}
		
		}

		public virtual void  ApplyGravity (){
	
				if(isControllable ==false)
						return;
		
				if (IsGrounded())
				{
						verticalSpeed = 0;
				
				}else {
						verticalSpeed -= gravity * Time.deltaTime;
				
				}

		}
	
		public virtual float  CalculateJumpVerticalSpeed ( float targetJumpHeight  ){

				// The trampoline multiplier applies to one jump only, because the flag is cleared
				// here.
				if(trampoline_flag){
						targetJumpHeight*=trampoline_force;
						trampoline_flag=false;
				}



				// From the jump height and gravity we deduce the upwards speed 
				// for the character to reach at the apex.
				return Mathf.Sqrt(2 * targetJumpHeight * ((gravity*(transform.localScale.x))));	
		}

		public virtual void  DidJump (){
				jumping = true;
				jumpingReachedApex = false;
				lastJumpTime = Time.time;
				lastJumpStartHeight = transform.position.y;
				// Consumes the buffered press so it can't trigger a second jump.
				lastJumpButtonTime = -10;
		
				_characterState = CharacterState.Jumping;
		}


		/// <summary>
		/// true queues a jump and switches to low gravity with the trampoline multiplier (it ends
		/// at 100); false restores gravity 20 and drops any pending press.
		/// </summary>
		public virtual void  Jump_Weightless ( bool flag  ){
	
				if(flag){
						lastJumpButtonTime = Time.time;
						trampoline_flag=true;
						gravity=1;
						trampoline_force=5;
						trampoline_force=100;
				}else{
						lastJumpButtonTime = -10;
						trampoline_flag=false;
						gravity=20;
						trampoline_force=0;
				}

		}
	
		// Update is called once per frame
		public virtual void  Update (){

				// Non-controllable stops everything here, including the respawn timer,
				// regeneration and the fall reset.
				if(!isControllable) return;

				respawn_time+=Time.deltaTime;

				// Set_Scale returns early when the scale already matches.
				Set_Scale(body_size);

				if (Input.GetButtonDown ("Jump"))
				{
						// Stored as a timestamp so ApplyJumping can honour a press made slightly
						// before landing.
						lastJumpButtonTime = Time.time;
				}
		
				if (Input.GetButtonDown ("Fire3"))
				{
						AttackON();
				}

				if (Input.GetButtonUp ("Fire3") )
				{
						AttackOFF();
				}

				// Gravity runs before jumping so a new jump speed isn't zeroed by the grounded
				// check in the same frame.
				UpdateSmoothedMovementDirection ();
				
				// Apply gravity
				// - extra power jump modifies gravity
				ApplyGravity ();
		
				// Apply jumping logic
				ApplyJumping ();
		
		
				// Calculate actual motion
				Vector3 movement = moveDirection*moveSpeed+new Vector3 (0, verticalSpeed, 0) + inAirVelocity;
				movement *= Time.deltaTime;
		

	
				// Move the controller
				collisionFlags = controller.Move(movement);
		
				// 애니메이션 지정
				if (_animation){
						// Priority: jump pose, then attack, then standing still (velocity under
						// 0.1 m/s), then walk or run.
						if (_characterState == CharacterState.Jumping) {
								Set_Animation(jumpPoseAnimation, runMaxAnimationSpeed);
				
						} else if(_characterState == CharacterState.Attack){
				
				
								_animation[_attackAnimation[attack_animation_cur].name].speed=_attackAnimationSpeed[attack_animation_cur];
								// A clip time of exactly zero is treated as the start of a new
								// swing.
								if(_animation[_attackAnimation[attack_animation_cur].name].time==0){
			
										// A catch ends the attack for this frame and skips the
										// rest of Update.
										if(Check_Catch_Animal()) {
												_characterState = CharacterState.Idle;
												attack_flag = false;
												return;
										}

						
										attackEffect_flag=true;
					
					
					
										Set_Animation(_attackAnimation[attack_animation_cur], _attackAnimationSpeed[attack_animation_cur]);
					
										if(sound!=null)
												sound.SetAudioPlay(attack_animation_cur,false);
					
					
										// Attacking cancels any meal in progress.
										TriggerExit();
										if(attackAnimal!=null)
										{
												// Turns toward the target; for attack clip 0 the
												// direction is reversed so the creature faces away.
												moveDirection=attackAnimal.transform.position-transform.position;
												moveDirection.y=0;
					
												if(attack_animation_cur==0)
													moveDirection=moveDirection*-1;
						
										}
				
								}
			
								// Fires once per swing at length/attack_time into the clip.
								if(attackEffect_flag==true && _animation[_attackAnimation[attack_animation_cur].name].time>=_animation[_attackAnimation[attack_animation_cur].name].length/attack_time){
										if(attack_position.Length>0 && attack_position[attack_animation_cur]!=null){
						
												Vector3 pos=attack_position[attack_animation_cur].position;
						
												// Attack Effect
												if(attackEffect!=null)
														Instantiate( attackEffect, pos, transform.rotation);

										}

										attackEffect_flag=false;
					
										Debug.Log("attackAnimal_flag: "+attackAnimal_flag);
										Debug.Log("attackAnimal: "+attackAnimal);
										// Damage lands only if a target is still held at the hit
										// moment; Set_Damage runs first so Send_Damage uses the
										// current value.
										if(attackAnimal_flag && attackAnimal!=null){
												gameObject.SendMessage("Set_Damage", damage);
												gameObject.SendMessage("Send_Damage", attackAnimal.gameObject);
										}
					
				
								}
			
								if(_animation[_attackAnimation[attack_animation_cur].name].time>=_animation[_attackAnimation[attack_animation_cur].name].length){
									// The integer range excludes its maximum, so the next clip is
									// any index from 0 to Length-1.
									attack_animation_cur=UnityEngine.Random.RandomRange(0, _attackAnimation.Length);
									Debug.Log("+++++++++++++++++++++attack_animation_cur: "+attack_animation_cur);
								}
				
				
				
						}else if(controller.velocity.sqrMagnitude < 0.01f) {

								if(_characterState == CharacterState.howl){

										// Howl holds until its clip stops, then falls back to
										// Idle.
										if(!_animation.IsPlaying(howlAnimation.name)){
												_characterState = CharacterState.Idle;
										}

								}else{

										if(hit_flag==true){
												if(hitAnimation!=null){
														Set_Animation(hitAnimation, 1);
														if(_animation[hitAnimation.name].time>=_animation[hitAnimation.name].length){
																hit_flag=false;
														}
												}else {
														hit_flag=false;
												}
										}


										// Idle is forced after the hit check, so a finished hit
										// clip gives way to idle on the next still frame.
										_characterState = CharacterState.Idle;
					
										idleAnimation_cur=0;
										if( eat_enable == false ){
												if(hit_flag==false)
														Set_Animation(idleAnimation[idleAnimation_cur],1);
										}
										else{
												// Eating starts only with almost no input, |v|+|h|
												// at most 0.1.
												if(Mathf.Abs(v)+Mathf.Abs(h)<= 0.1f) {
														Set_Animation(eatAnimation, eatAnimationSpeed);
														_characterState = CharacterState.Eating;
												}
										}



								}
				
						}else {
								if (_characterState == CharacterState.Running) {
										// Playback speed follows actual velocity, capped at
										// runMaxAnimationSpeed: 6 m/s with a cap of 1 plays at 1.
										_animation[runAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, runMaxAnimationSpeed);
										Set_Animation(runAnimation, _animation[runAnimation.name].speed );
					   
								} else if (_characterState == CharacterState.Walking) {
										_animation[walkAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, walkMaxAnimationSpeed);
										Set_Animation(walkAnimation,  _animation[walkAnimation.name].speed );

								}
								// Moving cancels any pending hit reaction.
								hit_flag=false;

						}
				
				}
				
				
				// Set rotation to the move direction
				if (IsGrounded())
				{
						// LookRotation needs a non-zero vector, so +x is used as a fallback.
						if(moveDirection==Vector3.zero){
								Debug.Log("+++++++++++++++++++++++++===============moveDirection "+moveDirection);
								moveDirection=new Vector3(1,0,0);
						}
			
						transform.rotation = Quaternion.LookRotation(moveDirection);
			
				}else {
						Vector3 xzMove = movement;
						xzMove.y = 0;
						// In the air the creature faces its horizontal motion once it exceeds
						// about 0.03 units per frame.
						if (xzMove.sqrMagnitude  >  0.001f)
						{
								transform.rotation = Quaternion.LookRotation(xzMove);
						}
				}

				// We are in jump mode but just became grounded 점프 중 컨트롤러가 GROUND상태에 돌입
				if (IsGrounded()) {
						lastGroundedTime = Time.time;
						inAirVelocity = Vector3.zero;
						if (jumping) {
								jumping = false;
								// DidLand is sent only on the frame a jump ends;
								// DontRequireReceiver makes it optional.
								SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
				
						}


				} 


				Set_AutoHP();

				// Catches falls through the world.
				if(transform.position.y<= -1000 )
						transform.position=init_position;

		}

	
		void  OnControllerColliderHit ( ControllerColliderHit hit  ){
		
				if (hit.moveDirection.y > 0.01f) 
					return;
	
		}

		public virtual float  GetSpeed (){
				return moveSpeed;
		}
	
		/// <summary>
		/// Below is set only by the most recent controller.Move.
		/// </summary>
		public virtual bool  IsGrounded (){
				return (collisionFlags & CollisionFlags.Below) != 0;
		}
	
		public virtual Vector3  GetDirection (){
				return moveDirection;
		}

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor.
		/// </summary>
		public virtual void  Reset (){
				gameObject.tag = "Player";
		}

		public virtual void Blood()
		{
				if(BloodEffect){

						GameObject temp=Instantiate(BloodEffect, blood_position.position , Quaternion.identity) as GameObject;
						// The blood effect is scaled through size_grade, which grows with body
						// size.
						temp.SendMessage("Set_Blood", size_grade, SendMessageOptions.DontRequireReceiver);
				}
		}

		/// <summary>
		/// Records the force in prefs; the flag lets Damage clear it again if the player survives.
		/// </summary>
		public virtual void Damage_AddForce(int _force){
				damage_AddForce_flag=true;
				ObscuredPrefs.SetInt("DAMAGE_FORCE", _force);
		}

		/// <summary>
		/// Only the force is used; _direction has no effect here.
		/// </summary>
		public virtual void Set_AddForce(int _direction ,int _force){
				Damage_AddForce(_force);

		}

		public virtual void  Damage ( float damage  ){

				// Hits are ignored during the 3 s after Start and once hp has reached 0.
				if(respawn_time<=3) return;
				if(hp<=0) return;

				Debug.Log("Damage: "+damage);

				Blood();

				// Hits of 1000 or more also store a knock force, except in change mode.
				if(change_mode_flag==false && damage>=1000){
						Set_AddForce(1,(int)damage);
				}

				// Each defence level takes 0.3 off every hit, down to no damage.
				damage-=level_defence*0.3f;
				// Example: a 5-point hit at defence level 10 deals 2; at level 20 it would be -1
				// and is clamped to 0.
				if(damage<0) damage=0;

				hp-=damage;

				if(hp<=0 ) {
						hp=0;
				}

				if( hp<=0 )
				{
						Camera.main.SendMessage("CharacterHUD_SetOnOff", false, SendMessageOptions.DontRequireReceiver);

						gameObject.SendMessage("Last_Damage", SendMessageOptions.DontRequireReceiver);

						// Persistent death counter, incremented once per death.
						int player_death=ObscuredPrefs.GetInt("PLAYER_DEATH")+1;
						ObscuredPrefs.SetInt("PLAYER_DEATH",player_death);

						GameObject master=GameObject.Find("Master_Join");

						// The ragdoll prefab path is stored before the create request goes out.
						ObscuredPrefs.SetString("RAGDOLL_NAME","Players/"+ragdoll.gameObject.name);
						if(master)
								master.SendMessage("Local_Create_Ragdoll",gameObject, SendMessageOptions.DontRequireReceiver);

						ObscuredPrefs.SetInt("GORILLA_FLAG", 0);

						Debug.Log("TRICERATOPS_FLAG: "+ObscuredPrefs.GetInt("TRICERATOPS_FLAG"));
						// The flag is reset before the popup is requested, so the popup appears
						// once per flag.
						if(ObscuredPrefs.GetInt("TRICERATOPS_FLAG")>0){
								ObscuredPrefs.SetInt("TRICERATOPS_FLAG", 0);
								Create_Popup_Ex("Popup_Point_New");
						}

				}else if(damage_AddForce_flag){
						// A surviving hit clears the stored knock force.
						ObscuredPrefs.SetInt("DAMAGE_FORCE", 0);
				}
				// The hit reaction is set on every accepted hit, including the killing one.
				hit_flag=true;

				damage_AddForce_flag=false;

		}


		/// <summary>
		/// Has no effect here.
		/// </summary>
		public virtual void Create_Popup_Ex(string popup){


		}

		public virtual void  FixedUpdate (){
				// Eating advances only while all three hold; otherwise the else branch hides the
				// eating blood.
				if(_characterState == CharacterState.Eating && eat_enable == true && eat_animal!=null){
						// On the first physics step of a meal, turns toward the food and shows the
						// blood effect.
						if(eat==0){
								moveDirection=eat_animal.transform.position-transform.position;
								moveDirection.y=0;
				
								if(BloodEffect2)
										BloodEffect2.SetActive(true);
				
				
						}
						eat+=Time.fixedDeltaTime*eat_spped;

						// Example: starting from 0 at 30 per second, 100 is reached after about
						// 3.3 s.
						if( eat >= eatmax ){
								_characterState = CharacterState.Idle;
								Debug.Log("=============eat_animal: "+eat_animal.gameObject.transform.root);

								Debug.Log("=============eat_animal.name.CompareTo: "+eat_animal.gameObject.transform.root.name.CompareTo("CONGRESSMAN"));

								if(eat_animal!=null) 
										Destroy(eat_animal.gameObject);



								eat_animal=null;
								eat=0;
								eat_enable=false;
								if(BloodEffect2)
										BloodEffect2.SetActive(false);
				
								if(HealEffect)
										Instantiate( HealEffect, transform.position + Vector3.up*1, transform.rotation);
								// A positive value refills hp to hpmax and notifies the camera.
								Set_HP(eat_value);
								idleAnimation_cur=1;
				
								GameObject temp=GameObject.Find("Mission_Manager");
								if(temp)
										temp.SendMessage("Hunt", 98 , SendMessageOptions.DontRequireReceiver);

						}
		

				} else {
				
						if(BloodEffect2)
								BloodEffect2.SetActive(false);
				
						// If the food was removed while eating, the meal is cancelled.
						if(_characterState == CharacterState.Eating && eat_animal == null)
								TriggerExit();
		
				}
		
		}


		public virtual void  OnTriggerEnter ( Collider other  ){

				Debug.Log("===================OnTriggerEnter: "+other);

				// Defensive and escaping animals, allied wolves, this creature's own colliders and
				// untagged objects are never targets or food; the tag filter also applies to Food.
				if(other.gameObject.tag=="DefenseAnimal" || other.gameObject.tag=="EscapeAnimal") return; 

				if(other.gameObject.transform.root.tag=="OurWolf" ||other.gameObject.tag=="OurWolf")
						return;


				if(other.gameObject.transform.root.gameObject==gameObject)
						return;

				if( other.tag == "Untagged") return;



				// Hostile non-food colliders become the target only if none is held, and return so
				// they are never treated as food.
				if(LayerMask.LayerToName(other.gameObject.layer)!="Food"){
						if((LayerMask.LayerToName(other.gameObject.layer)=="Animal" || other.tag == "Target" || other.tag=="EnemyWolf" || other.tag=="Fantasy_AttackAnimal")){

								Debug.Log("OnTriggerEnter attackAnimal_flag: "+attackAnimal_flag+" attackAnimal: "+attackAnimal);
			
				
								// 공격하는공룡이고 공격 대상이 존재 하지 않을 때만	
								if(attackAnimal_flag==false && attackAnimal==null) 
										{
										attackAnimal_flag=true;
										attackAnimal=other;
										}
		
								return;
						}
				}
		
				Debug.Log("OnTriggerEnter other.gameObject.layer: "+LayerMask.LayerToName(other.gameObject.layer));

				// A Food collider held as the target is dropped.
				if( LayerMask.LayerToName(other.gameObject.layer)=="Food" &&  attackAnimal==other)		attackAnimal=null;
				
		
				if( LayerMask.LayerToName(other.gameObject.layer)=="Food" && eat_enable == false){
			// A meal can't start while a target is held, an attack is on or an animal is carried.
			if(attackAnimal_flag || attack_flag == true || catch_animal_flag==true) return;

						if(eatAnimation==null)
								return;

						eat_enable = true;
						eat_animal=other;
						eat=0;
				}

		}

		/// <summary>
		/// Repeats OnTriggerEnter's filters each physics step and also records hostiles in
		/// attackAnimals.
		/// </summary>
		public virtual void  OnTriggerStay ( Collider other  ){



				if(other.gameObject.tag=="DefenseAnimal" || other.gameObject.tag=="EscapeAnimal") return; 

				if(other.gameObject.transform.root.tag=="OurWolf" ||other.gameObject.tag=="OurWolf")
						return;



				if(other.gameObject.transform.root.gameObject==gameObject)
						return;

				if( other.tag == "Untagged") return;

		

				if(LayerMask.LayerToName(other.gameObject.layer)!="Food"){
						if((LayerMask.LayerToName(other.gameObject.layer)=="Animal" || other.tag == "Target" || other.tag=="EnemyWolf" || other.tag=="Fantasy_AttackAnimal")){				

								Add_AttackAnimals(other.transform.root.gameObject);


								// 공격하는공룡이고 공격 대상이 존재 하지 않을 때만
								if(attackAnimal_flag==false && attackAnimal==null) 
								{
										attackAnimal_flag=true;
										attackAnimal=other;
								}else {

										// With a target held, any meal is cancelled; a flag left
										// set with a null target is reset so the next step can
										// take a new target.
										if(attackAnimal_flag && eat_enable)
												TriggerExit();

										if(attackAnimal_flag && attackAnimal==null)
												_TriggerExit();
					
								
								}
				
								return;
						}
				}

				if( LayerMask.LayerToName(other.gameObject.layer)=="Food" && attackAnimal==other)		attackAnimal=null;
				
		
				if( LayerMask.LayerToName(other.gameObject.layer)=="Food" && eat_enable == false){
			if(attackAnimal_flag || attack_flag == true || catch_animal_flag==true ) return;
				
						if(eatAnimation==null)
								return;
					
						// Only the stay path limits food to within 5 units.
						if((transform.position-other.transform.position).magnitude > 5)
								return;

						eat_enable = true;
						eat_animal=other;
						eat=0;
				}
		
		}


		/// <summary>
		/// Removes only if present; the list never holds duplicates because Add_AttackAnimals
		/// checks first.
		/// </summary>
		public virtual void  Remove_AttackAnimals ( GameObject obj  ){
				if(attackAnimals.Contains(obj)){
						attackAnimals.Remove(obj);		
				}
		}

		public virtual void  Add_AttackAnimals ( GameObject obj  ){
				if(attackAnimals.Contains(obj)){
						return;
				}else{
						attackAnimals.Add(obj);
				}
		}


		/// <summary>
		/// Damages every recorded hostile still present, then empties the list; targets return only
		/// as OnTriggerStay re-adds them.
		/// </summary>
		public virtual void  Send_Attack_AttackAnimals ()
		{
				GameObject obj=null;
				for(int i=0; i<attackAnimals.Count; i++){
						obj=(GameObject)attackAnimals[i];
						if(obj!=null){
								gameObject.SendMessage("Set_Damage", damage);
								gameObject.SendMessage("Send_Damage", obj.gameObject);
						}
			
				}
		
				attackAnimals.Clear();
		}





		/// <summary>
		/// Any hostile leaving clears the current target, whichever collider it was.
		/// </summary>
		public virtual void  OnTriggerExit ( Collider other  ){

				if(other.gameObject.transform.root.gameObject==gameObject)
						return;

				if(LayerMask.LayerToName(other.gameObject.layer)!="Food"){
						if((LayerMask.LayerToName(other.gameObject.layer)=="Animal" || other.tag == "Target" || other.tag=="EnemyWolf" || other.tag=="Fantasy_AttackAnimal")){
				
								Remove_AttackAnimals(other.transform.root.gameObject);
				
				
								attackAnimal_flag=false;
								attackAnimal=null;
				
				
								return;
						}
				}
		
				// A food collider leaving ends the meal and hides the eating blood.
				if( LayerMask.LayerToName(other.gameObject.layer)=="Food"){
				
						if(attackAnimal==other)		
								attackAnimal=null;
				
				
						eat_enable=false;
						eat_animal=null;
						eat=0;
						if(BloodEffect2)
								BloodEffect2.SetActive(false);
				
				
						if(_characterState == CharacterState.Eating)
								_characterState = CharacterState.Idle;
				
				}
		
				if( LayerMask.LayerToName(other.gameObject.layer)=="Food" && attackAnimal==null){
						if(attackAnimal_flag)
								attackAnimal_flag=false;
				}

		}

		/// <summary>
		/// Ends a meal without touching the target.
		/// </summary>
		public virtual void  TriggerExit (){

		
				if(eat_enable == true){
				
						eat_enable=false;
						eat_animal=null;
						eat=0;
						if(BloodEffect2)
								BloodEffect2.SetActive(false);
				
						if(_characterState == CharacterState.Eating)
								_characterState = CharacterState.Idle;
				
				}
		}

		/// <summary>
		/// Drops the target without touching eating.
		/// </summary>
		public virtual void  _TriggerExit (){
				attackAnimal_flag=false;
				attackAnimal=null;
		 
		}




		/// <summary>
		/// The attack start in Update skips the swing when this returns true.
		/// </summary>
		public virtual bool  Check_Catch_Animal (){
				return false;
		}

		/// <summary>
		/// Called on every attack start; it drops anything held by the first child HingeJoint.
		/// </summary>
		public virtual void  Release_Animal (){
				catch_animal_flag=false;

				HingeJoint joint=(HingeJoint)GetComponentInChildren(typeof(HingeJoint));
				Debug.Log("============================joint : "+joint);


				if(joint != null && joint.connectedBody!=null){

						Debug.Log("============================joint.connectedBody : "+joint.connectedBody);

						GameObject jointbody=joint.connectedBody.transform.root.gameObject;

						// The carried body is told to schedule its destruction and reset its
						// hunter, and its rigidbodies move to the Ragdoll layer.
						jointbody.transform.root.gameObject.SendMessage("Set_Time_Destroy", SendMessageOptions.DontRequireReceiver);
						jointbody.transform.root.gameObject.SendMessage("Reset_Hunter", SendMessageOptions.DontRequireReceiver);

						Component [] rigidbodys=jointbody.transform.root.gameObject.GetComponentsInChildren(typeof(Rigidbody));
						foreach(Rigidbody rigid in rigidbodys){
								rigid.gameObject.layer=LayerMask.NameToLayer("Ragdoll");
						}

				}


				// The joint is disconnected even when it had no body attached.
				if(joint != null)
						joint.connectedBody=null;

				catch_animal=null;	

				Debug.Log("Release_Animal==================================");

		}


		public virtual void  AttackON (){
				// 공격 ON
				attack_flag=true;

				// 공격할 때는 Hit 끔
				hit_flag=false;

				Release_Animal();

		}

		public virtual void  AttackOFF (){
				// 공격 OFF
				attack_flag=false;

				// Stopping the attack also stops its sound.
				if(sound!=null)
						sound.AudioStop();

		}


		/// <summary>
		/// Positive refills fully; negative routes through Damage, so Set_HP(-20) becomes
		/// Damage(20) with the grace period and defence applied. Zero does nothing.
		/// </summary>
		public virtual void  Set_HP ( float heal  ){

				if(heal>0) hp=hpmax;
				else if(heal<0) Damage(-heal);
		
				if(heal>0)
						Camera.main.SendMessage("Enabled_Eat", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Unlike Set_HP, sends no camera message and shows the heal effect.
		/// </summary>
		public virtual void Set_HP_Full(){
				hp=hpmax;
		
				if(HealEffect)
						Instantiate( HealEffect, transform.position + Vector3.up*1, transform.rotation);
		
		}

		/// <summary>
		/// The timer accumulates only while hp is below max; at 80/100, hp becomes 87 after 3 s.
		/// </summary>
		public virtual void  Set_AutoHP (){

				if(isControllable==false)
						return;
		 
				if(_characterState == CharacterState.Death)
						return;


				if(hp<hpmax){
						autoHP_deltaTime+=Time.deltaTime;
						if(autoHP_deltaTime>=autoHp_Time){
								autoHP_deltaTime=0;
			
								hp+=autoHP;
								if(hp>=hpmax)
										hp=hpmax;				
						}
				}
		
		}



		/// <summary>
		/// Disables control, so Update stops and this idle clip persists.
		/// </summary>
		public virtual void  Set_StateIDLE (){
				isControllable=false;

				_characterState = CharacterState.Idle;
				Set_Animation(idleAnimation[idleAnimation_cur],1);
		}



		/// <summary>
		/// Coroutine that turns toward the target and blocks control for the howl's length; with no
		/// howl clip, control returns at once.
		/// </summary>
		public virtual IEnumerator  PlayHowl (){
				Debug.Log("===============PlayHowl");

			// 공격하려는 대상자쪽으로 고개 돌림

				isControllable=false;
				if(attackAnimal) {
						moveDirection=attackAnimal.transform.position-transform.position;
						moveDirection.y=0;
						transform.rotation=Quaternion.LookRotation(moveDirection);
				}
				_characterState = CharacterState.howl;
				if(howlAnimation){
						Set_Animation(howlAnimation, howlAnimationSpeed);
						yield return new WaitForSeconds(howlAnimation.length);
				}

				isControllable=true;
				Set_Animation(idleAnimation[idleAnimation_cur],1);
		}


		/// <summary>
		/// Signed yaw to a point in degrees, positive to the right: a local offset of (1,0,0) gives
		/// 90.
		/// </summary>
		public virtual float  RotateTowardsPosition ( Vector3 targetPos , float rotateSpeed  ){

				Vector3 localPos= transform.InverseTransformPoint(targetPos);
				float angle = Mathf.Atan2(localPos.x,localPos.z) * Mathf.Rad2Deg;

				return angle;
        
		}


		public virtual void  SetRun_Walk (){

				if(run_walk_flag)
						run_walk_flag=false;
				else
						run_walk_flag=true;

		}

		public virtual void  Set_isControllable ( bool flag  ){
				isControllable=flag;		
		}


		public virtual void  Set_Texture ( string name  ){
		}


		public virtual void  Set_Body_Size (){
		}


		/// <summary>
		/// The cap (2 for dino_kind 0 or 1, else 1.5) applies after the equality check, so a
		/// body_size above the cap reapplies the capped scale every frame. Example: original grade
		/// 1, size 1.2 gives grade 1.2.
		/// </summary>
		public virtual void  Set_Scale ( float size  ){

				if(transform.localScale.x==size)
						return;



				if(dino_kind==0||dino_kind==1){
						if(size>2) size=2;
				}else{
						if(size>1.5) size=1.5f;
				}


				transform.localScale=new Vector3(size,size,size);
				
				size_grade=size_grade_origianl+(size-1);

		}
		
		/// <summary>
		/// Queues a jump like the Jump button, except during an attack.
		/// </summary>
		public virtual void  JumpOn (){

				if(_characterState==CharacterState.Attack)
						return;

				lastJumpButtonTime = Time.time;

		}


		public void Set_Animation(AnimationClip animation_clip, float animation_speed){


				// A speed of 0 or less keeps the clip's current speed.
				if(animation_speed>0) _animation[animation_clip.name].speed= animation_speed;

				if(_characterState==CharacterState.Idle ) {
						idleDownAnimation_timer+=Time.deltaTime;
						// After 30 s of accumulated idle frames the clip becomes
						// idleDownAnimation; the timer only resets in a non-idle state.
						if(idleDownAnimation_timer>=30){
								animation_clip=idleDownAnimation;
						
						
						}
				}else {
						idleDownAnimation_timer=0;
						idleAnimation_cur=UnityEngine.Random.Range(0, idleAnimation.Length);
				}



		
				// Landing from a jump pose selects idle clip 1 for the next idle call.
				if(animation_clip_pre==jumpPoseAnimation) idleAnimation_cur=1;
				_animation.clip=animation_clip;
				_animation.CrossFade(animation_clip.name);
				animation_clip_pre=_animation.clip;

		}


		public virtual void  OnDrawGizmosSelected (){
				Gizmos.color = Color.red;
				// Draws a 17-unit wire sphere in the editor when the object is selected.
				Gizmos.DrawWireSphere(transform.position, 17);
		
		}



		/// <summary>
		/// Delegates to RotateTowardsPosition; the 360 argument doesn't affect the result.
		/// </summary>
		public virtual float Get_Target_Angle(Vector3 targetPos){

				float angle=RotateTowardsPosition(targetPos,360);
		
				return angle;
		}

		


		public virtual void Main ()
		{
		}
}
