/*
 * Plays sound effects on the first AudioSource and music on the second. Each is scaled by its
 * 0-100 volume in PlayerPrefs, so a stored 100 plays at 1.0.
 */
using UnityEngine;

// 効果音とBGM (AudioSourceを2つ：0 効果音, 1 BGM)
public class SoundController : MonoBehaviour {

	public AudioClip[] se;//43
	public AudioClip[] bgm;//4
	private AudioSource seSource;
	private AudioSource bgmSource;

	/// <summary>
	/// Runs on the first call only, and needs at least two AudioSource components on this object.
	/// </summary>
	void GetSource(){
		if(seSource == null){
			AudioSource[] sources = GetComponents<AudioSource>();
			seSource = sources[0];
			bgmSource = sources[1];
		}
	}

	public void SoundPlay(int num){
		GetSource();
		seSource.PlayOneShot(se[num], PlayerPrefs.GetFloat("SEVol") / 100f);
	}

	public void CallBGMChange(int num){
		GetSource();
		bgmSource.Stop();
		bgmSource.clip = bgm[num];
		bgmSource.volume = PlayerPrefs.GetFloat("BGMVol") / 100f;
		bgmSource.Play();
	}

	public void CallBGMStop(){
		GetSource();
		bgmSource.Stop();
	}
}
