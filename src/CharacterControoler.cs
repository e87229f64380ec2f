/*
 * Applies a character's hit to one enemy slot or, with target -1, to every occupied slot whose
 * stanbyFlg is set. Attack is scaled by the burst key, the counter chain, critical multipliers, an
 * instant-kill roll and a quarter-HP floor. For each hit it has BattleView show the effect and
 * number before calling the enemy's SetDamage.
 */
using UnityEngine;

// キャラの戦闘計算処理
public class CharacterControoler : MonoBehaviour 
{	
	public int dataIndex;	
	public int posDataIndex;
	public SettingManerger setting;
	bool deadFlg = false;

	// Use this for initialization
	void Start()
	{
		setting = GameObject.FindWithTag("Setting").GetComponent<SettingManerger>();
	}
	
	//自身から攻撃する
	public void DoAttack(int _tmpTarget,double atk,int effectID,int subEffID,bool petFlg)
	{	
		// The mere presence of the DamageBurstTime key adds 20%, whatever its stored value.
		if(PlayerPrefs.HasKey("DamageBurstTime")){
			atk *= 1.2d;
		}

		if(GlobalParam.counterChain > 0 && subEffID != 3){
			// The bonus is chain times a percentage from skill row 8: column 3 plus column 4 for
			// each Abirty8 level above 1. Chain 2 with 5 + 1*(3-1) = 7 adds 14%. subEffID 3 gets
			// no bonus.
			atk += atk * GlobalParam.counterChain * (SkillData.SkillDatas[8,3] + SkillData.SkillDatas[8,4]*(PlayerPrefs.GetInt("Abirty8")-1)) / 100d;
		}
		// 召喚は強制全体
		if(_tmpTarget == -1)
		{
			for(int i = 0;i < setting.enemyControoler.GetLength(0) ; i++)
			{
				if(setting.enemyControoler[i] != null)
				{
					if(setting.enemyControoler[i].stanbyFlg)
					{
						bool _criticalFlg = false;					
						double _atk = atk;						
						int _effectID = effectID;
						_criticalFlg = BattleFanction.CheckCritical(petFlg);
						
						// The int cast truncates the multiplier: abirtyBunas[12] of 250 gives 10 +
						// 2.5, which becomes 12. Non-pet hits with subEffID other than 1 start
						// from 4, giving 6.
						if(_criticalFlg)
						{									
							if(petFlg){
								_atk *= (int)(10f + GlobalParam.abirtyBunas[37] / 100.0f);									
							}else{
								if(subEffID == 1){
									_atk *= (int)(10f + GlobalParam.abirtyBunas[12] / 100.0f);								

								} else {
									_atk *= (int)(4f + GlobalParam.abirtyBunas[12] / 100.0f);
								}

							}
						}
						if(GlobalParam.abirtyBunas[31] > 0)
						{
							if(!petFlg)
							{
								if(Random.Range(0,10000) < GlobalParam.abirtyBunas[31])
								{
									if(!GlobalParam.bossFlg){
										// Instant kill: the damage becomes the target's full
										// MaxHP, and it never applies during boss fights. The
										// chance is abirtyBunas[31] out of 10000.
										_atk = setting.enemyControoler[i].MaxHP;					
										_effectID = 2;
									}
								}										
							}
						}

						// With any prestige bonus, damage is raised to at least a quarter of
						// MaxHP. This runs after the instant-kill, so it never lowers that.
						if(PlayerPrefs.GetInt("PrestageBunasNum") > 0){

							if(_atk < setting.enemyControoler[i].MaxHP / 4){
								_atk = setting.enemyControoler[i].MaxHP / 4;
							}

						}

						setting.battleView.ShowDamageEffect(i,_effectID,_atk,subEffID,_criticalFlg);
						setting.enemyControoler[i].SetDamage(_atk);
					}
				}
			}
		}
		else
		{
			// Single-target hits skip the instant-kill roll and the quarter-HP floor, and every
			// non-pet critical uses base 10.
			if(setting.enemyControoler[_tmpTarget] != null)
			{
				if(setting.enemyControoler[_tmpTarget].stanbyFlg)
				{
					double _atk = atk;
					bool _criticalFlg = false;
					
					_criticalFlg = BattleFanction.CheckCritical(petFlg);
					
					if(_criticalFlg)
					{

						if(petFlg){
							_atk *= (int)(10f + GlobalParam.abirtyBunas[37] / 100.0f);
						}else{
							_atk *= (int)(10f + GlobalParam.abirtyBunas[12] / 100.0f);
						}
					}
					
					setting.battleView.ShowDamageEffect(_tmpTarget,effectID,_atk,subEffID,_criticalFlg);
					setting.enemyControoler[_tmpTarget].SetDamage(_atk);
				}			
			}
		}
	}	
}
