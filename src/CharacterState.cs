/// <summary>
/// States a character can be in, from idle to death.
/// </summary>
public enum CharacterState {
	Idle,
	Walking,
	Running,
	Jumping,
	Attack,
	Eating,
	howl,
	Death
}
