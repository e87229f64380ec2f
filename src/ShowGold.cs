/*
 * Counts the on-screen gold and gem figures toward the GlobalParam totals over several frames
 * instead of jumping. Start seeds both display values from the totals, and Update advances
 * whichever one differs by one step per frame.
 */
using UnityEngine;

public class ShowGold : MonoBehaviour {

	double tmpGetGold;
	public UILabel getGoldLabel;
	public TweenScale goldSprite;

	int tmpGetGem;
	public UILabel fearyPointLabel;
	public TweenScale gemSprite;

	// Use this for initialization
	void Start () {

		tmpGetGold = GlobalParam.haveGold;
		getGoldLabel.text = GlobalParam.NumChangeString(tmpGetGold);

		tmpGetGem = GlobalParam.haveGem;
		fearyPointLabel.text = GlobalParam.NumChangeString(tmpGetGem);
	}

	void Update(){
		if(GlobalParam.haveGold != tmpGetGold){
			GetGoldCounter();
		}

		if(GlobalParam.haveGem != tmpGetGem){
			GetFearyPointCounter();
		}
	}

	/// <summary>
	/// The step grows with the gap but never exceeds it, so the count settles without overshoot: a
	/// gap of 350 moves 100, 100, 100, then by tens. Gaps under 1 snap, gaps of 10000 or more move
	/// a tenth of the gap, and decreases mirror this.
	/// </summary>
	void GetGoldCounter(){
		double mvgold = GlobalParam.haveGold - tmpGetGold;

		if(mvgold > 0) {
			if(mvgold < 1) {
				tmpGetGold = GlobalParam.haveGold;
			}else if(mvgold < 10){
				tmpGetGold += 1;
			}else if(mvgold < 100){
				tmpGetGold += 10;
			}else if(mvgold < 1000){
				tmpGetGold += 100;
			}else if(mvgold < 10000){
				tmpGetGold += 1000;
			}else {
				if(GlobalParam.haveGold - (tmpGetGold - (mvgold * 0.10f)) > 0) {
					tmpGetGold += (mvgold * 0.10f);
				}else{
					tmpGetGold += 10000;
				}

			}
		} else if(mvgold < 0) {
			if(mvgold > -1) {
				tmpGetGold = GlobalParam.haveGold;
			}else if(mvgold > -10){
				tmpGetGold -= 1;
			}else if(mvgold > -100){
				tmpGetGold -= 10;
			}else if(mvgold > -1000){
				tmpGetGold -= 100;
			}else if(mvgold > -10000){
				tmpGetGold -= 1000;
			}else {
				if(GlobalParam.haveGold - (tmpGetGold + (mvgold * 0.10f)) < 0) {
					tmpGetGold += (mvgold * 0.10f);
				}else{
					tmpGetGold -= 10000;
				}
			}
		}

		getGoldLabel.text = GlobalParam.NumChangeString(tmpGetGold);
	}


	void GetFearyPointCounter(){
		// Gem steps are 1, 5, 50, 500 or 5000, each no larger than the smallest gap in its range,
		// so the integer count lands exactly.
		var n = GlobalParam.haveGem - tmpGetGem;

		if(n > 0) {
			if(n < 10) {
				tmpGetGem += 1;
			} else if(n < 100) {
				tmpGetGem += 5;
			} else if(n < 1000) {
				tmpGetGem += 50;
			} else if(n < 10000) {
				tmpGetGem += 500;
			} else {
				tmpGetGem += 5000;
			}
		}else if(n < 0){
			if(n > -10) {
				tmpGetGem -= 1;
			} else if(n > -100) {
				tmpGetGem -= 5;
			} else if(n > -1000) {
				tmpGetGem -= 50;
			} else if(n > -10000) {
				tmpGetGem -= 500;
			} else {
				tmpGetGem -= 5000;
			}
		}

		fearyPointLabel.text = GlobalParam.NumChangeString(tmpGetGem);
	}
}
