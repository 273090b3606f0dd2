/*
 * Tracks a timed ectoplasm goal. Init restarts the clock. Each CheckVictory call advances it by
 * one frame's delta time while the goal is still open. The objective text shows the remaining
 * minutes and seconds.
 */
using System;

using UnityEngine;



public class ConditionEctoplasmCountTime : VictoryConditionBase, ITimeLimitedObjective{
	public int requiredAmount = 100;
	public float timeLimit = 60f;
	
	private float currentTime;
	
	public float RemainingTime => timeLimit - currentTime;
	
	public ConditionEctoplasmCountTime(){
		objectiveString = "Collect {0} ectoplasms !\n\nRemaining time : {1}:{2:00}";
	}
	
	public override void Init(){
		base.Init();
		
		currentTime = 0f;
	}
	
	/// <summary>
	/// The time limit is tested before the ectoplasm total. Reaching the amount on the frame after
	/// time runs out is therefore still a defeat.
	/// </summary>
	public override VictoryStatus CheckVictory(){
		if(currentTime >= timeLimit)
			return VictoryStatus.Defeat;
		
		if(UIEctoBank.Instance.CurrentEcto >= requiredAmount)
			return VictoryStatus.Victory;
		
		// The clock only advances here, while the result is undecided. It assumes one call per
		// frame.
		currentTime += Time.deltaTime;
		
		return VictoryStatus.None;
	}
	
	public override string GetObectiveString(){
		// Clamped at zero so the last frame's overshoot never shows as negative. Seconds are
		// zero-padded, so 65 s reads "1:05".
		TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.Max(0f, timeLimit - currentTime));
		
		return string.Format(objectiveString, requiredAmount, timeSpan.Minutes, timeSpan.Seconds);
	}
	
	public override string GetDefeatReason(){
		return "Time's up !";
	}
}
