/*
 * Picks a CharacterSetupper by the character's class and applies it. Runner, Teleporter, Exploder
 * and Thrower each get their own; Zombie, BigZombie and Shielder share the zombie setupper; any
 * other class falls back to the default. A new setupper object is created on every call.
 */
using UnityEngine;

public class NPCsSetupper : MonoBehaviour {
	
	protected void SetupCharacter(GameObject character)
	{		
		CharacterSetupper setup = GetSetupperForChar(character);
		setup.Setup(character);
	}	
	
	
	protected CharacterSetupper GetSetupperForChar(GameObject character)
	{
		Character.CharacterClasses clazz = character.GetComponent<Character>().characterClass;
		
		switch(clazz)
		{
		case Character.CharacterClasses.Runner:
			return new RunnerSetupper();
			
		case Character.CharacterClasses.Zombie:
			return new ZombieSetupper();
			
		case Character.CharacterClasses.Teleporter:
			return new TeleporterSetupper();
		
		case Character.CharacterClasses.Exploder:
			return new ExploderSetupper();
		
		case Character.CharacterClasses.BigZombie:
			return new ZombieSetupper();
		
		case Character.CharacterClasses.Shielder:
			return new ZombieSetupper();
		
		case Character.CharacterClasses.Thrower:
			return new ThrowerSetupper();
		}
		
		return new DefaultSetupper();
	}
}
