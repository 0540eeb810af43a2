using UnityEngine;
using System.Collections.Generic;

// Dresses a spawned small character (NPCsSetupper): its skin and cloth materials and, where the flags say so,
// a pooled hat or hair and a mustache on its head. Subclasses fill the lists and flags for their class.
public class CharacterSetupper {
	protected int instancesSkinIndex;
	protected SmallCharacterNodesProvider nodes;

	protected List<Material> skinMaterials;
	protected List<Material> clothMaterials;
	protected List<Material> hairMaterials;
	protected List<Material> mustacheMaterials;
	protected List<Material> bandanaMaterials;

	protected List<int> skinIndices;
	protected List<int> clothIndices;

	protected bool hasHairMesh;
	protected bool hasMustache;
	protected bool hasPlayerBandana;
	protected bool hasBanditBandana;
	protected bool hasSleeves;
	protected bool hasGloves;

	// fills indices with 0..count-1 in random order, so that successive instances take every material in turn
	protected void SetupIndices(List<int> indices, int count) {
		indices.Clear();
		for (int i = 0; i < count; i++) {
			// inserting each value at a random place in the growing list gives a random order,
			// e.g. count 3 may give [2,0,1]
			indices.Insert(Random.Range(0, indices.Count + 1), i);
		}
	}

	public void Setup(GameObject character) {
		// the index lists may be shared by the instances of a class (ZombieSetupper's): each instance takes its own place in them
		Material skin = skinMaterials[skinIndices[instancesSkinIndex % skinIndices.Count] % skinMaterials.Count];
		// the renderer keeps its own material (SkinDamageFx flashes it): it takes the chosen one's texture
		foreach (Renderer r in nodes.GetSkinRenderers(character)) {
			r.material.mainTexture = skin.mainTexture;
		}

		// cloth has its own shuffled order, so skin and cloth vary independently; the outer modulo
		// keeps the index inside the material list
		Material cloth = clothMaterials[clothIndices[instancesSkinIndex % clothIndices.Count] % clothMaterials.Count];
		foreach (Renderer r in nodes.GetClothRenderers(character)) {
			r.material.mainTexture = cloth.mainTexture;
		}

		Transform head = nodes.GetHead(character);

		// a free hat of the class comes first; a pooled hair only when no hat is free; with
		// neither the head stays bare
		if (hasHairMesh) {
			Character.CharacterClasses characterClass = character.GetComponent<Character>().characterClass;
			GameObject hat = HatManager.Instance.GetUnusedHat(characterClass);
			if (hat != null) {
				// a hat goes back to its pool by itself (Hat.DeadCharacterFinishedBlinking)
				PutOnHead(hat, head, hairMaterials);
			} else {
				GameObject hair = HairManager.Instance.GetUnusedHair(characterClass);
				if (hair != null) {
					PutOnHead(hair, head, hairMaterials);
					// the hair's releaser is pointed at its wearer
					hair.GetComponent<HairReleaser>().owner = character;
				}
			}
		}

		if (hasMustache) {
			GameObject mustache = MustacheManager.Instance.GetUnusedMustache();
			if (mustache != null) {
				PutOnHead(mustache, head, mustacheMaterials);
				mustache.GetComponent<MustacheReleaser>().owner = character;
			}
		}
	}

	/// <summary>
	/// parenting comes first, so the zero position, identity rotation and unit scale are relative
	/// to the head node
	/// </summary>
	protected void PutOnHead(GameObject piece, Transform head, List<Material> materials) {
		piece.transform.parent = head;
		piece.transform.localPosition = Vector3.zero;
		piece.transform.localRotation = Quaternion.identity;
		piece.transform.localScale = Vector3.one;
		piece.SetActiveRecursively(true);

		// the material cycles with the instance index, e.g. index 5 with 2 materials takes the
		// second; the list must not be empty
		Material material = materials[instancesSkinIndex % materials.Count];
		foreach (Renderer r in piece.GetComponentsInChildren<Renderer>(true)) {
			r.material = material;
		}
	}
}
