/*
 * Writes one chosen piece of player information into the inherited TextWidget, mostly through the
 * FormatString hash substitution. Car-based values are written only when the player has a car.
 * Positions come from the race or the practice logic, depending on the active game mode.
 */
using UnityEngine;

public class PlayerTextItem : PlayerDisplayItem 
{
	public enum Info
	{
		Number,
		Name,
		CurrentLap,
		BestLap,
		LastLap,
		Position,
		Points,
		GainedPoints,
		Standing,
		Position_Postfix,
		FinishingPosition,
		FinishingPosition_Postfix,
	}
	
	public Info _Info;
	
	/// <summary>
	/// Caches the last number written for Number and Position so the text is rebuilt only when it
	/// changes; -1 forces the first write.
	/// </summary>
	private int _lastIntValue = -1;
	
	public override void Initialise(Player player)
	{
		switch(_Info)
		{
			
		case Info.Number:
			if(player._PlayerNumber != _lastIntValue)
			{
				// Shown one-based, so player number 0 displays as 1.
				TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,(player._PlayerNumber+1).ToString());
				_lastIntValue = player._PlayerNumber;
			}
			break;

		case Info.Name:
			TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player.Name);
			break;

		// Lap times use the car's preformatted strings, so no time formatting happens here.
		case Info.BestLap:
			if(player.HasCar)
			{
				TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player._Car._LapLogic.FormatedBestLap);
			}
			break;

		case Info.CurrentLap:
			if(player.HasCar)
			{
				TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player._Car._LapLogic.FormatedCurrentLap);
			}
			break;

		case Info.LastLap:
			if(player.HasCar)
			{
				TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player._Car._LapLogic.FormatedLastLap);
			}
			break;

		case Info.Position:
			if(player.HasCar)
			{
				// Race and practice modes take the position from different logic singletons; both
				// results share the _lastIntValue cache.
				if(EventConfig._ActiveGameMode == GameMode.Race)
				{
					int pos = RaceEventLogic.Instance.CarRacePosition(player);
					if(pos != _lastIntValue)
					{  
						TextWidget.text = pos.ToString();
						_lastIntValue = pos;
					}
				}
				else
				{
					int pos = PracticeEventLogic.Instance.CarPosition(player);
					if(pos != _lastIntValue)
					{
						TextWidget.text = pos.ToString();
						_lastIntValue = pos;
					}
				}
			}
			break;

		case Info.Position_Postfix:
			if(player.HasCar)
			{
				if(EventConfig._ActiveGameMode == GameMode.Race)
				{
					// Unlike Position, the ordinal form is rewritten on every call, without the
					// cache.
					TextWidget.text = MathUtils.ToOrdinalString(RaceEventLogic.Instance.CarRacePosition(player));
				}
				else
				{
					TextWidget.text = MathUtils.ToOrdinalString(PracticeEventLogic.Instance.CarPosition(player));
				}
			}
			break;

		case Info.FinishingPosition:
			if(player.HasCar)
			{
				if(EventConfig._ActiveGameMode == GameMode.Race)
				{
					// The stored position is zero-based, so one is added as in the postfix form.
					TextWidget.text = (player._FinishingPosition+1).ToString();
				}
				else
				{
					TextWidget.text = PracticeEventLogic.Instance.CarPosition(player).ToString();
				}
			}
			break;

		case Info.FinishingPosition_Postfix:
			if(player.HasCar)
			{
				if(EventConfig._ActiveGameMode == GameMode.Race)
				{
					// An unfinished racer shows a dash rather than an ordinal.
					if(player._Finished)
					{
						TextWidget.text = MathUtils.ToOrdinalString(player._FinishingPosition+1);
					}
					else
					{
						TextWidget.text = "-";
					}
				}
				else
				{
					TextWidget.text = MathUtils.ToOrdinalString(PracticeEventLogic.Instance.CarPosition(player));
				}
			}
			break;

		case Info.Standing:
			// Standing is shown as the ordinal of Standing plus one; e.g. 0 becomes the ordinal
			// for 1.
			TextWidget.text = MathUtils.ToOrdinalString(player._Standing + 1);
			break;
			
		case Info.Points:
			TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player._Points.ToString());
			break;

		case Info.GainedPoints:
			TextWidget.text = StringExtension.SetOrReplaceHashes(FormatString,player._GainedPoints.ToString());
			break;

		}
	}
	
}
