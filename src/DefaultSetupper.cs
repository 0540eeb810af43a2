/*
 * Finds the MaterialRepository on the object tagged NPCsManager and fills the skin and cloth
 * lists, each with its own shuffled index order.
 */
using UnityEngine;
using System.Collections.Generic;

// Every other class: any zombie skin, generic clothes, nothing on the head.
public class DefaultSetupper : CharacterSetupper {

	public DefaultSetupper() : base() {
		MaterialRepository matRepo = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<MaterialRepository>();
		nodes = new SmallCharacterNodesProvider();

		// Example: if the shuffled order is [2,0,3,1], instance 0 gets cemeterySkin and instance 1
		// gets genericSkin.
		skinMaterials = new List<Material>() {matRepo.genericSkin, matRepo.doctorSkin, matRepo.cemeterySkin, matRepo.farmerSkin};
		skinIndices = new List<int>();
		SetupIndices(skinIndices, skinMaterials.Count);

		clothMaterials = new List<Material>() {matRepo.genericCloth_1, matRepo.genericCloth_2, matRepo.genericCloth_3};
		clothIndices = new List<int>();
		SetupIndices(clothIndices, clothMaterials.Count);
	}
}
