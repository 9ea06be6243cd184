using UnityEngine;
using System.Collections;

/// <summary>
/// One player's panel on the online game-over screen: its card ("Info"), its scores tallied up
/// ("Scores" with "Score", "ClutchScore" and "TotalScore" labels) and its record ("Stats").
/// </summary>
public class UIOnlinePlayerResultsWidget : UIOnlinePlayerWidgetBase
{
	const float TALLY_TIME = 2f;

	public void Show()					{ gameObject.SetActive(true);						}
	public void Hide()					{ gameObject.SetActive(false);						}
	public void ShowInfo(bool show)		{ transform.Find("Info").gameObject.SetActive(show);	}
	public void ShowScores(bool show)	{ transform.Find("Scores").gameObject.SetActive(show);	}
	public void ShowStats(bool show)	{ transform.Find("Stats").gameObject.SetActive(show);	}

	public void ZeroScores()
	{
		SetScores(0, 0);
	}

	// counts both scores up from zero, then reports
	public void TallyScores(int score, int clutchScore, NumberCounterWidget.CounterFinishedDelegate onFinished)
	{
		StartCoroutine(Tally(score, clutchScore, onFinished));
	}

	IEnumerator Tally(int score, int clutchScore, NumberCounterWidget.CounterFinishedDelegate onFinished)
	{
		float start = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f) {
			SetScores(Mathf.RoundToInt(score * t), Mathf.RoundToInt(clutchScore * t));
			yield return null;
			t = (Time.realtimeSinceStartup - start) / TALLY_TIME;
		}
		SetScores(score, clutchScore);

		if (onFinished != null) {
			onFinished();
		}
	}

	void SetScores(int score, int clutchScore)
	{
		Label("Scores/Score").text = string.Format("{0:N0}", score);
		Label("Scores/ClutchScore").text = string.Format("{0:N0}", clutchScore);
		Label("Scores/TotalScore").text = string.Format("{0:N0}", score + clutchScore);
	}
}
