using System.Text;
using UnityEngine;
using LitJson;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Sign-in and cloud save over Play Games. One saved game holds the same JSON that SaveManager
/// keeps in PlayerPrefs "SDC".
/// </summary>
public static class ManagerGPGS
{
	const string saveName = "SDC";

	/// <summary>
	/// The JSON last read from the cloud, kept for RestoreServerToConsole.
	/// </summary>
	static string loadedData = string.Empty;

	public static void Init()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}

	public static void LoginGPGS()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			Debug.Log("GPGS login: " + success);
		});
	}

	public static bool CheckLogin()
	{
		return Social.localUser.authenticated;
	}

	public static void SaveToCloud()
	{
		ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
		client.OpenWithAutomaticConflictResolution(saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
		{
			if (status == SavedGameRequestStatus.Success)
			{
				byte[] data = Encoding.UTF8.GetBytes(PlayerPrefs.GetString("SDC"));
				client.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), data, (commitStatus, committed) =>
				{
					Debug.Log("Cloud save: " + commitStatus);
				});
			}
		});
	}

	/// <summary>
	/// Reads the saved game and hands its best level to SaveManager.CompareData. A saved game
	/// that holds nothing yet changes nothing.
	/// </summary>
	public static void LoadFromCloud()
	{
		ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
		client.OpenWithAutomaticConflictResolution(saveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
		{
			if (status != SavedGameRequestStatus.Success)
			{
				return;
			}
			client.ReadBinaryData(game, (readStatus, data) =>
			{
				if (readStatus == SavedGameRequestStatus.Success && data.Length > 0)
				{
					loadedData = Encoding.UTF8.GetString(data);
					SaveManager.Instance.CompareData((int)JsonMapper.ToObject(loadedData)["bestLevel"]);
				}
			});
		});
	}

	/// <summary>
	/// SaveData keeps its values in static fields, so mapping the JSON onto it sets them.
	/// </summary>
	public static void RestoreServerToConsole()
	{
		JsonMapper.ToObject<SaveData>(loadedData);
	}
}
