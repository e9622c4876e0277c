/*
 * Drives one team's score bar in Domination mode; m_isFriend picks whether this instance shows the
 * local avatar's team or the other one. It listens for rule property changes, and when a player
 * connects it replays both team scores through the same handler so the bar starts filled.
 */
using MMO.Client.Unity;
using MMO.Common.World.Rules;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace UI.Battle
{
public class TeamScoreProgressView : MonoBehaviour
{
	public bool m_isFriend;

	public Image m_progress;
	public Text m_cout;

	void Start()
	{
		Core.Game.Instance.OnConnectPlayer += OnConnectPlayer;
		Core.Game.Instance.onGameRulesPropertyChanged += OnGameRulesPropertyChanged;
		
	}

	private void OnDestroy()
	{
		Core.Game.Instance.OnConnectPlayer -= OnConnectPlayer;
		Core.Game.Instance.onGameRulesPropertyChanged -= OnGameRulesPropertyChanged;
	}

	private void OnConnectPlayer(Item obj)
	{
		OnGameRulesPropertyChanged(Domination.ScoreTeam1,
			Core.Game.Instance.NetGame.Scene.RulesImpl.GetProperty(Domination.ScoreTeam1));
		OnGameRulesPropertyChanged(Domination.ScoreTeam2,
			Core.Game.Instance.NetGame.Scene.RulesImpl.GetProperty(Domination.ScoreTeam2));
	}

	/// <summary>
	/// For example score 30 with maxScore 100 fills 0.3 of the bar and shows "30".
	/// </summary>
	public void UpdateProgress(int score, int maxScore)
	{
		m_progress.fillAmount = (float) score/(float) maxScore;
		m_cout.text = score.ToString();
	}

	/// <summary>
	/// Read from the rules the first time a score arrives and kept afterwards.
	/// </summary>
	object m_maxScore;

	private void OnGameRulesPropertyChanged(string name, object value)
	{
		int targetTeam = 0;
		if (name == Domination.ScoreTeam1)
		{
			targetTeam = 1;
		}

		if (name == Domination.ScoreTeam2)
		{
			targetTeam = 2;
		}

		if (targetTeam != 0)
		{
			// Without an avatar the team can't be compared, so the update is dropped.
			if (NetGame.Instance.Avatar != null)
			{

			}
			else
				return;
			
			if (m_maxScore == null)
				m_maxScore = NetGame.Instance.Scene.RulesImpl.GetProperty(Domination.MaxScore);
			if (NetGame.Instance.Avatar.Team == targetTeam && m_isFriend)
			{
				// Both the score and the max score must be boxed ints here.
				UpdateProgress((value as int?).Value, (m_maxScore as int?).Value);
			}
			if (NetGame.Instance.Avatar.Team != targetTeam && !m_isFriend)
			{
				UpdateProgress((value as int?).Value, (m_maxScore as int?).Value);
			}
		}
	}
}

}
