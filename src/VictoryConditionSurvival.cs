/*
 * A timed survival goal. The player wins if at least the required number of ghosts are still alive
 * when the timer ends. Init runs the base spawner setup and then overrides its ghost minimum to 0.
 * It may also turn off ectoplasm spawning.
 */
using System;

using UnityEngine;



public class VictoryConditionSurvival : VictoryConditionBase, ITimeLimitedObjective{
	public float timeObjective = 60f;
	public int minimumAliveGhosts = 5;
	private float currentTime;
	
	public bool disableEctoSpawning = true;
	
	public float RemainingTime => timeObjective - currentTime;
	
	public VictoryConditionSurvival(){
		objectiveString = "Have {0} ghosts alive at the timer's end !\n\nRemaining time : {1}:{2:00}";
	}
	
	public override void Init(){
		base.Init();
		
		// This runs after base.Init, so the zero minimum replaces the base value.
		var crossSpawner = AngelCrosshairSpawner.Instance;
		
		crossSpawner.minGhostCount = 0;
		crossSpawner.ResetTimer();
		
		InteractionManager.Instance.spawnEcto = !disableEctoSpawning;
		
		currentTime = 0f;
	}
	
	public override string GetDefeatReason(){
		return "Too many ghosts were redeemed !";
	}
	
	public override string GetObectiveString(){
		TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.Max(0f, timeObjective - currentTime));
		
		return string.Format(objectiveString, minimumAliveGhosts, timeSpan.Minutes, timeSpan.Seconds);
	}
	
	public override VictoryStatus CheckVictory(){
		// The ghost count is checked before the timer. Falling short on the final frame is still a
		// defeat.
		if(LevelManager.Instance.GhostPawns.Count < minimumAliveGhosts)
			return VictoryStatus.Defeat;
		
		if(currentTime >= timeObjective)
			return VictoryStatus.Victory;
		
		// The remaining time can dip slightly below zero for one frame. GetObectiveString clamps
		// it for display.
		currentTime += Time.deltaTime;
		
		return VictoryStatus.None;
	}
}
