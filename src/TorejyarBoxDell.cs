/*
 * Tosses the object upward, then after two seconds plays its scale tween, adds one to HaveTorejyar
 * and destroys itself.
 */
using UnityEngine;

public class TorejyarBoxDell : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody>().velocity = new Vector3(0, 6, 0);
		Invoke("DellObj", 2);
	}

	void DellObj(){
		GetComponent<TweenScale>().PlayForward();
		PlayerPrefs.SetInt("HaveTorejyar", PlayerPrefs.GetInt("HaveTorejyar") + 1);
		Destroy(gameObject,0.5f);
	}
}
