public class ConditionEctoplasmCount : VictoryConditionBase{
	public int requiredAmount = 100;
	public ConditionEctoplasmCount(){
		objectiveString = "Collect {0} ectoplasms !";
	}
	
	/// <summary>
	/// Wins once the bank holds at least requiredAmount. This condition never reports defeat.
	/// </summary>
	public override VictoryStatus CheckVictory(){
		if(UIEctoBank.Instance.CurrentEcto < requiredAmount)
			return VictoryStatus.None;
		
		return VictoryStatus.Victory;
	}
	
	public override string GetObectiveString(){
		return string.Format(objectiveString, requiredAmount);
	}
}
