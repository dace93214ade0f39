using System;
using System.Collections.Generic;


/// <summary>
/// Orders sent to groups of monsters.
/// </summary>
public class AIOrder
{
    // AI 명령에 사용하는 명령 타입
    public enum Type
    {
		SelectPhaseOfAIComponent 	= 1,  // AI Component 의 phase action script 를 사용
		UseSkill					= 2,  // 별도의 skill 을 사용 명령
    }
	
	// if mobGroupId parameter value is less than 0, Apply to all monsters in the stage
	public static void OrderToMobGroup(AIOrder.Type orderType, int mobGroup, int param) 
	{
		List<AI> ais = LevelManager.Instance.GetMonsterAIList();
		if(ais == null) return;
		
		switch(orderType)
		{
		case AIOrder.Type.SelectPhaseOfAIComponent:
			for(int index = 0;index < ais.Count;++index)
			{
				AI ai = ais[index];
				
				// Dead or null monsters and ones outside the group are skipped.
				if(!CanReceiveOrder(ai, mobGroup)) continue;
				
				if(ai.CustomAIComponent != null)
					ai.CustomAIComponent.SelectPhaseWithPhaseIndex(param);
			}
			break;
		case AIOrder.Type.UseSkill:
			for(int index = 0;index < ais.Count;++index)
			{
				AI ai = ais[index];
				
				if(!CanReceiveOrder(ai, mobGroup)) continue;
				
				ai.UseSkill(param, false);
			}
			break;
		}
	}
	
	static bool CanReceiveOrder(AI _ai, int mobGroupId) 
	{
		if(_ai != null && !_ai.IsDead()) 
			if(mobGroupId < 0 || mobGroupId == _ai.MobGroupId)
				return true;
		
		return false;
	}

	// 인자값 파싱
    public static bool ParseWithSignalString(string signalParam, ref AIOrder.Type orderType, ref int param1, ref int param2)
    {
        // Format is "type-param1-param2"; needs at least three parts, extra parts are ignored, and
        // non-numbers throw.
        string[] param = { "-" };

        string[] splitArr = signalParam.Split(param, StringSplitOptions.RemoveEmptyEntries);
        if (splitArr.Length >= 3)
        {
            orderType = (AIOrder.Type)Convert.ToInt32(splitArr[0]);
            param1 = Convert.ToInt32(splitArr[1]);
            param2 = Convert.ToInt32(splitArr[2]);

            return true;
        }

        return false;

    }

}
