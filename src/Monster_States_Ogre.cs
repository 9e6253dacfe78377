/// <summary>
/// Lists monster states, including running and stomp attacks with ready phases.
/// </summary>
public enum Monster_States_Ogre {
	Idle,
	Walking,
	Chasing,
	Attack,
	Running_Attack_Ready,
	Running_Attack,
	Stomp_Attack_Ready,
	Stomp_Attack,
	Death
}
