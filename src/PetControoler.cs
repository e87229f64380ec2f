/*
 * Drives the pet's attacks during battle steps while no menu is open. Update counts down a timer,
 * and PetAttack aims at the first non-null enemy with stanbyFlg set, playing the bite and flying
 * the attack effect. HideNormalAttackEff then applies damage through DoAttack and hides the
 * effect. When PlayerPrefs has PlayerSkill0, every sixth bite becomes a skill attack dealt through
 * a spawned MulchHit.
 */
using UnityEngine;

public class PetControoler : MonoBehaviour {
	private Animation dragomnAnimation;
	private CharacterControoler characterControoler;
	private float attackAddTime;
	private double atk;
	public GameObject normalAttackEff;
	public TweenPosition normalAttackTween;
	private int target;
	private int attackCount;
	private bool SkillAttackFlg;

	void Start () {
		dragomnAnimation = GetComponent<Animation>();
		characterControoler = GetComponent<CharacterControoler>();
		SetPerPAram();
		// Registration waits 0.01 s, so setting.petControoler stays unset until then.
		Invoke("SetSetting",0.01f);
	}

	void SetSetting(){
		characterControoler.setting.petControoler = this;
	}

	public void SetPerPAram(){
		atk = GetState.GetPetATK(PlayerPrefs.GetInt("PetLevel" + GlobalParam.petID));
	}

	void Update () {
		if(!GlobalParam.openMenuButtonFlg){
			if(GlobalParam.nowStep == GlobalParam.STEP.BOSSBATTLE || GlobalParam.nowStep == GlobalParam.STEP.NORMALBATTLE){
				attackAddTime -= Time.deltaTime;
				if(GlobalParam.PetBustBunas > 0){
					// With the bonus the timer falls 2.5 times as fast, so a PetAttackTime of 5 s
					// fires every 2 s.
					attackAddTime -= Time.deltaTime * 1.5f;
				}
				if(attackAddTime < 0){
					attackAddTime = GlobalParam.PetAttackTime;
					PetAttack();
				}
			}
		}
	}

	void PetAttack(){
		for(int i = 0; i < characterControoler.setting.enemyControoler.GetLength(0);i++){
			// If no enemy qualifies, nothing happens, but the timer has already been reset.
			if(characterControoler.setting.enemyControoler[i] != null && characterControoler.setting.enemyControoler[i].stanbyFlg){
				target = i;
				ShowNormalAttackEff();
				break;
			}
		}
	}

	void ShowNormalAttackEff(){
		dragomnAnimation.Play("bite");
		if(GlobalParam.PetBustBunas > 0){
			Invoke("PlayIdel",0.3f);
		}else{
			Invoke("PlayIdel",0.8f);
		}

		if(PlayerPrefs.HasKey("PlayerSkill0")){
			attackCount++;
		}
		normalAttackEff.SetActive(true);
		// This bite flies to a fixed point instead of an enemy, and DoAttack reads SkillAttackFlg
		// later.
		if(attackCount >= 6){
			normalAttackTween.ResetToBeginning();
			normalAttackTween.to = new Vector3(0.8f,0,4.5f);
			normalAttackTween.Play();
			SkillAttackFlg = true;
			attackCount = 0;
		}else{
			normalAttackTween.ResetToBeginning();
			normalAttackTween.to = characterControoler.setting.enemyControoler[target].centerPos;
			normalAttackTween.Play();
		}
		characterControoler.setting.soundController.SoundPlay(16);
	}

	void PlayIdel(){
		dragomnAnimation.Play("idle");
	}

	void DoAttack(){
		double _atk = atk;
		if(GlobalParam.PetBustBunas > 0){
			_atk *= 1 + GlobalParam.PetBustBunas;
		}

		if(SkillAttackFlg){
			SkillAttackFlg = false;
			// For example, atk 100 with no burst and a PlayerSkill0 of 3 gives 100 × 2 × 6 = 1200,
			// and an abirtyBunas[27] of 10 adds 120.
			_atk = _atk * (1 + (PlayerPrefs.GetInt("PlayerSkill0") - 1) * 0.5d) * 6;
			_atk += _atk * GlobalParam.abirtyBunas[27] / 100;
			GameObject skillObj = Instantiate(characterControoler.setting.petSkillAttackEff,normalAttackEff.transform.position,characterControoler.setting.petSkillAttackEff.transform.rotation);
			MulchHit mulchHit = skillObj.AddComponent<MulchHit>();
			mulchHit.StartMulChiHit(characterControoler,0.1f,1,-1,_atk,1,false);
			// Setting ObjDellFlg after the start still works. The first hit runs inside
			// StartMulChiHit, and the flag is read 0.1 s later, when the finished object stops its
			// particles looping and destroys itself after 2 s.
			mulchHit.ObjDellFlg = true;
			characterControoler.setting.soundController.SoundPlay(18);
		}else{
			characterControoler.DoAttack(target,_atk,1,-1,true);
		}
	}

	public void HideNormalAttackEff(){
		DoAttack();
		normalAttackEff.SetActive(false);
	}

	//ターンアビリティ用設定変更
	public void StartPetBurst(){
		normalAttackTween.duration = 0.5f;
		GetComponent<TweenScale>().PlayForward();
	}

	//ターンアビリティ用設定変更終了
	public void EndPetBurst(){
		normalAttackTween.duration = 1;
		GetComponent<TweenScale>().PlayReverse();
	}
}
