/*
 * Shows the match's record holders. The server gathers each player's Statistics through
 * CompareStatistics and keeps the best total per category. After a short delay it sends team
 * names, scores and the formatted lists to all peers by RPC. The panel starts hidden, and when
 * enabled it places itself according to whether an ad is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatsMenu : MonoBehaviour 
{
	public static StatsMenu instance;

	public NetworkView thisNetworkView; 
	public tk2dTextMesh redTeamName;
	public tk2dTextMesh blueTeamName;
	public tk2dTextMesh redTeamGoals;
	public tk2dTextMesh blueTeamGoals;
	public tk2dTextMesh peopleList;
	public tk2dTextMesh totalList;

	private Statistics stats = new Statistics();
	private Vector3 normalPos = new Vector3(0,0,-1.5f);
	private Vector3 bannerPos;
	
	void Awake()
	{
		instance = this;
		
		// The scene position is kept as the banner layout; the panel then moves to normalPos and
		// hides until enabled.
		bannerPos = transform.position;
		transform.position = normalPos;
		
		gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		if(AdsManager.instance.ShowAds(GameLocation.StatsScreen))
			transform.position = bannerPos;
		else
			transform.position = normalPos;
		
		redTeamName.color = GameManager.instance.player1Color;
		blueTeamName.color = GameManager.instance.player2Color;

		redTeamGoals.color = GameManager.instance.player1Color;
		blueTeamGoals.color = GameManager.instance.player2Color;

		// Shows a placeholder row for each category until the server's lists arrive.
		peopleList.text = string.Empty;
		totalList.text = string.Empty;
        for (int i = 0; i < stats.allStatistics.Length; i++)
        {
            peopleList.text += "^C000000ffcalculating...\n";
            totalList.text += "calculating...\n";
        }
        
        // Removing before adding keeps one subscription across repeated enables.
        GameManager.instance.ResetStatsPointer -= ResetStats;
        GameManager.instance.ResetStatsPointer += ResetStats;
	}

	IEnumerator ShowStatistics()
	{
		// Tells all peers to show team names and scores at once; the lists follow after the wait.
		thisNetworkView.RPC("ShowStatisticsFirstPart", RPCMode.All);

        // Each CompareStatistics call restarts this coroutine, so several players reporting within
        // a second lead to one send.
        yield return new WaitForSeconds(1f);

        peopleList.text = string.Empty;
		totalList.text = string.Empty;

        for (int i = 0; i < stats.allStatistics.Length; i++)
        {
            Debug.Log(stats.allStatistics[i].teamColor + " " + stats.allStatistics[i].name);
            peopleList.text += "^C"+ stats.allStatistics[i].teamColor +  stats.allStatistics[i].name + "\n";
            totalList.text += stats.allStatistics[i].total + "\n";
        }

		thisNetworkView.RPC("ShowStatisticsSecondPart", RPCMode.All, peopleList.text, totalList.text);
	}
	
	[RPC]
	void ShowStatisticsFirstPart()
	{
		string myTeamName;
		
		// An empty team name falls back to Team A or Team B.
		if(GameManager.instance.teamAName == string.Empty)
			myTeamName = "Team A";
		else
			myTeamName = GameManager.instance.teamAName;
		
		redTeamName.text = myTeamName;
		
		if(GameManager.instance.teamBName == string.Empty)
			myTeamName = "Team B";
		else
			myTeamName = GameManager.instance.teamBName;
		
		blueTeamName.text = myTeamName;

		redTeamGoals.text = GameManager.instance.score1.ToString();
		blueTeamGoals.text = GameManager.instance.score2.ToString();

	}
	
	[RPC]
	void ShowStatisticsSecondPart(string _peopleList, string _totalList)
	{
		peopleList.text = _peopleList;
		totalList.text = _totalList;
	}
	
	public void CompareStatistics(Statistics _stats)
	{
		// Only the server keeps records.
		if(!Network.isServer)
			return;

        bool shoudUpdateStats = false;

        for (int i = 0; i < _stats.allStatistics.Length; i++)
		{
			// Using >= lets a later player with an equal total take the entry, and any player
			// replaces a 0 record.
			if (_stats.allStatistics[i].total >= stats.allStatistics[i].total)
            {
				stats.allStatistics[i].name = _stats.allStatistics[i].name;
                stats.allStatistics[i].teamColor = _stats.allStatistics[i].teamColor;
				stats.allStatistics[i].total = _stats.allStatistics[i].total;
                shoudUpdateStats = true;
            }
		}

		if(shoudUpdateStats)
        {
			// The string form lets StopCoroutine stop the running instance before a new one
			// starts.
			StopCoroutine("ShowStatistics");
			StartCoroutine("ShowStatistics");
		}
	}
	
	public void ResetStats()
	{
		// A fresh record with zero totals and placeholder names.
		stats = new Statistics();
	}

	void Update()
	{
	}
}
