/*
 * Marks an object as something that can be targeted and caches its Character and human-player flag
 * in Awake. Objects without a Character report not human; IsACharacter reads only the inspector's
 * targetType.
 */
using System;
using UnityEngine;

public class Target : MonoBehaviour
{
	public enum TargetTypes
	{
		Character,
		Object
	}

	protected Character characterRef;

	protected bool isHumanPlayer;

	public Target.TargetTypes targetType = Target.TargetTypes.Object;

	public bool IsHumanPlayer
	{
		get
		{
			return this.isHumanPlayer;
		}
	}

	public Character CharacterRef
	{
		get
		{
			return this.characterRef;
		}
	}

	public bool IsACharacter
	{
		get
		{
			return this.targetType == Target.TargetTypes.Character;
		}
	}

	private void Awake()
	{
		this.characterRef = base.gameObject.GetComponent<Character>();
		if (this.characterRef == null)
		{
			this.isHumanPlayer = false;
		}
		else
		{
			this.isHumanPlayer = this.characterRef.IsHumanPlayer;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
