/*
 * Drives one toggle entry in a friend-selection list. Each click flips whether the friend name in
 * amigo is held in the shared seleccionados collection of a MainMenuFacebook found three levels
 * up. It also swaps the textures of this object, its bt_text child and the sibling item_fondo to
 * match. Awake swaps in localized label textures, Start resolves the Button and menu references,
 * and OnEnable rebuilds the visuals from current list membership.
 */
using System;

[Serializable]
public class MenuFbSelFriend : ButtonCallback
{
	public string amigo;

	public bool invitar;

	private Button button;

	private MainMenuFacebook invitaciones;

	public UnityEngine.Texture2D imgA;

	public UnityEngine.Texture2D bg_A;

	public UnityEngine.Texture2D imgB;

	public UnityEngine.Texture2D bg_B;

	public MenuFbSelFriend()
	{
		this.invitar = true;
	}

	public override void Awake()
	{
		LocalInfo localInfo = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		if (localInfo)
		{
			// Looks for Localization/<idioma>/<texture name>_<idioma>; a texture is replaced only
			// when that resource exists, otherwise the inspector-assigned one stays.
			if (UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Localization/", localInfo.idioma), "/"), this.imgA.name), "_"), localInfo.idioma)))
			{
				this.imgA = (UnityEngine.Texture2D)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Localization/", localInfo.idioma), "/"), this.imgA.name), "_"), localInfo.idioma), typeof(UnityEngine.Texture2D));
			}
			if (UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Localization/", localInfo.idioma), "/"), this.imgB.name), "_"), localInfo.idioma)))
			{
				this.imgB = (UnityEngine.Texture2D)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Localization/", localInfo.idioma), "/"), this.imgB.name), "_"), localInfo.idioma), typeof(UnityEngine.Texture2D));
			}
			// The entry first shows imgA, the unselected label, until OnEnable or click runs.
			if (this.imgA)
			{
				((UnityEngine.Component)this).renderer.material.mainTexture = this.imgA;
			}
		}
	}

	public override void click()
	{
		this.invitar = !this.invitar;
		// Matching entries are removed before the new state is applied, so the push below re-adds
		// a single existing entry instead of stacking a second copy.
		for (int i = 0; i < ((System.Collections.CollectionBase)this.invitaciones.seleccionados).Count; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)this.invitaciones.seleccionados[i], (object)this.amigo))
			{
				((System.Collections.CollectionBase)this.invitaciones.seleccionados).RemoveAt(i);
			}
		}
		// True means selected: button.imgB, the imgB label and the bg_A background; false uses
		// imgA, imgA and bg_B.
		if (this.invitar)
		{
			((UnityEngine.Component)this).renderer.material.mainTexture = this.button.imgB;
			((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("bt_text")).gameObject.renderer.material.mainTexture = this.imgB;
			((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.FindChild("item_fondo")).gameObject.renderer.material.mainTexture = this.bg_A;
			this.invitaciones.seleccionados.Push(this.amigo);
		}
		else
		{
			((UnityEngine.Component)this).renderer.material.mainTexture = this.button.imgA;
			((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("bt_text")).gameObject.renderer.material.mainTexture = this.imgA;
			((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.FindChild("item_fondo")).gameObject.renderer.material.mainTexture = this.bg_B;
		}
	}

	public override void Start()
	{
		this.button = (((UnityEngine.Component)this).gameObject.GetComponent("Button") as Button);
		// The menu holding seleccionados must sit on the great-grandparent transform; otherwise
		// invitaciones stays null and OnEnable does nothing.
		this.invitaciones = (MainMenuFacebook)((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.parent.parent).gameObject.GetComponent(typeof(MainMenuFacebook));
		// Called by hand because the engine's first OnEnable runs before Start, while invitaciones
		// is still null.
		this.OnEnable();
	}

	public override void OnEnable()
	{
		if (this.invitaciones)
		{
			// Set opposite to membership because click flips it: a listed friend gets false, click
			// turns it true, re-pushes the name and shows selected textures; an unlisted friend
			// ends unselected.
			this.invitar = true;
			for (int i = 0; i < ((System.Collections.CollectionBase)this.invitaciones.seleccionados).Count; i++)
			{
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)this.invitaciones.seleccionados[i], (object)this.amigo))
				{
					this.invitar = false;
				}
			}
			this.click();
		}
	}
}
