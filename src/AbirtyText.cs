/*
 * Turns an ability ID and its raw value into one line of label text, which AddEffectWindow appends
 * for each non-zero entry of GlobalParam.abirtyBunas. Depending on the ID, the value is shown as
 * given or rescaled. It is wrapped in [ffee88]...[-] so the label draws the number in a highlight
 * colour. An ID outside 0 to 41 matches no case and gives an empty string.
 */
using UnityEngine;

public class AbirtyText : MonoBehaviour {


	/// <summary>
	/// The caller shown passes an int from GlobalParam.abirtyBunas, so koukaNum holds a whole
	/// number, and only the divisions below produce fractions. The value is printed with float's
	/// default ToString, so 25 prints as 25 and 2.5 as 2.5.
	/// </summary>
	public static string BuildAbirtyText(int ID, float koukaNum){
		string str = string.Empty;
		// langage selects between two switches that hold the same text for each ID, so a change to
		// any wording or scaling has to be made in both to keep them in step.
		if(GlobalParam.langage==0){
			switch(ID){
			case 0:
			// IDs 0 to 4 print the value unchanged: 15 becomes +15%.
			str="攻击力 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 1:
			str="[ffee88]-"+koukaNum+"%[-] 消耗魔力";
			break;
			case 2:
			str="火焰攻击力 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 3:
			str="魔法值上限 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 4:
			str="魔法充能时间 [ffee88]-"+koukaNum+"%[-]";
			break;
			case 5:
			// IDs 5 to 10 hold the value in hundredths of a percent: 250 / 100f prints as +2.5%.
			str="所有黄金 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 6:
			str="怪物金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 7:
			str="Boss金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 8:
			str="宝箱怪金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 9:
			str="宝箱怪几率 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
					case 10:
			str="[ffee88]"+(koukaNum/100f)+"%[-] 几率金币获取翻 [ffee88]10[-] 倍";
			break;
			case 11:
			str="攻击力 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 12:
			// Critical damage uses tenths: 150 / 10f prints +15%. ID 37 uses the same scale.
			str="暴击伤害 [ffee88]+"+(koukaNum/10f+"%[-]");
			break;
			case 13:
			// Critical rate is in hundredths, as are IDs 21, 30 and 31: 50 prints +0.5%.
			str="暴击率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 14:
			str="反击伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 15:
			str="剑技伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 16:
			str="护甲效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 17:
			str="护手效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 18:
			str="腿甲效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 19:
			str="战靴效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 20:
			str="魔法石 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 21:
			str="魔法石掉率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 22:
			str="武器效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 23:
			str="玩家升级花费 [ffee88]-"+(koukaNum+"%[-]");
			break;
			case 24:
			// This value is shown in seconds rather than as a percentage.
			str="Boss战时间 [ffee88]+"+(koukaNum+"sec.[-]");
			break;
			case 25:
				str="压制力 [ffee88]+"+(koukaNum+"%[-]");
				break;
			case 26:
			str="迷你龙伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 27:
			str="迷你龙超级火焰伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 28:
			str="迷你龙技能充能时间 [ffee88]-"+(koukaNum+"%[-]");
			break;
			case 29:
			str="[ffee88]+"+(koukaNum+"%[-] 挂机金币获取增加");
					break;
			case 30:
			str="迷你龙暴击率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 31:
			str="[ffee88]"+(koukaNum/100f)+"%[-] 几率一击必杀非BOSS怪物";
			break;
			case 32:
			// The value is divided by 100 but printed without a percent sign, so 150 shows as 1.5
			// per kill.
			str="魔力回复 [ffee88]"+(koukaNum/100f)+"[-] 每杀死一个怪物";
			break;
			case 33:
			str="魔法效果持续时间 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 34:
			str="每次完美躲避和完美格挡，反击攻击力增加 [ffee88]"+(koukaNum+"%[-]");
			break;
			case 35:
			str="自动反击 [ffee88]"+(koukaNum+"[-] 次每分钟");
					break;
			case 36:
			str="最大加速时间 [ffee88]+"+(koukaNum+" sec.[-]");
					break;
			case 37:
			str="迷你龙暴击伤害 [ffee88]+"+(koukaNum/10f+"%[-]");
					break;
			case 38:
			str="普通攻击伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 39:
				// The value is a level turned into a multiplier that starts at 6 and grows by 3
				// per level: 1 gives 6, and 3 gives 12.
				str="迷你龙造成 [ffee88]"+(6f+(koukaNum-1f)*3f)+"[-] 倍普通攻击伤害每6次攻击";
					break;
			case 40:
				// This is a plain count added to a level cap, with no scaling and no percent sign.
				str="剑技等级上限 [ffee88]+"+(koukaNum+"[-]");
					break;
			case 41:
		str="剑攻击伤害增加 [ffee88]"+(koukaNum+"%[-] 所有火焰攻击");
					break;
			}
		}else{
			switch(ID){
			case 0:
			str="攻击力 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 1:
			str="[ffee88]-"+koukaNum+"%[-] 消耗魔力";
			break;
			case 2:
			str="火焰攻击力 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 3:
			str="魔法值上限 [ffee88]+"+koukaNum+"%[-]";
			break;
			case 4:
			str="魔法充能时间 [ffee88]-"+koukaNum+"%[-]";
			break;
			case 5:
			str="所有黄金 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 6:
			str="怪物金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 7:
			str="Boss金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 8:
			str="宝箱怪金币 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
			case 9:
			str="宝箱怪几率 [ffee88]+"+(koukaNum/100f)+"%[-]";
			break;
					case 10:
			str="[ffee88]"+(koukaNum/100f)+"%[-] 几率金币获取翻 [ffee88]10[-] 倍";
			break;
			case 11:
			str="攻击力 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 12:
			str="暴击伤害 [ffee88]+"+(koukaNum/10f+"%[-]");
			break;
			case 13:
			str="暴击率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 14:
			str="反击伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 15:
			str="剑技伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 16:
			str="护甲效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 17:
			str="护手效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 18:
			str="腿甲效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 19:
			str="战靴效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 20:
			str="魔法石 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 21:
			str="魔法石掉率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 22:
			str="武器效果 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 23:
			str="玩家升级花费 [ffee88]-"+(koukaNum+"%[-]");
			break;
			case 24:
			str="Boss战时间 [ffee88]+"+(koukaNum+"sec.[-]");
			break;
				case 25:
				str="压制力 [ffee88]+"+(koukaNum+"%[-]");
				break;
			case 26:
			str="迷你龙伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 27:
			str="迷你龙超级火焰伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 28:
			str="迷你龙技能充能时间 [ffee88]-"+(koukaNum+"%[-]");
			break;
			case 29:
			str="[ffee88]+"+(koukaNum+"%[-] 挂机金币获取增加");
					break;
			case 30:
			str="迷你龙暴击率 [ffee88]+"+(koukaNum/100f+"%[-]");
			break;
			case 31:
			str="[ffee88]"+(koukaNum/100f)+"%[-] 几率一击必杀非BOSS怪物";
			break;
			case 32:
			str="魔力回复 [ffee88]"+(koukaNum/100f)+"[-] 每杀死一个怪物";
			break;
			case 33:
			str="魔法效果持续时间 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 34:
			str="每次完美躲避和完美格挡，反击攻击力增加 [ffee88]"+(koukaNum+"%[-]");
			break;
			case 35:
			str="自动反击 [ffee88]"+(koukaNum+"[-] 次每分钟");
					break;
			case 36:
			str="最大加速时间 [ffee88]+"+(koukaNum+" sec.[-]");
					break;
			case 37:
			str="迷你龙暴击伤害 [ffee88]+"+(koukaNum/10f+"%[-]");
					break;
			case 38:
			str="普通攻击伤害 [ffee88]+"+(koukaNum+"%[-]");
			break;
			case 39:
				str="迷你龙造成 [ffee88]"+(6f+(koukaNum-1f)*3f)+"[-] 倍普通攻击伤害每6次攻击";
				break;
			case 40:
				str="剑技等级上限 [ffee88]+"+(koukaNum+"[-]");
					break;
			case 41:
		str="剑攻击伤害增加 [ffee88]"+(koukaNum+"%[-] 所有火焰攻击");
					break;
			}
		}
		// This stays empty when no case matched the ID.
		return str;
	}
	
}
