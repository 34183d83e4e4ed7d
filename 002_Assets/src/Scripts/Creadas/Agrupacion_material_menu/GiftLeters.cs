/*
 * Shows the six gift-letter slots, gift_letter0 to gift_letter5, from the user data in LocalInfo.
 * A slot shows its own letter when the user has it or when bee_letter_gift is empty. Otherwise it
 * shows the empty frame. Missing slots are skipped.
 */
using UnityEngine;

[System.Serializable]
public class GiftLeters : MonoBehaviour
{
	private LocalInfo info;
	
	public virtual void Start()
    {
		info = (GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo);
		paintLeters();
	}
	
	public virtual void paintLeters()
	{
		for (int i = 0; i < 6; i++) {
			Transform objGift = transform.FindChild("gift_letter" + i) ;
			if (objGift) {
				if (info.usuario.HasBeeLetter(i) != 0 || info.usuario.bee_letter_gift == string.Empty)
					(objGift.GetComponent(typeof(AnimacionSheet)) as AnimacionSheet).SetAnimation("week_letter_" + info.usuario.BeeLetterName(i));
				else
					(objGift.GetComponent(typeof(AnimacionSheet)) as AnimacionSheet).SetAnimation("week_letter_empty");
			}
		}
	}
}
