/*
 * Fills one leaderboard row's texts: the rank, the upper-cased name, and the score with group
 * separators, shown as 12,345 under a culture that uses commas.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text scoreText;

	public void Setup(int rank, string name, int score)
	{
		rankText.text = rank.ToString("0");
		nameText.text = name.ToUpper();
		scoreText.text = string.Format("{0:n0}", score);
	}
}
