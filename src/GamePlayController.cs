using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the level's score, cash, targets killed and hits by body part, and ends the game.
/// </summary>
public class GamePlayController : MonoBehaviour
{
	public static bool isOver;
	public int Score;
	public int Cash;
	public int TargetsKilled;
	public Dictionary<string, int> HitPoints = new Dictionary<string, int>();

	void Start()
	{
		isOver = false;
	}

	public void GameIsOver()
	{
		isOver = true;
	}

	public void addScoreBonus(int score, int cash)
	{
		Score += score;
		Cash += cash;
	}

	public void getTarget(int n)
	{
		TargetsKilled += n;
	}

	public void getHitPoint(string tag)
	{
		HitPoints[tag] = HitPoints.GetValueOrDefault(tag) + 1;
	}
}
