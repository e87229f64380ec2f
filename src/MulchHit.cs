using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MulchHit : MonoBehaviour {
	private CharacterControoler characterControoler;
	private EnemyControoler[] EnemyControoler;
	private float upDataTime;
	private int maxHitCount;
	private int hitCount;
	private int tmpTarget;
	private double damage;
	private int effectID;
	private bool NowEnemyOnlyFlg;//指定タイミングにいた敵だけにダメージを与えるフラグ
	public bool ObjDellFlg;//有効化すればヒット後に指定時間後にオブジェ消滅
	public int subEff = -1;
	public bool petFlg;

	/// <summary>
	/// マルチヒットさせる。
	/// </summary>
	/// <param name="_characterControoler">Character controoler.</param>
	/// <param name="_upDataTime">Up data time.</param>
	/// <param name="_maxHitCount">Max hit count.</param>
	/// <param name="_tmpTarget">Tmp target.</param>
	/// <param name="_damage">_damage.</param>
	/// <param name="_NowEnemyOnlyFlg">If set to <c>true</c> now enemy only flg.</param>
	public void StartMulChiHit(CharacterControoler _characterControoler,float _upDataTime,int _maxHitCount,int _tmpTarget,double _damage,int _effectID,bool _NowEnemyOnlyFlg){
		characterControoler = _characterControoler;
		upDataTime = _upDataTime;
		maxHitCount = _maxHitCount;
		tmpTarget = _tmpTarget;
		damage = _damage;
		effectID = _effectID;
		NowEnemyOnlyFlg = _NowEnemyOnlyFlg;
		// With tmpTarget -1 and the flag set, the enemy array is copied now, so later hits only
		// land on slots that still hold the same enemy object.
		if(NowEnemyOnlyFlg && tmpTarget == -1){//指定タイミングの敵のみ攻撃で、tmpTargetが個体起動指定の場合のみ。
			this.EnemyControoler = new EnemyControoler[characterControoler.setting.enemyControoler.GetLength(0)];
			for(int i = 0; i< characterControoler.setting.enemyControoler.GetLength(0);i++){
				this.EnemyControoler[i] = characterControoler.setting.enemyControoler[i];
			}
		}
		// The hit coroutine needs its parameters set first, and it reads the snapshot when
		// NowEnemyOnlyFlg is set with tmpTarget -1; a set target is hit as without the flag.
		StartCoroutine("MalchHitDo");
	}

	IEnumerator MalchHitDo(){
		while(true){
			if(hitCount < maxHitCount){
				if(NowEnemyOnlyFlg && tmpTarget == -1){
					for(int i = 0; i< characterControoler.setting.enemyControoler.GetLength(0);i++){
						// A slot whose enemy was replaced after the snapshot no longer matches and
						// gets no further hits.
						if(this.EnemyControoler[i] == characterControoler.setting.enemyControoler[i]){
							characterControoler.DoAttack(i,damage,effectID,subEff,petFlg);
						}
					}
				}else{
					characterControoler.DoAttack(tmpTarget,damage,effectID,subEff,petFlg);
				}
				hitCount++;
			}else if(ObjDellFlg){
				// After the last hit, particles stop looping so running ones can fade out, and the
				// object is destroyed two seconds later.
				ParticleSystem[] patticl = GetComponentsInChildren<ParticleSystem>();
				for(int i = 0; i < patticl.Length;i ++){
					patticl[i].loop = false;
				}
				Invoke("ObjDestroy",2f);
				StopCoroutine("MalchHitDo");
			}
			else{
				// Without ObjDellFlg only this component is removed and the GameObject stays.
				Destroy(this);
			}
			yield return new WaitForSeconds(upDataTime);
		}
	}

	void ObjDestroy(){
		Destroy(gameObject);
	}
}
