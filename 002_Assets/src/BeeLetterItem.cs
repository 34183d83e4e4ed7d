/*
 * Picks a random bee letter from 0 to 5 that the user still lacks and shows its animation.
 * Destroys itself when no LocalInfo exists or all letters are owned.
 */
using UnityEngine;

[System.Serializable]
public class BeeLetterItem : MonoBehaviour {
	public int selected_letter = -1;

	void Start () {
		LocalInfo info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if(info && !info.usuario.HasAllBeeLetters()) {
			do {
				selected_letter = Random.Range(0, 6);
			} while(info.usuario.HasBeeLetter(selected_letter) != 0);
			((AnimacionSheet)GetComponent(typeof(AnimacionSheet))).SetAnimation("item_week_letter_"+info.usuario.BeeLetterName(selected_letter));
		}
		else
			GameObject.Destroy(gameObject);
	}
}
