/// <summary>
/// A goal that never reports victory or defeat.
/// </summary>
public class VictoryConditionEndless : VictoryConditionBase{
	public VictoryConditionEndless(){
		objectiveString = "Endless !";
	}
	
	public override VictoryStatus CheckVictory(){
		return VictoryStatus.None;
	}
}
