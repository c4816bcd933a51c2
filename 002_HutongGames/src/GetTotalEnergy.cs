/*
 * Sums every global int whose name contains both "_Scene" and "Energy", stores the total in
 * storeInt (0 if none match), then finishes.
 */
using HutongGames.PlayMaker;

public class GetTotalEnergy : FsmStateAction
{
	public FsmInt storeInt;

	public override void OnEnter()
	{
		var totalEnergy = 0;

		var variables = PlayMakerGlobals.Instance.Variables.IntVariables;
		
		foreach (var variable in variables)
		{
			if (variable.Name.Contains("_Scene") && variable.Name.Contains("Energy"))
			{
				totalEnergy += variable.Value;
			}
		}

		storeInt.Value = totalEnergy;
		
		Finish();
	}
}
