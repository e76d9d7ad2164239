/*
 * Exchanges scores with a server through HTTP GET requests. It submits the stored high score with
 * entered initials, downloads the top-score list and the player's rank, and builds UI rows from
 * them. Submission starts when CheckToSubmitScore opens the initials group; the OK callback sends
 * the score, and a successful send rebuilds the leaderboard. Building runs C_GetTopScores first,
 * which fills leaderboardScores, and then replaces any rows generated earlier. Each submission
 * carries an MD5 hex digest of the name, the score and privateKey.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class Leaderboard : MonoBehaviour {
	public GameObject leaderboardEntryPrefab;
	public Transform leaderboardEntryTransform;
	public LeaderboardInitialsControllerGroup leaderboardInitialsGroup;
	public Animator leaderboardAnimator;
	public CanvasGroup resultsCanvasGroup;
	public GameObject resultScreenFocusGameobject;
	public GameObject webGLGameObject;
	public LeaderboardEntry userRankLeaderboardEntry;

	public string addScoreUrl = "http://203.0.113.10/add_score.php";
	public string topScoresUrl = "http://203.0.113.10/top_scores.php";
	public string getRankUrl = "http://203.0.113.10/get_rank.php";
	string privateKey = "YOUR_PRIVATE_KEY";

	/// <summary>
	/// Filled by C_GetTopScores in the order the server returns it; each row's rank follows its
	/// position in this list.
	/// </summary>
	List<LeaderboardScore> leaderboardScores;
	/// <summary>
	/// Rows built from the current list; CleanLeaderboard destroys them before a rebuild.
	/// </summary>
	List<GameObject> generatedLeaderboardEntries;

    void Start () 
		{
		// The WebGL object is shown only when running as a WebGL player.
		webGLGameObject.SetActive(Application.platform == RuntimePlatform.WebGLPlayer);
    }

	void GetUserRank()
	{
		// Stays hidden until the rank request succeeds, so a failed request leaves it hidden.
		userRankLeaderboardEntry.gameObject.SetActive(false);
		StartCoroutine(C_GetUserRank());
	}

	IEnumerator C_GetUserRank()
	{
		string name = PlayerPrefs.GetString("LeaderboardInitials");
		float score = PlayerPrefs.GetFloat("LocalHighScore");
		// The score becomes a whole-number string, so 1234.6 is sent as 1235.
		string url = getRankUrl + "?score=" + UnityWebRequest.EscapeURL(score.ToString("0"));

		using UnityWebRequest getRankRequest = UnityWebRequest.Get(url);

		yield return getRankRequest.SendWebRequest();

		if (getRankRequest.isNetworkError || getRankRequest.isHttpError)
		{
			Debug.LogError("Add Score Error: " + getRankRequest.error);
			yield break;
		}

		// Adds 1 to the number returned, so a reply of 0 shows rank 1.
		int rank = int.Parse(getRankRequest.downloadHandler.text) + 1;
		userRankLeaderboardEntry.Setup(rank, name, Mathf.RoundToInt(score));
		userRankLeaderboardEntry.gameObject.SetActive(true);
	}

	public void CreateLeaderboard()
	{
		// With no network, neither the list nor the rank is requested.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.LogError("Internet not reachable for leaderboard");
			return;
		}

		// Both requests run side by side, and neither waits for the other.
		StartCoroutine(C_CreateLeaderboard());
		GetUserRank();
	}

    public void CheckToSubmitScore()
    {
        // Results stay non-interactive until one of the initials callbacks restores them.
        resultsCanvasGroup.interactable = false;
        leaderboardInitialsGroup.OpenGroup(InitialsEntered, InitialsCanceled); 
			}

    void InitialsEntered()
    {
        resultsCanvasGroup.interactable = true;

        // Clearing before setting makes the EventSystem select the focus object again even if it
        // was already selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(resultScreenFocusGameobject);

        // Sends the high score stored in PlayerPrefs, rounded to a whole-number string.
        float score = PlayerPrefs.GetFloat("LocalHighScore");
        string scoreString = score.ToString("0");
        StartCoroutine(C_AddScore(leaderboardInitialsGroup.GetInitials(), scoreString));
        		
    }

    void InitialsCanceled()
    {
        resultsCanvasGroup.interactable = true;

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(resultScreenFocusGameobject);
		}

    void CleanLeaderboard()
	{
		if(generatedLeaderboardEntries != null && generatedLeaderboardEntries.Count > 0)
		{
			foreach(GameObject entry in generatedLeaderboardEntries)
			{
				Destroy(entry);
			}
			}

		generatedLeaderboardEntries = new List<GameObject>();
	}

	IEnumerator C_CreateLeaderboard()
    {
		yield return StartCoroutine(C_GetTopScores());

		// Rows are rebuilt only when a score list exists; a failed download keeps any list from an
		// earlier call.
		if(leaderboardScores == null || leaderboardScores.Count <= 0)
		{
			yield break;
		}

		CleanLeaderboard();

		int rank = 1;

		foreach (LeaderboardScore entry in leaderboardScores)
        {
			GameObject leaderboardGameobject = Instantiate(leaderboardEntryPrefab, Vector3.zero, Quaternion.identity, leaderboardEntryTransform);
			LeaderboardEntry leaderboardEntry = leaderboardGameobject.GetComponent<LeaderboardEntry>();
			leaderboardEntry.Setup(rank++,entry.name, entry.score);

			generatedLeaderboardEntries.Add(leaderboardGameobject);
		}
    }

    IEnumerator C_AddScore(string name, string score)
	{
		// In the editor no score is sent and the leaderboard is not refreshed.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
			{
			yield break;
		}

		// The digest is taken over name + score + privateKey in that order, and only the digest
		// goes into the URL.
		string hash = MD5(name + score + privateKey);
		string url = addScoreUrl + "?name=" + UnityWebRequest.EscapeURL(name) +
		               "&score=" + UnityWebRequest.EscapeURL(score) +
		               "&hash=" + hash;
		using UnityWebRequest addScoreRequest = UnityWebRequest.Get(url);

		yield return addScoreRequest.SendWebRequest();

		if (addScoreRequest.isNetworkError || addScoreRequest.isHttpError)
		{
			Debug.LogError("Add Score Error: " + addScoreRequest.error);
			yield break;
		}
        
		// Refreshes the list and the rank after a successful submit.
		CreateLeaderboard();
	}

	IEnumerator C_GetTopScores()
	{
		using UnityWebRequest topScoresRequest = UnityWebRequest.Get(topScoresUrl);

		yield return topScoresRequest.SendWebRequest();

		if (topScoresRequest.isNetworkError || topScoresRequest.isHttpError)
		{
			Debug.LogError("Get Top Scores Error: " + topScoresRequest.error);
			yield break;
		}

		if (string.IsNullOrEmpty(topScoresRequest.downloadHandler.text))
		{
			yield break;
		}
            
		// The reply is split on newlines and tabs into alternating name and score tokens, so
		// "ABC\t500\nXYZ\t300" gives ABC 500 and XYZ 300; empty tokens are dropped.
		string[] entries = topScoresRequest.downloadHandler.text.Split(new string[] {"\n", "\t"}, System.StringSplitOptions.RemoveEmptyEntries);
		leaderboardScores = new List<LeaderboardScore>();

		string leaderboardEntryName = "";
		string leaderboardEntryScore = "";

        for (int i = 0; i < entries.Length; i ++)
        {
			//even == name, odd == score
			if(i % 2 == 0)
			{
				leaderboardEntryName = entries[i];
			}
			else
			{
				leaderboardEntryScore = entries[i];
				// A trailing name with no score is never added, and a non-numeric score token
				// makes int.Parse throw.
				leaderboardScores.Add(new LeaderboardScore(leaderboardEntryName, int.Parse(leaderboardEntryScore)));
			}
		}
	}

    private string MD5(string _string)
    {
        byte[] bytes = new UTF8Encoding().GetBytes(_string);
        byte[] hash = new MD5CryptoServiceProvider().ComputeHash(bytes);

        string hexString = "";

        for (int i = 0; i < hash.Length; i ++)
        {
            // Each byte becomes two lowercase hex digits, with 0x0a padded to 0a, so MD5's 16
            // bytes give 32 characters.
            hexString += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }

        return hexString.PadLeft(32, '0');
    }
}

/// <summary>
/// Holds one downloaded row: a name and an integer score.
/// </summary>
public class LeaderboardScore
	{
    //--------- DATA -------------
    public string name; //3 character
    public int score;
    
    public LeaderboardScore(string _name, int _score)
    {
        name = _name;
        score = _score;
    }
}
