using System;
using System.Linq;



public class VictoryConditionTypeOfGhost : VictoryConditionBase{
	public int requiredNumberOfGhostType = 5;
	public string ghostEntityName = "GhostBoy";
	
	public VictoryConditionTypeOfGhost(){
		// Built from the initializer values when constructed, so later changes to the two fields
		// do not change this text.
		objectiveString = $"Have at least {requiredNumberOfGhostType} {ghostEntityName} ghosts !";
	}
	
	public override VictoryStatus CheckVictory(){
		int num = LevelManager.Instance.GhostPawns
			.Where(x => x.Entity.name == ghostEntityName)
			.Count();
		
		if(num < requiredNumberOfGhostType)
			return VictoryStatus.None;
		
		return VictoryStatus.Victory;
	}
}
