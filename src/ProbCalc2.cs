using UnityEngine;

/// <summary>
/// Weighted random pick: ids[i] comes out with probability weights[i] / (sum of the weights).
/// Entries with a weight of 0 or less are never picked; with no positive weight GetNext gives null.
/// </summary>
public class ProbCalc2
{
	private string[] ids;
	private int[] weights;

	public ProbCalc2(string[] ids, int[] weights)
	{
		this.ids = ids;
		this.weights = weights;
	}

	public string GetNext()
	{
		int count = System.Math.Min(ids.Length, weights.Length);
		int total = 0;
		for (int i = 0; i < count; i++)
		{
			if (weights[i] > 0)
				total += weights[i];
		}
		if (total <= 0)
			return null;

		int roll = Random.Range(0, total);
		for (int i = 0; i < count; i++)
		{
			if (weights[i] <= 0)
				continue;
			if (roll < weights[i])
				return ids[i];
			roll -= weights[i];
		}
		return null;
	}
}
