using UnityEngine;
using System.Collections.Generic;

// Runners: as every other class, with always a runner hat (a runner head when the hats run out).
public class RunnerSetupper : DefaultSetupper {

	/// <summary>
	/// The hair mesh takes the first skin material, so the skin list must not be empty.
	/// </summary>
	public RunnerSetupper() : base() {
		hasHairMesh = true;
		hairMaterials = new List<Material>() {skinMaterials[0]};
	}
}
