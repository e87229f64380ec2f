/*
 * Runs a character-creation screen. Awake either loads the saved sex and name for the current
 * player slot or writes defaults for a new slot, spawns a preview avatar, and seeds the face, hair
 * and hair-color counters from PlayerPrefs. The button handlers step those counters, rebuild the
 * avatar through AvaterBuilder and save each change at once under keys ending in
 * GlobalParam.playerDataIndex. GlobalParam.WindowOpenFlg is shared state: while it is set, every
 * edit handler does nothing. OKButton and then YesButton fade the screen and load the Dungeon
 * scene two seconds later.
 */
using System.Text;
using UnityEngine;

public class UnitBuilDer : MonoBehaviour
{
	/// <summary>
	/// Spawn position and Euler rotation used for every preview avatar that ShowBaseAvater creates.
	/// </summary>
	public Vector3 avaterPos;
	/// <summary>
	/// The current preview instance, destroyed and replaced whenever ShowBaseAvater runs.
	/// </summary>
	private GameObject avater;
	public Vector3 avaterRotation;

	public UILabel nameLabel;
	private string unitName;

	public GameObject[] sexChangeButton;
	public GameObject CharaChangeWindow;
	public SoundController soundController;

	public Camera _camera;
	public ParticleSystem tapEffect;

	private string inputUnitName;
	/// <summary>
	/// Non-null only while a touch keyboard is open; Update polls it and clears it once input is
	/// done.
	/// </summary>
	private TouchScreenKeyboard keyboard;

	private int faceNum = 0;
	private int hearNum = 0;
	private int hearColorNum = 0;
	public UILabel faceLabel;
	public UILabel heirLabel;
	public UILabel heirColorLabel;
	/// <summary>
	/// True while zoomed in; SexChange reads it to move the camera to the new body's height.
	/// </summary>
	private bool CameraUP = false;
	public Camera mainCamera;
	public GameObject yesNoWindow;

	public GameObject blackFeed;

	// Use this for initialization
	void Awake () {

		// The fade overlay starts active; YesButton later plays its TweenAlpha in reverse.
		blackFeed.SetActive(true);
		soundController.CallBGMChange(0);

		// When this flag is set, the saved sex and name are read; otherwise defaults are written,
		// and only that path resets BGM and SE volume to 100.
		if(GlobalParam.prestageFlg){
			GlobalParam.playerSex = PlayerPrefs.GetInt("playerSex" + GlobalParam.playerDataIndex);
			unitName = PlayerPrefs.GetString("UnitName" + GlobalParam.playerDataIndex);

			// Sex 0 hides button 0 and shows button 1; SexChange keeps the same pairing.
			if(GlobalParam.playerSex == 0){
				sexChangeButton[0].SetActive(false);
				sexChangeButton[1].SetActive(true);
			}else{
				sexChangeButton[1].SetActive(false);
				sexChangeButton[0].SetActive(true);
			}
		}else{
			//プレイヤーデータが初めて作られた際は初期化する――――――

			sexChangeButton[0].SetActive(false);
			sexChangeButton[1].SetActive(true);

			PlayerPrefs.SetInt("playerSex" + GlobalParam.playerDataIndex,0);
			if(GlobalParam.langage == 0){
				PlayerPrefs.SetString("UnitName" + GlobalParam.playerDataIndex,"漫游者");
			}else{
				PlayerPrefs.SetString("UnitName" + GlobalParam.playerDataIndex,"漫游者");
			}
			// The name is read back after writing, so unitName matches the stored value.
			unitName = PlayerPrefs.GetString("UnitName" + GlobalParam.playerDataIndex);

			//またサウンド系は初めてのゲーム時のみ初期化する
			PlayerPrefs.SetFloat("BGMVol",100);
			PlayerPrefs.SetFloat("SEVol",100);

		}

		// Runs after playerSex is settled, because the prefab is chosen from it.
		ShowBaseAvater();

		nameLabel.text = unitName;

		// The counters start from the saved indices, so next and back step from the saved choice.
		faceNum = PlayerPrefs.GetInt("QuipedArmer0_" + GlobalParam.playerDataIndex);
		hearNum = PlayerPrefs.GetInt("QuipedArmer1_" + GlobalParam.playerDataIndex);
		hearColorNum = PlayerPrefs.GetInt("HeirColor" + GlobalParam.playerDataIndex);
		// Missing keys read as 0, so a new slot shows "Face-0", "Hair-0" and "Hair Color-0".
		faceLabel.text = "Face-" + PlayerPrefs.GetInt("QuipedArmer0_" + GlobalParam.playerDataIndex);
		heirLabel.text = "Hair-" + PlayerPrefs.GetInt("QuipedArmer1_" + GlobalParam.playerDataIndex);
		heirColorLabel.text = "Hair Color-" + PlayerPrefs.GetInt("HeirColor" + GlobalParam.playerDataIndex);
		
		// This window sets WindowOpenFlg, blocking every edit handler until CharaChangeYesButton
		// clears it.
		if(GlobalParam.prestageFlg){
			CharaChangeWindow.SetActive(true);
			GlobalParam.WindowOpenFlg = true;
		}
	}

	// Update is called once per frame
	void Update () {

		if(Input.GetMouseButtonDown(0))
		{

			// With the camera looking along world z, adding forward adds 1 to the screen point's
			// z, which ScreenToWorldPoint uses as the distance from the camera.
			Vector3 tapPos = _camera.ScreenToWorldPoint(Input.mousePosition + _camera.transform.forward * 1.0f);
			tapEffect.transform.position = tapPos;
			tapEffect.Emit(1);
			
		}

		if(keyboard != null){
			if(keyboard.done){
				// A name is accepted only if it is non-empty and at most 16 characters; otherwise
				// the old name stays. The keyboard is cleared either way, so each result is
				// handled once.
				if(keyboard.text != string.Empty){
					if(keyboard.text.Length <= 16){
						unitName = keyboard.text;
						nameLabel.text = unitName;
						PlayerPrefs.SetString("UnitName" + GlobalParam.playerDataIndex,unitName);
						inputUnitName = unitName;
					}
				}
				keyboard = null;
			}
		}
	}

	/// <summary>
	/// The keyboard opens with inputUnitName as its text (null until a name has been accepted) and
	/// the current name as placeholder; language 0 uses NamePhonePad, any other uses ASCIICapable.
	/// </summary>
	public void InputName(){
		soundController.SoundPlay(0);
		if(GlobalParam.langage == 0){
			keyboard = TouchScreenKeyboard.Open(inputUnitName,TouchScreenKeyboardType.NamePhonePad,true,false,false,false,unitName);
		}else{
			keyboard = TouchScreenKeyboard.Open(inputUnitName,TouchScreenKeyboardType.ASCIICapable,true,false,false,false,unitName);
		}
	}

	void ShowBaseAvater(){
		// Destroying the old avatar first keeps only one preview in the scene.
		if(avater != null)Destroy(avater);

		GameObject prefab;
		if(GlobalParam.playerSex == 0){
			prefab = Resources.Load ("Avater/Base/Player_men") as GameObject;			
			avater = Instantiate(prefab,avaterPos,Quaternion.Euler(avaterRotation));
			avater.GetComponent<AvaterBuilder>().AverterShow();
		}else{
			prefab = Resources.Load ("Avater/Base/Player_Garl") as GameObject;
			avater = Instantiate(prefab,avaterPos,Quaternion.Euler(avaterRotation));
			avater.GetComponent<AvaterBuilder>().AverterShow();
		}

		// Movement components are disabled so the preview stays in place and only plays Idle.
		avater.GetComponent<PlayerControoler>().enabled = false;
		avater.GetComponent<CharacterControoler>().enabled = false;
		avater.GetComponent<Animator>().Play ("Idle");
	}

	/// <summary>
	/// Toggles sex between 0 and 1, saves it, and rebuilds the avatar from the other prefab.
	/// </summary>
	public void SexChange(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			if(GlobalParam.playerSex == 0){
				GlobalParam.playerSex = 1;
				sexChangeButton[0].SetActive(true);
				sexChangeButton[1].SetActive(false);
			}else{
				GlobalParam.playerSex = 0;
				sexChangeButton[0].SetActive(false);
				sexChangeButton[1].SetActive(true);
			}
			PlayerPrefs.SetInt("playerSex" + GlobalParam.playerDataIndex,GlobalParam.playerSex);
			ShowBaseAvater();

			// When zoomed, the camera height follows the body: 1.69 for sex 0, 1.55 otherwise.
			if(CameraUP){
				float camPos;
				if(GlobalParam.playerSex == 0){
					camPos = 1.69f;
				}else{
					camPos = 1.55f;
				}
				mainCamera.gameObject.transform.position = new Vector3(mainCamera.gameObject.transform.position.x,camPos,mainCamera.gameObject.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Faces wrap within 0..4: next from 4 gives 0. Part slot 0 is the face.
	/// </summary>
	public void FaceNextButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			faceNum ++;
			if(faceNum > 4){
				faceNum = 0;
			}
			avater.GetComponent<AvaterBuilder>().InstanceAvater(0,faceNum);
			faceLabel.text = "Face-" + faceNum;
			PlayerPrefs.SetInt("QuipedArmer0_" + GlobalParam.playerDataIndex,faceNum);
		}
	}

	/// <summary>
	/// Back from 0 wraps to 4.
	/// </summary>
	public void FaceBackButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			faceNum --;
			if(faceNum < 0){
				faceNum = 4;
			}
			avater.GetComponent<AvaterBuilder>().InstanceAvater(0,faceNum);
			faceLabel.text = "Face-" + faceNum;
			PlayerPrefs.SetInt("QuipedArmer0_" + GlobalParam.playerDataIndex,faceNum);
		}
	}

	/// <summary>
	/// Hair uses part slot 1 and the same 0..4 wrap; ChangeHearColor runs after the new hair is
	/// built so the piece gets colored.
	/// </summary>
	public void HeirNextButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			hearNum ++;
			if(hearNum > 4){
				hearNum = 0;
			}
			avater.GetComponent<AvaterBuilder>().InstanceAvater(1,hearNum);
			heirLabel.text = "Hair-" + hearNum;
			PlayerPrefs.SetInt("QuipedArmer1_" + GlobalParam.playerDataIndex,hearNum);
			avater.GetComponent<AvaterBuilder>().ChangeHearColor();
		}
	}

	public void HeirBackButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			hearNum --;
			if(hearNum < 0){
				hearNum = 4;
			}
			avater.GetComponent<AvaterBuilder>().InstanceAvater(1,hearNum);
			heirLabel.text = "Hair-" + hearNum;
			PlayerPrefs.SetInt("QuipedArmer1_" + GlobalParam.playerDataIndex,hearNum);
			avater.GetComponent<AvaterBuilder>().ChangeHearColor();
		}
	}

	/// <summary>
	/// Hair colors wrap within 0..27: next from 27 gives 0. No part is rebuilt; the new index is
	/// saved before ChangeHearColor is called.
	/// </summary>
	public void HeirColorNextButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			hearColorNum ++;
			if(hearColorNum > 27){
				hearColorNum = 0;
			}
			heirColorLabel.text = "Hair Color-" + hearColorNum;
			PlayerPrefs.SetInt("HeirColor" + GlobalParam.playerDataIndex,hearColorNum);
			avater.GetComponent<AvaterBuilder>().ChangeHearColor();
		}
	}

	
	/// <summary>
	/// Back from 0 wraps to 27.
	/// </summary>
	public void HeirBackColorButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			hearColorNum --;
			if(hearColorNum < 0){
				hearColorNum = 27;
			}
			heirColorLabel.text = "Hair Color-" + hearColorNum;
			PlayerPrefs.SetInt("HeirColor" + GlobalParam.playerDataIndex,hearColorNum);
			avater.GetComponent<AvaterBuilder>().ChangeHearColor();
		}
	}

	/// <summary>
	/// Toggles between a wide view (orthographic size 1.2 at height 1.22) and a close view (size
	/// 0.5 at a sex-dependent height).
	/// </summary>
	public void CameraChange(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(0);
			if(CameraUP){
				CameraUP = false;
				mainCamera.orthographicSize = 1.2f;
				mainCamera.gameObject.transform.position = new Vector3(mainCamera.gameObject.transform.position.x,1.22f,mainCamera.gameObject.transform.position.z);
			}else{
				CameraUP = true;
				mainCamera.orthographicSize = 0.5f;
				float camPos;
				if(GlobalParam.playerSex == 0){
					camPos = 1.69f;
				}else{
					camPos = 1.55f;
				}
				mainCamera.gameObject.transform.position = new Vector3(mainCamera.gameObject.transform.position.x,camPos,mainCamera.gameObject.transform.position.z);
			}
		}
	}

	public void OKButton(){
		if(!GlobalParam.WindowOpenFlg){
			soundController.SoundPlay(1);
			// Setting the flag blocks every edit while the confirmation window is open.
			GlobalParam.WindowOpenFlg = true;
			yesNoWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Not guarded by WindowOpenFlg; it is reached from the confirmation window, which is open and
	/// holding the flag set.
	/// </summary>
	public void YesButton(){
		soundController.SoundPlay(1);
		avater.SetActive(false);
		blackFeed.GetComponent<TweenAlpha>().PlayReverse();
		GlobalParam.prestageFlg = false;
		// The two-second delay gives the reversed fade time to play before the scene loads.
		Invoke("SeanChange",2.0f);

		// Runs only the first time, while the marker key is missing; writing it skips this on
		// later confirmations.
		if(!PlayerPrefs.HasKey("OpningEvenEndFlg")){
			GetState.GameDataInstance();
			PlayerPrefs.SetString("OpningEvenEndFlg","trus");
		}
	}

	public void NoButton(){
		soundController.SoundPlay(2);
		GlobalParam.WindowOpenFlg = false;
		yesNoWindow.SetActive(false);

	}

	void SeanChange(){
		// The flag is cleared so it is not left set when the Dungeon scene loads.
		GlobalParam.WindowOpenFlg = false;
		Application.LoadLevel("Dungeon");
	}

	/// <summary>
	/// Closes the window Awake opens for an existing slot and releases the edit lock.
	/// </summary>
	public void CharaChangeYesButton(){
		soundController.SoundPlay(1);
		GlobalParam.WindowOpenFlg = false;
		CharaChangeWindow.SetActive(false);
	}
}
