/*
 * Holds the serializable settings for one timed effect (prefab, position, rotation, scale, sorting
 * layer and order, plus editor foldout flags) and a comparer that orders such entries by
 * m_fTimeSec, placing null entries after all others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class EffectData {
	
	public bool m_bFoldoutOpen = true;
	
	public float m_fTimeSec;

	public bool m_bTransformFoldout = true;
	public GameObject m_goEffect;
	public Vector3 m_goPos = new Vector3(0f, 0f, 0f);
	public Vector3 m_goRotation = new Vector3(0f, 0f, 0f);
	public Vector3 m_goScale = new Vector3(1f, 1f, 1f);
	
	public bool m_bSortingFoldout = true;
	public int m_SortingLayerID;
	public int m_SortingOrder;
	
	
};



public class Comp : IComparer<EffectData>
{
	public int Compare(EffectData x, EffectData y ){
		if( x == null )
		{
			if( y == null )
			{
				//両方nullの時は同価値.
				return 0;
			}
			//xがnullでyがnullでない場合xが大きい.
			return 1;
		}else{
			if( y == null )
			{
				//xがnullでなくてyがnullの場合yが大きい.
				return -1;
			}
		}
		
		// CompareTo yields an int that is held as a float and then reduced to -1, 0 or 1; for
		// example times 2.0 and 1.5 give 1, so an ascending sort puts the 1.5 entry first.
		float retval = x.m_fTimeSec.CompareTo(y.m_fTimeSec);
		
		if( retval > 0 )
		{
			return 1;
		}
		if( retval < 0 )
		{
			return -1;
		}
		return 0;
	}
}
