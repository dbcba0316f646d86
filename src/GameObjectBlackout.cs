/*
 * Blackens all materials on an object's MeshRenderer, or on its child renderers when the root has
 * none; using materials copies them, so shared assets stay untouched.
 */
using UnityEngine;

public class GameObjectBlackout {

	public void BlackOutGameObject(GameObject obj) {
		MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
		if (mesh != null) {
			foreach (Material mat in mesh.materials) {
				mat.color = Color.black;
			}
		} else {
			MeshRenderer[] childMeshes = obj.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer childMesh in childMeshes) {
				foreach (Material mat in childMesh.materials) {
					mat.color = Color.black;
				}
			}
		}
	}
}
