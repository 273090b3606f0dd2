/*
 * Base for level goals. A level calls Init once. It then polls CheckVictory for None, Victory or
 * Defeat. It reads GetObectiveString for display and GetDefeatReason after a loss.
 */
using System;

using UnityEngine;



[Serializable]
public abstract class VictoryConditionBase{
	public enum VictoryStatus{
		None,
		Victory,
		Defeat,
	}
	
	[Multiline]
	public string objectiveString = "";
	public int minGhostForAngels = 5;
	public float crosshairSpawnerRate = 1f;
	
	public abstract VictoryStatus CheckVictory();
	
	public virtual void Init(){
		AngelCrosshairSpawner crossSpawner = AngelCrosshairSpawner.Instance;
		
		// A rate of zero or less switches the crosshair spawner off entirely.
		if(crosshairSpawnerRate <= 0f){
			crossSpawner.enabled = false;
			return;
		}
		
		crossSpawner.minGhostCount = minGhostForAngels;
		// Both timers are divided by the rate, so a rate of 2 halves the delay range.
		crossSpawner.minTimer *= 1f / crosshairSpawnerRate;
		crossSpawner.maxTimer *= 1f / crosshairSpawnerRate;
		
		crossSpawner.ResetTimer();
	}
	
	public virtual string GetDefeatReason(){
		return null;
	}
	
	public virtual string GetObectiveString(){
		return objectiveString;
	}
}
