/*
 * Holds one player's stat counters, each with a name, a total and a team color string.
 * allStatistics lists five of the six fields and leaves out airSpree, so loops over the array skip
 * that one.
 */
using UnityEngine;

public class Statistics
{
	public StatisticsFields goals;
	public StatisticsFields goalSpree;
	public StatisticsFields header;
	public StatisticsFields bikeKick;
	public StatisticsFields totalKicks;
	public StatisticsFields airSpree;
	public StatisticsFields[] allStatistics;
	
	public Statistics()
	{
		goals = new StatisticsFields(1);
		goalSpree = new StatisticsFields(1);
		header = new StatisticsFields(1);
		bikeKick = new StatisticsFields(1);
		totalKicks = new StatisticsFields(1);
		airSpree = new StatisticsFields(1);
		allStatistics = new StatisticsFields[]{goals , goalSpree , header , bikeKick , totalKicks };
	}
}

public class StatisticsFields
{
	public string name;
	public int total;
	
	public StatisticsFields(int i)
	{
		name = "----------";
		total = 0;
		teamColor = "000000ff";
	}
	
	public string teamColor;

	/// <summary>
	/// Called with no arguments, this overload builds a "calculating..." entry.
	/// </summary>
	public StatisticsFields(string n = "calculating...", int t = 0, string tc = "000000ff")
	{
		name = n;
		total = t;
		teamColor = tc;
	}
}
