/*
 * Drives the character screen's labels and buttons and forwards clicks to CharactersManager,
 * PurchaseManager and the canvas and camera managers on the same object. CharactersManager calls
 * UpdateUIForCharacterSelected after each change. That method shows one of the pick, unlock or
 * locked buttons, depending on whether the character is unlocked and whether the store offers it.
 * A successful purchase rebuilds the picker and refreshes the unlocked counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharactersUIManager : MonoBehaviour {

	[SerializeField] private GameObject unlockedCharactersCounterLabel, 
										 selectedCharacterNameLabel,
										 nextCharacterButton,
										 previousCharacterButton,
										 pickCharacterButton,
										 unlockCharacterButton,
										 characterLockedButton,
										 charactersManager,
										 purchaseManager;

	private CharactersManager charManager;


	void Start() {
		charManager = charactersManager.GetComponent<CharactersManager>();
	}

	public void OnCanvasOpened() {
		charManager.OnScreenOpened();
		UpdateUnlockedCharactersCounter();
	}

	public void OnCanvasClosed() {
		charManager.OnScreenClosed();
	}

	public void UpdateUIForCharacterSelected(Character character, bool hasLeft, bool hasRight) {
		SetSelectedCharacterName(character.name);
		SetPreviousCharacterButtonEnabled(hasLeft);
		SetNextCharacterButtonEnabled(hasRight);
		if (CharactersControl.charactersControl.IsCharacterUnlockedWithId(character.id)) {
			SetPickCharacterButtonEnabled();
		} else {
			SetUnlockCharacterButtonEnabled(character);
		}
	}

	public void UpdateUnlockedCharactersCounter() {
		if (unlockedCharactersCounterLabel != null) {
			// Shown as the unlocked count over the total number of characters, for example 3/10.
			unlockedCharactersCounterLabel.GetComponent<Text>().text = 
						CharactersControl.charactersControl.unlockedCharactersIds.Count +
						"/" + CharactersControl.characters.Count;
		}
	}

	public void OnBackToGameButtonClicked() {
		GetComponent<CanvasManager>().CloseCharactersCanvas();
		GetComponent<CameraManager>().ShowCamera(CameraIndex.GAME_CAMERA);
	}

	/// <summary>
	/// Stores the browsed character as the one to play, returns to the game camera and starts a
	/// run.
	/// </summary>
	public void OnPlayWithThisCharacterButtonClicked() {
		GameControl.gameControl.selectedCharacter = charManager.GetSelectedCharacterInPicker();
		GetComponent<CanvasManager>().CloseCharactersCanvas();
		GetComponent<CameraManager>().ShowCamera(CameraIndex.GAME_CAMERA);
		GetComponent<GameUIManager>().OnStartButtonClicked(false);
	}

	public void OnUnlockThisCharacterButtonClicked() {
		Character character = charManager.GetSelectedCharacterInPicker();
		// The character's id, as a string, is used as the store product id.
		string id = character.id.ToString();
		purchaseManager.GetComponent<PurchaseManager>().BuyNonConsumable(id);
	}

	/// <summary>
	/// Called after a character is bought, so the newly unlocked model loses its blackout.
	/// </summary>
	public void OnPurchaseSuccess() {
		charactersManager.GetComponent<CharactersManager>().RefreshCharactersPicker();
		UpdateUnlockedCharactersCounter();
	}

	public void OnNextCharacterButtonClicked() {
		charactersManager.GetComponent<CharactersManager>().OnScrollToRight();
	}

	public void OnPreviousCharacterButtonClicked() {
		charactersManager.GetComponent<CharactersManager>().OnScrollToLeft();
	}

	public void SetNextCharacterButtonEnabled(bool enabled) {
		nextCharacterButton.SetActive(enabled);
	}

	public void SetPreviousCharacterButtonEnabled(bool enabled) {
		previousCharacterButton.SetActive(enabled);
	}

	public void SetSelectedCharacterName(string name) {
		selectedCharacterNameLabel.GetComponent<Text>().text = name;
	}

	private void SetPickCharacterButtonEnabled() {
		pickCharacterButton.SetActive(enabled);
		unlockCharacterButton.SetActive(false);
		characterLockedButton.SetActive(false);
	}

	/// <summary>
	/// A locked character whose product the store cannot offer gets the locked button instead of an
	/// unlock button.
	/// </summary>
	private void SetUnlockCharacterButtonEnabled(Character character) {
		pickCharacterButton.SetActive(false);
		bool isPurchasable = GetIsPurchaseAvailable(character);
		unlockCharacterButton.SetActive(isPurchasable);
		characterLockedButton.SetActive(!isPurchasable);
		if (isPurchasable) {
			// The button text shows the store's price string, or 'Buy' when none is returned.
			unlockCharacterButton.GetComponentInChildren<Text>().text = GetFormattedPrice(character);
		}
	}

	private bool GetIsPurchaseAvailable(Character character) {
		return purchaseManager.GetComponent<PurchaseManager>().IsProductAvailableForPurchase(character.id.ToString());
	}

	private string GetFormattedPrice(Character character) {
		string price = purchaseManager.GetComponent<PurchaseManager>().GetPriceStringForProduct(character.id.ToString());
		return price == null ? "Buy" : price;
	}
}
