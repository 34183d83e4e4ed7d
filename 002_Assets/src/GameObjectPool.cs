/*
 * Serializable holder for a GameObject array and a current index into it.
 */
using System;
using UnityEngine;

[Serializable]
public class GameObjectPool
{
	public Int32 cur_index;	
	public GameObject[] pool;
	
	public GameObjectPool() { }
}
