/*
 * Scrolls a text string endlessly across the screen as a chain of TextMesh copies. Start picks the
 * text and the half-width used as the screen edge. InitMarquee then sizes the chain, reuses the
 * child mainmenu_marquee_text as element 0, and lays clones end to end behind it. Update moves
 * every element each frame, and once one passes the edge it is put one text-size behind the next
 * element in index order, so the chain wraps around. An object named cinema_marquee runs the same
 * logic on the y axis against the camera's orthographic size.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MainMenuMarquee : MonoBehaviour
{
	public bool bScrollRight = false;
	public float scroll_speed = 10;

	private TextMesh[] text_elements;

	/// <summary>
	/// Starts at 1 so the destroy loop in the first InitMarquee call runs zero times while
	/// text_elements is still null.
	/// </summary>
	private int num_text_elements = 1;

	/// <summary>
	/// Half of the scroll span on x, so elements wrap once they pass plus or minus this value. It
	/// stays 0 if the main camera has none of the three camera components, which leaves a single
	/// element.
	/// </summary>
	private float ancho_pantalla;

	public string marquee_text = " -JETBEE- ";

	public virtual void Start()
	{
		// get text from text tables
		string text = TextManager.GetText(gameObject.name);
		// A missing or empty translation falls back to the object name, and the name itself means
		// no translation, so in both cases the inspector value of marquee_text is kept.
		if ( (string.IsNullOrEmpty(text) || text == string.Empty) )
		{
			text = gameObject.name;
		}
		if ( text != gameObject.name )
		{
			marquee_text = text;
		}

		// Each camera component found overwrites the width, so if several are present the last one
		// checked, Camara, wins.
		CamaraMenu componentCamaraMenu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		if ( componentCamaraMenu )
		{
			ancho_pantalla = componentCamaraMenu.limit_w;
		}
		CamaraPlayer componentCamaraPlayer = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
		if ( componentCamaraPlayer )
		{
			ancho_pantalla = componentCamaraPlayer.limit_w;
		}
		Camara componentCamara = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
		if ( componentCamara )
		{
			ancho_pantalla = componentCamara.limit_w;
		}
		InitMarquee(marquee_text);
	}

	public virtual void InitMarquee( string text )
	{
		marquee_text = text;

		// Destroys clones from an earlier call; element 0 is the scene child and is reused, not
		// destroyed.
		for ( int i = 1; i < num_text_elements; i++ )
		{
			GameObject.Destroy(text_elements[i].gameObject);
		}

		TextMesh text_mesh = (transform.FindChild("mainmenu_marquee_text").GetComponent("TextMesh") as TextMesh);
		text_mesh.text = marquee_text;	
		// Enough copies to cover twice the span plus one spare. For example, ancho_pantalla 8 and
		// text width 5 give ceil(16 / 5) + 1 = 5 elements.
		if ( gameObject.name == "cinema_marquee" )
		{
			num_text_elements = (int)(Mathf.Ceil(Camera.mainCamera.orthographicSize * 2 / text_mesh.renderer.bounds.size.y) + 1);
		}
		else
		{
			num_text_elements = (int)(Mathf.Ceil(ancho_pantalla * 2 / text_mesh.renderer.bounds.size.x) + 1);
		}

		text_elements = new TextMesh[num_text_elements];
		text_elements[0] = text_mesh;
		// Scrolling right anchors the text on its left edge and scrolling left on its right edge,
		// so the position tested against the screen edge is the trailing edge and an element wraps
		// only after its whole text has left.
		text_elements[0].anchor = ( (bScrollRight) ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight );
		if ( gameObject.name == "cinema_marquee" )
		{
			float verticalPos = ((bScrollRight)?-1:1)*( Camera.mainCamera.orthographicSize*2 );
			Vector3 position = text_elements[0].transform.position;
			position.y = verticalPos;
			text_elements[0].transform.position = position;
		}
		else
		{
			// Element 0 starts 5 units left of centre when scrolling right and 5 units right when
			// scrolling left; the cinema variant starts a full screen height away.
			float horizontalPos = ((bScrollRight)?-1:1)*5;
			Vector3 position = text_elements[0].transform.position;
			position.x = horizontalPos;
			text_elements[0].transform.position = position;
		}

		for ( int i = 1; i < num_text_elements; i++ )
		{
			// Clones copy element 0's text, scale, position and rotation, then are shifted i
			// text-sizes from it, forming an unbroken chain.
			text_elements[i] = (TextMesh)Instantiate(text_elements[0]);
			LocalInfo.MutantSetActiveRecursively(text_elements[i].gameObject, true);
			text_elements[i].transform.parent = transform;
			text_elements[i].transform.localScale = text_elements[0].transform.localScale;
			text_elements[i].transform.position = text_elements[0].transform.position;
			text_elements[i].transform.rotation = text_elements[0].transform.rotation;
			Bounds bounds = text_elements[0].renderer.bounds;
			if ( gameObject.name == "cinema_marquee" )
			{
				float verticalPos = text_elements[i].transform.position.y + ( (bScrollRight)?1:-1 ) * bounds.size.y * i;
				Vector3 position = text_elements[i].transform.position;
				position.y = verticalPos;
				text_elements[i].transform.position = position;
			}
			else
			{
				float horizontalPos = text_elements[i].transform.position.x + ( (bScrollRight)?1:-1 ) * bounds.size.x * i;
				Vector3 position = text_elements[i].transform.position;
				position.x = horizontalPos;
				text_elements[i].transform.position = position;
			}
		}
	}

	/// <summary>
	/// Swaps in new text without resetting the scroll. The count is recomputed from the new width,
	/// clones are rebuilt only when that count changes, and every element is then laid out i
	/// text-widths from element 0's current position with the same wrap check as Update. Does
	/// nothing before InitMarquee has built the array.
	/// </summary>
	public virtual void UpdateMarquee( string text )
	{
		if ( text_elements == null || text_elements.Length <= 0 )
		{
			return;
		}

		text_elements[0].text = text;

		Bounds bounds = text_elements[0].renderer.bounds;
		float numero_text_elements = Mathf.Ceil(ancho_pantalla * 2 / bounds.size.x) + 1;
		if ( numero_text_elements != num_text_elements )
		{
			for ( int i = 1; i < num_text_elements; i++ )
			{
				GameObject.Destroy(text_elements[i].gameObject);
			}
			TextMesh main_text = text_elements[0];
			// Element 0 is kept so its current position stays the anchor of the new layout.
			text_elements = new TextMesh[(int)numero_text_elements];
			text_elements[0] = main_text;
			for ( int i = 1; i < numero_text_elements; i++ )
			{
				text_elements[i] = (TextMesh)Instantiate(text_elements[0]);
				LocalInfo.MutantSetActiveRecursively(text_elements[i].gameObject, true);
				text_elements[i].transform.parent = transform;
				text_elements[i].transform.localScale = text_elements[0].transform.localScale;
				text_elements[i].transform.position = text_elements[0].transform.position;
				text_elements[i].transform.rotation = text_elements[0].transform.rotation;
			}
			num_text_elements = (int)numero_text_elements;
		}

		num_text_elements = (int)(numero_text_elements);
		for ( int i = 0; i < num_text_elements; i++ )
		{
			text_elements[i].text = text;

			int nextIdx = -1;
			if ( gameObject.name == "cinema_marquee" )
			{
				float verticalPos = text_elements[0].transform.position.y + ( (bScrollRight)?1:-1 ) * bounds.size.y * i;
				Vector3 position = text_elements[i].transform.position;
				position.y = verticalPos;
				text_elements[i].transform.position = position;

				// check if text has scrolled out of screen, and should be put at the end of the list
				if ( bScrollRight && text_elements[i].transform.position.y > Camera.mainCamera.orthographicSize )
				{
					nextIdx = (i + 1) % num_text_elements;
				}
				if ( !bScrollRight && text_elements[i].transform.position.y < -Camera.mainCamera.orthographicSize )
				{
					nextIdx = (i + 1) % num_text_elements;
				}

				// move back element
				if ( nextIdx >= 0 )
				{
					float y = text_elements[nextIdx].transform.position.y + ( (bScrollRight)?-1:1 ) * text_elements[nextIdx].renderer.bounds.size.y;
					Vector3 vec = text_elements[i].transform.position;
					vec.y = y;
					text_elements[i].transform.position = vec;
				}
			}
			else
			{
				float horizontalPos = text_elements[0].transform.position.x + ( (bScrollRight)?1:-1 ) * bounds.size.x * i;
				Vector3 position = text_elements[i].transform.position;
				position.x = horizontalPos;
				text_elements[i].transform.position = position;

				// check if text has scrolled out of screen, and should be put at the end of the list
				if ( bScrollRight && text_elements[i].transform.position.x > ancho_pantalla )
				{
					nextIdx = (i + 1) % num_text_elements;
				}
				if ( !bScrollRight && text_elements[i].transform.position.x < -ancho_pantalla )
				{
					nextIdx = (i + 1) % num_text_elements;
				}

				// move back element
				if ( nextIdx >= 0 )
				{
					float x = text_elements[nextIdx].transform.position.x + ( (bScrollRight)?-1:1 ) * text_elements[nextIdx].renderer.bounds.size.x;
					Vector3 vec = text_elements[i].transform.position;
					vec.x = x;
					text_elements[i].transform.position = vec;
				}
			}
		}
	}

	/// <summary>
	/// Moves each element by scroll_speed * deltaTime each frame; for example, speed 10 at 0.02 s
	/// per frame moves 0.2 units.
	/// </summary>
	public virtual void Update()
	{
		for ( int i = 0; i < num_text_elements; i++ )
		{
			int nextIdx = -1;
			if ( gameObject.name == "cinema_marquee" )
			{
				// move it
				float horizontalPos = text_elements[i].transform.position.y + ( (bScrollRight)?1:-1 ) * Time.deltaTime * scroll_speed;
				Vector3 vec = text_elements[i].transform.position;
				vec.y = horizontalPos;
				text_elements[i].transform.position = vec;

				// check if text has scrolled out of screen, and should be put at the end of the list
				if ( bScrollRight && text_elements[i].transform.position.y > Camera.mainCamera.orthographicSize )
				{
					nextIdx = (i + 1) % num_text_elements;
				}
				if ( !bScrollRight && text_elements[i].transform.position.y < -Camera.mainCamera.orthographicSize )
				{
					nextIdx = (i + 1) % num_text_elements;
				}

				// move back element
				if ( nextIdx >= 0 )
				{
					float y = text_elements[nextIdx].transform.position.y + ( (bScrollRight)?-1:1 ) * text_elements[nextIdx].renderer.bounds.size.y;
					vec = text_elements[i].transform.position;
					vec.y = y;
					text_elements[i].transform.position = vec;
				}
			}
			else
			{
				// move it
				float horizontalPos = text_elements[i].transform.position.x + ( (bScrollRight)?1:-1 ) * Time.deltaTime * scroll_speed;
				Vector3 vec = text_elements[i].transform.position;
				vec.x = horizontalPos;
				text_elements[i].transform.position = vec;

				// check if text has scrolled out of screen, and should be put at the end of the list
				if ( bScrollRight && text_elements[i].transform.position.x > ancho_pantalla )
				{
					nextIdx = (i + 1) % num_text_elements;
				}
				if ( !bScrollRight && text_elements[i].transform.position.x < -ancho_pantalla )
				{
					nextIdx = (i + 1) % num_text_elements;
				}

				// move back element
				if ( nextIdx >= 0 )
				{
					// Example: three elements of width 5 sit at x -5, 0 and 5, scroll right, and
					// ancho_pantalla is 8. Element 2 crosses first and goes to element 0's x minus
					// 5. Element 1 crosses next and goes behind element 2, so (i + 1) % n is
					// always the current tail.
					float x = text_elements[nextIdx].transform.position.x + ( (bScrollRight)?-1:1 ) * text_elements[nextIdx].renderer.bounds.size.x;
					vec = text_elements[i].transform.position;
					vec.x = x;
					text_elements[i].transform.position = vec;
				}
			}
		}
	}
}
