/*
 * Floating number taken from the pool: StartMove launches it according to moveType and schedules
 * Destroy, which hands it back through setting.Pool. Once BuffInstanse or DeBuffInstanse sets a
 * flag, Update adds a slowing drift up for buffs or down for debuffs.
 */
using UnityEngine;

public class DamageText : MonoBehaviour 
{	
	public int moveType;	
	public Color healColor;
	private bool buffFlg;
	private bool debuffFlg;
	/// <summary>
	/// Frames of drift left; each step shrinks as it counts down. Nothing in this class resets it
	/// or the flags.
	/// </summary>
	private int upCount = 60;
	public SettingManerger setting;

	public void StartMove()
	{
		switch(moveType)
		{
		case 0:
			{
				// Type 0 kicks the text up at 2 to 3.25 units per second and lets Rigidbody2D
				// gravity pull it back. Types 1 and 2 turn gravity off and rise steadily in the
				// heal color. Other moveType values schedule no Destroy.
				float moveX = Random.Range(-0.25f,0.25f);
				float moveY = Random.Range(2.0f,3.25f);
				
				GetComponent<Rigidbody2D>().velocity =(Vector2) new Vector3(moveX,moveY,0);				
				
				Invoke("Destroy",0.7f);
				break;				
			}
		case 1:
			{
				GetComponent<Rigidbody2D>().gravityScale = 0;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0,0.7f);
				GetComponent<TextMesh>().color = healColor;				
				
				Invoke("Destroy",1.0f);
				break;
			}
		case 2:
			{
				transform.position = new Vector3(transform.position.x , transform.position.y + 0.2f , transform.position.z );
				GetComponent<Rigidbody2D>().gravityScale = 0;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0,0.3f);
				GetComponent<TextMesh>().color = healColor;				
				
				Invoke("Destroy",1.5f);
				break;
			}
		}
	}
	void Update()
	{
		if(buffFlg)
		{
			upCount--;
			// At 60 fps the first frame moves 0.008 × 59 / 60, about 0.0079, and the step falls to
			// zero as upCount reaches 0.
			float y = 0.008f * upCount * Time.deltaTime;
			
			if(upCount > 0)
			{
				// ダメージが見えなくなるまで上にあげていく
				gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y + y , 0 );				
			}
			else
			{				
				// Once the count runs out, only z is forced to 0.
				gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y , 0 );				
			}			
		}
		else if(debuffFlg)
		{
			
			upCount--;
			float y = 0.015f * upCount * Time.deltaTime;
			
			if(upCount > 0)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y - y , 0 );				
			}
			else
			{				
				gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y , 0 );				
			}						
		}
	}
	public void BuffInstanse()
	{
		gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y, 0 );
		buffFlg = true;
	}
	public void DeBuffInstanse()
	{
		// Starts 0.15 higher because the debuff drift moves down.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x , gameObject.transform.position.y + 0.15f, 0 );
		debuffFlg = true;
	}
	void Destroy()
	{
		setting.Pool.ObjDestroy1(gameObject);
	}
}
