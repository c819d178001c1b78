/*
 * Signs the player in to Google Play Games and reads or writes one cloud save slot named
 * "playerCid". StartGooglePlayGames enables saved games, activates the platform, then signs in,
 * and a successful sign-in opens the slot through LoadData. The shared saving flag decides whether
 * the opened slot is read into cloudData or overwritten with an ASCII string, so SaveGame sets it
 * before opening. Outcomes are reported through integer flags that other code can poll, where -1
 * means not yet known.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using GooglePlayGames;
using UnityEngine.UI;
using System.Text;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GooglePlayServices : MonoBehaviour {
	public static GooglePlayServices instance;
	public Text playGamesDebugText;

	public string cloudData;
	/// <summary>
	/// Reset to -1 on each sign-in attempt and set to 1 when sign-in, opening or reading fails;
	/// this class never sets it to 0.
	/// </summary>
	public int googlePlayServicesFailed = -1;
	/// <summary>
	/// Becomes 1 when a successful read returns zero bytes and 0 when it returns data; it keeps its
	/// old value if the read fails or returns null.
	/// </summary>
	public int googlePlayCloudDataNotSet = -1;

	public GameObject googlePlayGamesPopUp_StartUp;

	public bool saving;
	public byte[] cloudDataByteArray;

	void Awake() {
		instance = this;
	}

	void Start() {
		
	}

	public void StartGooglePlayGames() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		SignIn ();
	}

	public void SignIn() {
		googlePlayServicesFailed = -1;

		// Authentication completes asynchronously, so the failure flag stays -1 until this
		// callback runs.
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				LoadData();
			}
			else {
				googlePlayServicesFailed = 1;
			}
		});
	}

	public IEnumerator GameInitialization() {

		yield return null;
	}

	public void LoadData() {

		if(Social.localUser.authenticated) {
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("playerCid",DataSource.ReadCacheOrNetwork,ConflictResolutionStrategy.UseOriginal, OnSavedGameOpened);
		}
		else {
			googlePlayServicesFailed = 1;
			saving = false;
		}
	}

	void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {

		if (status == SavedGameRequestStatus.Success) {
			// The saving flag lets this one open path serve both reads and writes.
			if(!saving)
				LoadGame(game);
			else {
				SavingGame(game);
			}

		} else {
			googlePlayServicesFailed = 1;
			saving = false;
		}
	}

	void LoadGame(ISavedGameMetadata game) {
		((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
	}

	void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] savedData) {

		// Stored before the status check, so a failed read still replaces the previously held
		// bytes.
		cloudDataByteArray = savedData;

		if (status == SavedGameRequestStatus.Success) {

			if (savedData != null) {

				if (savedData.Length == 0) {
					googlePlayCloudDataNotSet = 1;
				} else {
					googlePlayCloudDataNotSet = 0;
					// ASCII decoding turns any byte above 127 into '?'.
					cloudData = System.Text.ASCIIEncoding.ASCII.GetString(savedData);
				}
			}
		} else {
			googlePlayServicesFailed = 1;
		}
	}

	public void SaveGame() {
		// This must be set before LoadData, because OnSavedGameOpened checks it to pick the write
		// branch.
		saving = true;

		LoadData();
	}

	public void SavingGame(SavedGameRequestStatus status, ISavedGameMetadata gameData) {
		ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		SavedGameMetadataUpdate updatedMetadata = builder.Build();

		if (status == SavedGameRequestStatus.Success) {
			byte[] saveData = System.Text.Encoding.ASCII.GetBytes (GlobalManager.instance.userAuth.cid);

			savedGameClient.CommitUpdate(gameData, updatedMetadata, saveData, OnSave);
		}
	}

	public void OnSave(SavedGameRequestStatus status, ISavedGameMetadata game) {
	}

	public void SavingGame(ISavedGameMetadata gameData) {
		ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		SavedGameMetadataUpdate updatedMetadata = builder.Build();

		// Cleared before the commit so the next open of the slot reads it again.
		saving = false;


		byte[] saveData = System.Text.Encoding.ASCII.GetBytes (Integration.instance.usercid);

		savedGameClient.CommitUpdate(gameData, updatedMetadata, saveData, OnSave);
	}
}
