/*
 * Wins once enough living ghost pawns have an entity named ghostEntityName. It never reports
 * defeat. With the defaults, the text reads "Have at least 5 GhostBoy ghosts !".
 */
using System;
using System.Linq;



public class VictoryConditionTypeOfGhost : VictoryConditionBase{
	public int requiredNumberOfGhostType = 5;
	public string ghostEntityName = "GhostBoy";
	
	public VictoryConditionTypeOfGhost(){
		objectiveString = "Have at least {0} {1} ghosts !";
	}
	
	public override string GetObectiveString(){
		return string.Format(objectiveString, requiredNumberOfGhostType, ghostEntityName);
	}
	
	public override VictoryStatus CheckVictory(){
		// Names must match exactly, including case.
		int ghostCount = LevelManager.Instance.GhostPawns
			.Where(x => x.Entity.name == ghostEntityName)
			.Count();
		
		if(ghostCount < requiredNumberOfGhostType)
			return VictoryStatus.None;
		
		return VictoryStatus.Victory;
	}
}
