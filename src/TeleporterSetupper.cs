using UnityEngine;
using System.Collections.Generic;

// Teleporters (level_6): any zombie skin in a scientist's clothes, with a teleporter hat (or a head when the hats run out).
public class TeleporterSetupper : DefaultSetupper {

	public TeleporterSetupper() : base() {
		// Needs an object tagged NPCsManager carrying a MaterialRepository.
		MaterialRepository matRepo = GameObject.FindGameObjectWithTag("NPCsManager").GetComponent<MaterialRepository>();

		clothMaterials = new List<Material>() {matRepo.scientistCloth};
		clothIndices = new List<int>();
		SetupIndices(clothIndices, clothMaterials.Count);

		hasHairMesh = true;
		// The hat or head uses the scientist cloth too.
		hairMaterials = new List<Material>() {matRepo.scientistCloth};
	}
}
