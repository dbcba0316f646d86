/*
 * Shows a three-slot character carousel: the selected character enlarged in the centre with its
 * rarity circle, and its picker neighbours to the left and right. Neighbours are looked up by
 * pickerPosition plus or minus one, so at either end of the list a slot stays empty and
 * CharactersUIManager hides the matching scroll button. Opening the screen builds all three models
 * from prefabs, scrolling shifts the existing ones and builds only the newly exposed one, and
 * closing destroys them. GetCloneOfCharacter provides a separate copy of a character model that is
 * not blacked out.
 */
using UnityEngine;

public class CharactersManager : MonoBehaviour {

	private static readonly float CHARACTER_POSITION_X = 55;
	private static readonly float CHARACTER_POSITION_Y = 0;
	/// <summary>
	/// With the distance of 13, side characters sit at x 42 and 68 around the centre at x 55.
	/// </summary>
	private static readonly float CHARACTER_POSITION_Z = 45.8f;

	private static readonly int CHARACTERS_DISTANCE = 13;

	private static readonly int CHARACTER_ROTATION_X = 0;
	private static readonly int CHARACTER_ROTATION_Y = 300;
	private static readonly int CHARACTER_ROTATION_Z = 0;

	private static readonly float CHARACTER_SELECTED_SCALE = 3.6f;
	private static readonly float CHARACTER_UNSELECTED_SCALE = 3;

	[SerializeField] private GameObject[] characterPrefabs;
	[SerializeField] private GameObject[] rarityCirclePrefabs;

	private GameObject leftCharacterObj,
					   selectedCharacterObj,
					   rightCharacterObj;

	[SerializeField] private GameObject uiManager;

	private GameObject rarityCircle;
	private CharactersUIManager charUIManager;

	private Character selectedChar;


	void Start() {
		charUIManager = uiManager.GetComponent<CharactersUIManager>();
	}

	public void OnScreenOpened() {
		// Starts from the character chosen for play, not from where the picker last was.
		selectedChar = GameControl.gameControl.selectedCharacter;
		selectedCharacterObj = CreateCharacter(selectedChar, true);
		leftCharacterObj = CreateCharacter(GetCharacterToLeftOf(selectedChar), false);
		rightCharacterObj = CreateCharacter(GetCharacterToRightOf(selectedChar), false);
		SetPositionsForCharacters();
		UpdateRarityCircleForShownCharacter();
		charUIManager.UpdateUIForCharacterSelected(selectedChar, leftCharacterObj != null, rightCharacterObj != null);
	}

	private void SetPositionsForCharacters() {
		selectedCharacterObj.transform.position = 
				new Vector3(CHARACTER_POSITION_X, CHARACTER_POSITION_Y, CHARACTER_POSITION_Z);
		if (leftCharacterObj != null) {
			leftCharacterObj.transform.position = new Vector3(CHARACTER_POSITION_X - CHARACTERS_DISTANCE, 
						CHARACTER_POSITION_Y, CHARACTER_POSITION_Z);
		}
		if (rightCharacterObj != null) {
			rightCharacterObj.transform.position = new Vector3(CHARACTER_POSITION_X + CHARACTERS_DISTANCE, 
						CHARACTER_POSITION_Y, CHARACTER_POSITION_Z);
		}
	}

	/// <summary>
	/// Linear scan of CharactersControl.characters that returns the first match, or null when no
	/// character has the position one lower.
	/// </summary>
	private Character GetCharacterToLeftOf(Character character) {
		int prevChar = character.pickerPosition;
		foreach (Character item in CharactersControl.characters) {
			if (item.pickerPosition == prevChar - 1) {
				return item;
			}
		}
		return null;
	}

	private Character GetCharacterToRightOf(Character character) {
		int nextChar = character.pickerPosition;
		foreach (Character item in CharactersControl.characters) {
			if (item.pickerPosition == nextChar + 1) {
				return item;
			}
		}
		return null;
	}

	private GameObject CreateCharacter(Character character, bool increasedSize) {
		if (character == null) {
			return null;
		}
		// prefabPosition indexes characterPrefabs, so it must be within the array set in the
		// inspector.
		GameObject characterObj = Instantiate(characterPrefabs[character.prefabPosition]);
		characterObj.transform.rotation = Quaternion.Euler(CHARACTER_ROTATION_X, CHARACTER_ROTATION_Y, CHARACTER_ROTATION_Z);
		if (increasedSize) {
			characterObj.transform.localScale = new Vector3(CHARACTER_SELECTED_SCALE, CHARACTER_SELECTED_SCALE, 
					CHARACTER_SELECTED_SCALE);
		} else {
			characterObj.transform.localScale = new Vector3(CHARACTER_UNSELECTED_SCALE, CHARACTER_UNSELECTED_SCALE, 
					CHARACTER_UNSELECTED_SCALE);
		}
		SetShadowCastAndRecieve(characterObj, false);
		SetSmoothnessOfGameObject(characterObj, 1);
		// Locked characters are shown as black silhouettes.
		if (!CharactersControl.charactersControl.IsCharacterUnlockedWithId(character.id)) {
			new GameObjectBlackout().BlackOutGameObject(characterObj);
		}
		return characterObj;
	}

	public void OnScreenClosed() {
		Destroy(leftCharacterObj);
		Destroy(selectedCharacterObj);
		Destroy(rightCharacterObj);
		Destroy(rarityCircle);
	}

	public void OnScrollToLeft() {
		// Expects a left neighbour to exist; the previous button is only active when one does.
		selectedChar = GetCharacterToLeftOf(selectedChar);
		Destroy(rightCharacterObj);
		// Reuses the existing models instead of rebuilding them: the old right model is destroyed,
		// the centre and left models slide one slot right, and only a new left neighbour is built.
		rightCharacterObj = selectedCharacterObj;
		selectedCharacterObj = leftCharacterObj;
		leftCharacterObj = CreateCharacter(GetCharacterToLeftOf(selectedChar), false);
		// Reused models keep their rotation and blackout but need their scale swapped between the
		// selected and unselected sizes.
		SetScaleOfCharObj(rightCharacterObj, false);
		SetScaleOfCharObj(selectedCharacterObj, true);
		SetPositionsForCharacters();
		UpdateRarityCircleForShownCharacter();
		charUIManager.UpdateUIForCharacterSelected(selectedChar, leftCharacterObj != null, rightCharacterObj != null);
	}

	public void OnScrollToRight() {
		selectedChar = GetCharacterToRightOf(selectedChar);
		Destroy(leftCharacterObj);
		leftCharacterObj = selectedCharacterObj;
		selectedCharacterObj = rightCharacterObj;
		rightCharacterObj = CreateCharacter(GetCharacterToRightOf(selectedChar), false);
		SetScaleOfCharObj(leftCharacterObj, false);
		SetScaleOfCharObj(selectedCharacterObj, true);
		SetPositionsForCharacters();
		UpdateRarityCircleForShownCharacter();
		charUIManager.UpdateUIForCharacterSelected(selectedChar, leftCharacterObj != null, rightCharacterObj != null);
	}

	private void SetScaleOfCharObj(GameObject charObj, bool increasedSize) {
		if (increasedSize) {
			charObj.transform.localScale = new Vector3(CHARACTER_SELECTED_SCALE, CHARACTER_SELECTED_SCALE, CHARACTER_SELECTED_SCALE);
		} else {
			charObj.transform.localScale = new Vector3(CHARACTER_UNSELECTED_SCALE, CHARACTER_UNSELECTED_SCALE, CHARACTER_UNSELECTED_SCALE);
		}
	}

	private void UpdateRarityCircleForShownCharacter() {
		if (rarityCircle != null) {
			Destroy(rarityCircle);
		}
		// The rarity index returned by CharactersControl picks the circle prefab.
		rarityCircle = Instantiate(rarityCirclePrefabs[CharactersControl.charactersControl.GetRarityIndexForCharacter(selectedChar)]);
	}

	public Character GetSelectedCharacterInPicker() {
		return selectedChar;
	}

	public GameObject GetCloneOfCharacter(Character character, bool castShadow) {
		GameObject characterObj = Instantiate(characterPrefabs[character.prefabPosition]);
		// Unlike CreateCharacter, no rotation, position or blackout is applied, and the caller
		// chooses whether the model casts shadows.
		characterObj.transform.localScale = new Vector3(CHARACTER_UNSELECTED_SCALE, CHARACTER_UNSELECTED_SCALE, 
					CHARACTER_UNSELECTED_SCALE);
		SetShadowCastAndRecieve(characterObj, castShadow);
		SetSmoothnessOfGameObject(characterObj, 1);
		return characterObj;
	}

	public void RefreshCharactersPicker() {
		// Rebuilds everything, which also resets the picker to GameControl's selected character
		// and redraws the blackout after an unlock.
		OnScreenClosed();
		OnScreenOpened();
	}

	private void SetSmoothnessOfGameObject(GameObject obj, float smoothness) {
		MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
		if (mesh != null) {
			// Writing through sharedMaterials changes the material assets themselves, so every
			// object using these materials gets the new glossiness, not just this instance.
			foreach (Material mat in mesh.sharedMaterials) {
				mat.SetFloat("_Glossiness", smoothness);
			}
		} else {
			MeshRenderer[] childMeshes = obj.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer childMesh in childMeshes) {
				foreach (Material mat in childMesh.sharedMaterials) {
					mat.SetFloat("_Glossiness", smoothness);
				}
			}
		}
	}

	private void SetShadowCastAndRecieve(GameObject obj, bool shadowCast) {
		MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
		if (mesh != null) {
			if (shadowCast) {
				mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			} else {
				mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}
			// Receiving shadows is always turned off; only casting follows the argument.
			mesh.receiveShadows = false;
		} else {
			MeshRenderer[] childMeshes = obj.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer childMesh in childMeshes) {
				if (shadowCast) {
					childMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
				} else {
					childMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				}
				childMesh.receiveShadows = false;
			}
		}
	}
}
