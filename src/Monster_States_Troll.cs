/// <summary>
/// Lists monster states, including a stomp attack with its ready phase.
/// </summary>
public enum Monster_States_Troll {
	Idle,
	Walking,
	Chasing,
	Attack,
	Stomp_Attack_Ready,
	Stomp_Attack,
	Death
}
