/*
 * Reuses instances of six prefabs instead of creating new ones for every hit, slash or coin. Each
 * InstangeObjN passes its own list index to Instange, which revives the first inactive instance or
 * instantiates a new one. Returning an object to the pool only means deactivating it. Types 0 and
 * 2 stay active until their owners call ObjDestroy1 or ObjDestroy3. Every other type is timed in
 * effTime, and Update deactivates it after effLifeTime seconds.
 */
using UnityEngine;
using System.Collections.Generic;

// よく使うオブジェクトのプール (1 ダメージテキスト, 2/5 斬撃, 3 ゴールド, 4/6 ヒット)
public class ObjectPool : MonoBehaviour {

	public GameObject instanceObj1;
	public GameObject instanceObj2;
	public GameObject instanceObj3;
	public GameObject instanceObj4;
	public GameObject instanceObj5;
	public GameObject instanceObj6;

	/// <summary>
	/// A list is created on the first request for its type, so a type that is never requested stays
	/// null.
	/// </summary>
	private List<GameObject>[] pool = new List<GameObject>[6];
	//エフェクトの戻り時間
	private Dictionary<GameObject,float> effTime = new Dictionary<GameObject,float>();
	private float effLifeTime = 1f;

	public GameObject InstangeObj1(Vector3 pos, Quaternion rot){ return Instange(0, instanceObj1, pos, rot); }
	public GameObject InstangeObj2(Vector3 pos, Quaternion rot){ return Instange(1, instanceObj2, pos, rot); }
	public GameObject InstangeObj3(Vector3 pos, Quaternion rot){ return Instange(2, instanceObj3, pos, rot); }
	public GameObject InstangeObj4(Vector3 pos, Quaternion rot){ return Instange(3, instanceObj4, pos, rot); }
	public GameObject InstangeObj5(Vector3 pos, Quaternion rot){ return Instange(4, instanceObj5, pos, rot); }
	public GameObject InstangeObj6(Vector3 pos, Quaternion rot){ return Instange(5, instanceObj6, pos, rot); }

	//ダメージテキスト
	public void ObjDestroy1(GameObject obj){
		obj.SetActive(false);
	}

	//ゴールド
	public void ObjDestroy3(GameObject obj){
		obj.SetActive(false);
	}

	GameObject Instange(int type, GameObject prefab, Vector3 pos, Quaternion rot){
		if(pool[type] == null){
			pool[type] = new List<GameObject>();
		}
		GameObject obj = null;
		foreach(GameObject o in pool[type]){
			if(!o.activeSelf){
				obj = o;
				break;
			}
		}
		if(obj == null){
			obj = Instantiate(prefab, pos, rot);
			pool[type].Add(obj);
		}else{
			obj.transform.position = pos;
			obj.transform.rotation = rot;
			obj.SetActive(true);
		}
		//エフェクトは再生後に戻す
		if(type != 0 && type != 2){
			// Assigning by key restarts the full one-second timer, even when a revived object
			// still had an entry pending.
			effTime[obj] = effLifeTime;
		}
		return obj;
	}

	void Update () {
		// The keys are copied first because entries are removed while the loop runs.
		List<GameObject> keys = new List<GameObject>(effTime.Keys);
		foreach(GameObject obj in keys){
			effTime[obj] -= Time.deltaTime;
			if(effTime[obj] <= 0){
				effTime.Remove(obj);
				obj.SetActive(false);
			}
		}
	}
}
