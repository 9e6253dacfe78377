/// <summary>
/// Lists monster states, including straight, protection and three-phase jump attacks.
/// </summary>
public enum Monster_States_Werewolf {
	Idle,
	Walking,
	Chasing,
	Attack,
	Straight_Attack,
	Protection,
	Jump_Attack_Start,
	Jump_Attack,
	Jump_Attack_End,
	Death
}
