/*
 * Holder for gold and resources; deltas are added without bounds.
 */
using UnityEngine;

public class PlayerData
{
	public int gold;
	public int resources;

	public void ApplyGoldDelta(int delta)
	{
		gold += delta;
	}

	public void ApplyResDelta(int delta)
	{
		resources += delta;
	}
}
