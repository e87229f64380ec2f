/*
 * Dresses an avatar from saved equipment. AverterShow reads the equipped ID for each of seven part
 * slots from PlayerPrefs, keyed by slot and player data index, and passes it to InstanceAvater.
 * InstanceAvater loads a material from Resources by sex, slot and ID, enables only the matching
 * mesh in that slot's array and assigns the material to it. Hair colour is then tinted from a
 * saved colour index.
 */
using UnityEngine;

public class AvaterBuilder : MonoBehaviour {

	public GameObject avetarObj;
	public Material avaterPartMaterial;

	public GameObject[] FootObj;
	public GameObject[] HeiarObj;
	public GameObject[] HeadObj;
	public GameObject[] BodyObj;
	public GameObject[] HandObj;
	public GameObject[] PantsObj;
	public GameObject[] WeaponObj;
	
	public Color[] color;

	public void AverterShow(){

		// Slots 0, 1 and 6 use the stored value directly as the mesh index; slots 2 to 5 use it as
		// a row of ItemData.ArmarDatas and take column 0 of that row.
		for(int i=0;i<7;i++){
				if(i==6){
					InstanceAvater(i,PlayerPrefs.GetInt("QuipedArmer"+i+"_"+GlobalParam.playerDataIndex));
				}else if(i<2){
					InstanceAvater(i,PlayerPrefs.GetInt("QuipedArmer"+i+"_"+GlobalParam.playerDataIndex));
				}else{
					InstanceAvater(i,ItemData.ArmarDatas[PlayerPrefs.GetInt("QuipedArmer"+i+"_"+GlobalParam.playerDataIndex),0]);
				}
				// Runs only after the hair material has been assigned, because InstanceAvater
				// replaces the material that this colour is applied to.
				if(i==1){
					ChangeHearColor();
				}
	
		}
	}

	public void ChangeHearColor() {
			HeiarObj [PlayerPrefs.GetInt ("QuipedArmer1_"+GlobalParam.playerDataIndex)].GetComponent<SkinnedMeshRenderer> ().material.color = color [PlayerPrefs.GetInt ("HeirColor"+GlobalParam.playerDataIndex)];
	}

	public void InstanceAvater(int kind,int ID) {
		string objName;
		if(GlobalParam.playerSex==0){
			 objName="Avater/Material/00/Blade_warrior_";
		}else{
				objName="Avater/Material/01/Blade_girl_";
		}

		GameObject[] kobj;
		switch(kind){
				case 0:
					kobj = HeadObj;
					objName+="Face_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;
				
				case 1:
					kobj = HeiarObj;
					objName+="Hair_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;

				
				case 2:
					kobj =  BodyObj;
					objName+="Body_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;

				
				case 3:
					kobj = HandObj;
					objName+="Gloves_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;

				
				case 4:
					kobj = PantsObj;
					objName+="Trousers_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;

			
				case 5:
					kobj =  FootObj;
					objName+="Boots_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;
				
				case 6:
					kobj =  WeaponObj;
					// Weapon materials ignore sex and sit in their own folder, so the prefix is
					// replaced rather than appended.
					objName="Avater/Material/Weapon/Blade_weapon_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;

				default:
					kobj =  WeaponObj;
					objName+="Boots_T0"+ID;
					avaterPartMaterial = Resources.Load(objName) as Material;
					break;
		}

		// Every entry except the one at ID is hidden and loses its material; an ID outside the
		// array leaves them all hidden.
		for(int i=0;i<kobj.GetLength(0);i++){
				if(i==ID){
					kobj[i].SetActive(true);
					kobj[i].GetComponent<SkinnedMeshRenderer>().material=avaterPartMaterial;
				}else{
					kobj[i].SetActive(false);
					kobj[i].GetComponent<SkinnedMeshRenderer>().material=null;
				}
				
		}
	}

}
