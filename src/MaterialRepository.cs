using UnityEngine;

// The zombies' skin and cloth materials (on NPCsManager), set in the scene; the setuppers choose among them.
public class MaterialRepository : MonoBehaviour {
	/// <summary>
	/// Assigned in the scene; a field left empty stays null for whichever setupper reads it.
	/// </summary>
	public Material genericSkin;
	public Material doctorSkin;
	public Material cemeterySkin;
	public Material farmerSkin;

	public Material genericCloth_1;
	public Material genericCloth_2;
	public Material genericCloth_3;
	public Material doctorCloth;
	public Material farmerCloth;
	public Material cemeteryCloth;
	public Material scientistCloth;
}
