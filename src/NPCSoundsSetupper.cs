/*
 * Hands out sound clips to NPCSounds instances so consecutive characters get different sounds.
 * Awake shuffles each clip pool once and zeroes the counters. GetNPCSounds picks clips by
 * character class: Zombie, Exploder and Runner use the npc pools, BigZombie and Thrower use the
 * boss pools, Exploder also gets the explosion clip, and other classes keep what they have.
 */
using UnityEngine;

public class NPCSoundsSetupper : MonoBehaviour {
	
	public AudioClip[] npcWalkings;
	public AudioClip[] npcDeath;
	public AudioClip[] npcAttack;
	
	public AudioClip[] bossWalkings;
	public AudioClip[] bossDeath;
	public AudioClip[] bossAttack;
	
	public AudioClip zombieExplosion;
	
	/// <summary>
	/// Per-pool counters shared by all callers, so the clip a character gets depends on spawn
	/// order.
	/// </summary>
	protected int walkingCounter;
	protected int deathCounter;
	protected int attackCounter;
	
	protected int bossWalkingCounter;
	protected int bossDeathCounter;
	protected int bossAttackCounter;
	

	/// <summary>
	/// Fisher–Yates shuffle in place; the integer Random.Range excludes i, so j stays in 0 to i-1,
	/// and arrays of length 0 or 1 are unchanged.
	/// </summary>
	public static void Shuffle<T>(T[] array) {
	  for (int i = array.Length; i > 1; i--) {
	     int j = Random.Range(0, i); 
	     T tmp = array[j];
	     array[j] = array[i - 1];
	     array[i - 1] = tmp;
  		}
	}
	
	public void GetNPCSounds(NPCSounds npcSounds)
	{
		Character c = npcSounds.gameObject.GetComponent<Character>();
		switch ( c.characterClass ) {
			case Character.CharacterClasses.Zombie:
			case Character.CharacterClasses.Exploder:
			case Character.CharacterClasses.Runner: {
				// The counter wraps with modulo: with three clips it goes 0, 1, 2, 3 and picks
				// indices 0, 1, 2, 0. A pool used by a spawning class must not be empty, since
				// modulo by zero throws.
				npcSounds.death = npcDeath[deathCounter++ % npcDeath.Length];
				npcSounds.attack = npcAttack[attackCounter++ % npcAttack.Length];
				npcSounds.walking = npcWalkings[walkingCounter++ % npcWalkings.Length];
				break;
			}
		}
		
		switch ( c.characterClass ) {
			case Character.CharacterClasses.Exploder: {
				npcSounds.explosion = zombieExplosion;
				break;
			}
		}
		
		switch ( c.characterClass ) {
			case Character.CharacterClasses.BigZombie:
			case Character.CharacterClasses.Thrower: {
				npcSounds.death = bossDeath[bossDeathCounter++ % bossDeath.Length];
				npcSounds.attack = bossAttack[bossAttackCounter++ % bossAttack.Length];
				
				npcSounds.walking = bossWalkings[bossWalkingCounter++ % bossWalkings.Length];
				break;
			}
		}
	}
	
	void Awake()
	{
		walkingCounter = 0;
		deathCounter = 0;
		attackCounter = 0;
		
		bossWalkingCounter = 0;
		bossDeathCounter = 0;
		bossAttackCounter = 0;
		
		Shuffle<AudioClip>( npcWalkings );
		Shuffle<AudioClip>( npcDeath );
		Shuffle<AudioClip>( npcAttack );
		
		Shuffle<AudioClip>( bossWalkings );
		Shuffle<AudioClip>( bossDeath );
		Shuffle<AudioClip>( bossAttack );
	}
}
