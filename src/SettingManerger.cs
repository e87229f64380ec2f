/*
 * Holds the references other scripts reach through one shared instance: controllers, windows, HUD
 * widgets, prefabs and button colours. All of them are assigned from outside, and nothing is
 * created here. Floor and Pow only pass double values through to System.Math, so callers get no
 * rounding or clamping beyond what that library does.
 */
using UnityEngine;

// 各スクリプトが参照する設定・共有オブジェクト (tag "Setting")
public class SettingManerger : MonoBehaviour {

	public GameContorooler gameControoler;
	public PlayerControoler playerControoler;//GameContorooler.Awakeで登録
	public PetControoler petControoler;//PetControoler.SetSettingで登録
	public BattleControoler battleControoler;
	public BattleView battleView;
	public SoundController soundController;
	public TyutorealControoler tyutorealControoler;
	public YouseiWindow youseiWindow;
	public AdControoler adControoler;
	public MagicControoler magicControoler;
	public ArratWindow arratWindow;
	public PlayerSkillWindow playerSkillWindow;
	public SettingWindow settingWindow;
	public ObjectPool Pool;

	//敵のスロット(3体まで、ボスは0番)
	public EnemyControoler[] enemyControoler = new EnemyControoler[3];

	public GameObject magicButton;
	public GameObject autoButton;
	public GameObject[] bossBattleButton;//3: 0逃げる 1ボス挑戦 2通常戦闘中
	public GameObject counterChainObj;//TweenScale, TweenPosition
	public UILabel counterChainLabel;//TweenScale
	public UISlider bossHPBar;
	public UILabel bossHPBarLabel;
	public UILabel skillBage;
	public UILabel weaponBage;
	public GameObject flashEff;//TweenAlpha
	public GameObject[] adLoadObj;//2
	public GameObject magicCercle;//ParticleSystem

	//プレハブ
	public GameObject UpGreadLabel;
	public GameObject bossEnemyObj;
	public GameObject[] enemyObj;//6: MonstarDBData 列0の番号
	public GameObject[] MagicObj;//5: 魔法ID順
	public GameObject counterEff;
	public GameObject jumpAttackEff;
	public GameObject guardEff;
	public GameObject petSkillAttackEff;
	public GameObject dropGem;
	public GameObject torejyarBoxObj;//TorejyarBoxDell
	public GameObject prestagePowerEff;
	public GameObject prestagePowerEffInstanceObj;

	public Color ButtonEnableColor;
	public Color ButtonDisEnableColor;
	public Color ButtonActiveColor;

	/// <summary>
	/// Rounds toward negative infinity, so 2.7 gives 2 and -1.5 gives -2.
	/// </summary>
	public double Floor(double num){
		return System.Math.Floor(num);
	}

	/// <summary>
	/// Pow(10, 3) gives 1000, and a result too large for a double becomes positive infinity instead
	/// of throwing.
	/// </summary>
	public double Pow(double num, double p){
		return System.Math.Pow(num, p);
	}
}
