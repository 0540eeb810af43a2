using UnityEngine;
using System.Collections.Generic;

// Exploders: as every other class, with the exploder head (HairManager's exploder pool; no hat).
public class ExploderSetupper : DefaultSetupper {

	public ExploderSetupper() : base() {
		hasHairMesh = true;
		// the exploder head is dressed in the generic skin, the first entry of skinMaterials
		hairMaterials = new List<Material>() {skinMaterials[0]};
	}
}
