using UnityEngine;
using System.Collections.Generic;

// Finds the parts of a small character's model that its setupper dresses: the skinned meshes of the body
// (those named "...cloth..." are clothes, the others skin) and the head bone ("Bip01 Head").
public class SmallCharacterNodesProvider {

	public List<Renderer> GetSkinRenderers(GameObject character) {
		return GetBodyRenderers(character, false);
	}

	public List<Renderer> GetClothRenderers(GameObject character) {
		return GetBodyRenderers(character, true);
	}

	public Transform GetHead(GameObject character) {
		// Searches inactive nodes too. The first node with that name wins.
		foreach (Transform node in character.GetComponentsInChildren<Transform>(true)) {
			if (node.name == "Bip01 Head") {
				return node;
			}
		}
		// a model without bones carries its pieces on its root
		return character.transform;
	}

	protected List<Renderer> GetBodyRenderers(GameObject character, bool cloth) {
		List<Renderer> renderers = new List<Renderer>();
		foreach (SkinnedMeshRenderer r in character.GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
			// The name match ignores case. Each skinned mesh goes to exactly one of the two lists,
			// and other renderers go to neither.
			if (r.name.ToLower().Contains("cloth") == cloth) {
				renderers.Add(r);
			}
		}
		return renderers;
	}
}
