using UnityEngine;
using System.Collections.Generic;

// The Thrower (the giant boss): generic skin and clothes, nothing on the head.
public class ThrowerSetupper : CharacterSetupper {

	/// <summary>
	/// One generic skin and one generic cloth. No hair is set. Needs an object tagged NPCsManager.
	/// </summary>
	public ThrowerSetupper() : base() {
		MaterialRepository matRepo = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<MaterialRepository>();
		nodes = new SmallCharacterNodesProvider();

		skinMaterials = new List<Material>() {matRepo.genericSkin};
		skinIndices = new List<int>();
		SetupIndices(skinIndices, skinMaterials.Count);

		clothMaterials = new List<Material>() {matRepo.genericCloth_1};
		clothIndices = new List<int>();
		SetupIndices(clothIndices, clothMaterials.Count);
	}
}
